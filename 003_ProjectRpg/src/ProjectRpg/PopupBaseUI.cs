/*
 * Base for popups that ties them to the shared dark backdrop and the back button. Initialize
 * records the UI name for error reports and enables aspect scaling. Blur-type popups also request
 * the backdrop and log the screen to Firebase Analytics. The backdrop arrives through SetDarkBg,
 * and m_enableDarkLayer keeps Enable and Disable paired once per open. The back-button handler is
 * subscribed only while the popup is enabled.
 */
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ProjectRpg
{
	public abstract class PopupBaseUI : ManagedUI
	{
		private bool m_enableDarkLayer;
		[SerializeField] 
		private DarkBgUI.BgType m_darkBgType;

		private DarkBgUI m_darkBgUI;
		public DarkBgUI.BgType DarkBgType { get { return m_darkBgType; } }

		public override void Initialize()
		{
			ErrorReportManager.Instance().SetCurrentUIName(gameObject.name);
			m_cameraAspectUIScaleRevert.m_enabled = true;

			base.Initialize();
			// Non-Blur popups skip both the backdrop and the analytics call.
			if (DarkBgType != DarkBgUI.BgType.Blur)
			{
				return;
			}
			EnableDarkBgUI();

			//PreLoadUI 의 경우 FirebaseAnalytics는 BaseClass인 BaseUI에 넣어야 할 것으로 보이나,
			//호출로그를 남길 경우(DalnoTix.Log>ErrorReportManager.AddLogCallStack) 정상적으로 preloadUi사용시 오류발생
			FirebaseAnalytics.SetCurrentScreen(SceneManager.GetActiveScene().name, GetType().ToString());
		}

		public void SetDarkBg(DarkBgUI darkBgUi)
		{
			if (DarkBgType != DarkBgUI.BgType.Blur)
			{
				return;
			}

			m_darkBgUI = darkBgUi;
			if (m_darkBgUI != null)
			{
				EnableDarkBgUI();
			}
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();

			// Non-Blur popups closed normally are reported to UIManager instead. For other
			// non-Blur popups DisableDarkBgUI returns at once, because the flag was never set.
			if (m_isPreloadUI == false && DarkBgType != DarkBgUI.BgType.Blur)
			{
				UIManager.Instance.OnNoneTypePopupClose(this);
				return;
			}

			DisableDarkBgUI();
		}

		private void EnableDarkBgUI()
		{
			if (m_enableDarkLayer)
			{
				return;
			}

			if (m_darkBgUI != null)
			{
				m_darkBgUI.Enable(this);
				m_enableDarkLayer = true;
			}
		}

		private void DisableDarkBgUI()
		{
			if (m_enableDarkLayer == false)
			{
				return;
			}

			if (m_darkBgUI != null)
			{
				m_darkBgUI.Disable(this);
				m_enableDarkLayer = false;
				// The reference is cleared, so the next open needs SetDarkBg again.
				m_darkBgUI = null;
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			UIManager.BackButtonEvent += OnEventBackButton;
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			UIManager.BackButtonEvent -= OnEventBackButton;
		}

		protected abstract void OnEventBackButton();
	}
}
