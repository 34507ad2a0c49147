/*
 * Language selection popup. Toggles report choices through OnSelectLanguage, and OnClickOk commits
 * the choice. If the back button is active and the language differs from the one at open, a
 * confirmation dialog applies the change and restarts the game; otherwise the change is applied
 * directly. With the back button disabled, each selection is applied at once, and back requests
 * quitting the game.
 */
using UnityEngine;

namespace ProjectRpg
{
	public class LanguageUI : PopupBaseUI
	{
		[SerializeField] private LanguegeToggle[] m_languegeToggles;
		[SerializeField] private GameLanguageType m_gameLanguageType;
		private bool m_activeBackBtn = false;
		/// <summary>
		/// Language captured at Initialize; OnClickOk compares against it to decide whether a
		/// restart is needed.
		/// </summary>
		private GameLanguageType m_preLanguageType;

		public override void Initialize()
		{
			base.Initialize();

			// Toggles are set up only for a non-preloaded instance; a preloaded one keeps the
			// serialized m_gameLanguageType.
			if(!m_isPreloadUI)
			{
				m_gameLanguageType = LanguageInfo.LanguageType;

				foreach (LanguegeToggle languegeToggle in m_languegeToggles)
				{
					languegeToggle.Initialize();

					if (languegeToggle.GameLanguageType == m_gameLanguageType)
					{
						languegeToggle.OnSelectLanguage(true);
					}
				}
			}
			m_preLanguageType = m_gameLanguageType;

			// Defaults to true, so SetBackBtnActive(false) must be called after Initialize to
			// disable it.
			m_activeBackBtn = true;
		}

		public void SetBackBtnActive(bool bActive)
		{
			m_activeBackBtn = bActive;
		}

		public void OnClickOk()
		{
			if (m_gameLanguageType != m_preLanguageType && m_activeBackBtn)
			{
				UIManager.Instance.OpenSystemDialog(GameData.Instance.GetString(StringID.UiAlertPopupOptionChange), () =>
				{
					LanguageInfo.ChangeLanguage(m_gameLanguageType, false);
					GameOptionInfo.Instance.SetLanguageType((int)m_gameLanguageType);

					SystemErrorHandler.RestartGame(SystemErrorHandler.RestartMode.OnlyRestart);
				}, UILayer.None);
			}
			else
			{
				LanguageInfo.ChangeLanguage(m_gameLanguageType, true);
				GameOptionInfo.Instance.SetLanguageType((int)m_gameLanguageType);
			}

			// The popup closes at once even on the dialog path, and the dialog's callback applies
			// the change later.
			DestroyUI();
		}

		protected override void OnEventBackButton()
		{
			if (m_activeBackBtn)
			{
				DestroyUI();
			}
			else
			{
				SystemErrorHandler.RequestQuitGame();
			}
		}

		protected override void OnChainActions()
		{
			base.OnChainActions();

			foreach (LanguegeToggle languegeToggle in m_languegeToggles)
			{
				languegeToggle.OnActionSelectLanguege += OnSelectLanguage;
			}
		}

		protected override void OnUnchainActions()
		{
			base.OnUnchainActions();

			foreach (LanguegeToggle languegeToggle in m_languegeToggles)
			{
				languegeToggle.OnActionSelectLanguege -= OnSelectLanguage;
			}
		}

		private void OnSelectLanguage(GameLanguageType gameLanguageType)
		{
			m_gameLanguageType = gameLanguageType;

			if (!m_activeBackBtn)
			{
				LanguageInfo.ChangeLanguage(m_gameLanguageType, true);
			}
		}
	}
}
