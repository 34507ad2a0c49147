/*
 * Popup for entering a new nickname. Text arrives through the custom input field's done event and
 * is checked for length and by the ban-word filter; only a value that passes both checks is kept
 * in m_inputNickname. The enter button runs the same checks on the stored value and, if it still
 * passes, hands it to OnActionClickEnterButton subscribers. Closing the popup clears the stored
 * name and drops every subscriber.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ProjectRpg
{
	public class CreatePlayerUI : PopupBaseUI 
	{
		[SerializeField] private GameObject m_canNotUseNameNotice;
		[SerializeField] private CustomInputFieldUI m_customInputFieldUI;
		[SerializeField] private GameObject m_closeBtn;
		/// <summary>
		/// Holds the last input that passed both checks; empty means nothing valid has been
		/// accepted yet.
		/// </summary>
		private string m_inputNickname;

		public event Action<string> OnActionClickEnterButton;

		public override void Initialize()
		{
			base.Initialize();
			m_canNotUseNameNotice.SetActive(false);
			m_closeBtn.SetActive(false);
			m_customInputFieldUI.Initialize();
			m_customInputFieldUI.SetupUI(TouchInputType.Nickname);
			m_inputNickname = string.Empty;
		}

		public void UnHideCloseBtn()
		{
			m_closeBtn.SetActive(true);
		}

		public void SetFocus()
		{
			if (!this.IsActive()) 
			{
				this.SetActive(true);
			}

			m_customInputFieldUI.SetFocus();
		}

		public void OnClickEnterButton()
		{
			// An empty value means no entry has been accepted, so the click does nothing and shows
			// no dialog.
			if (string.IsNullOrEmpty(m_inputNickname))
			{
				return;
			}

			//길이 체크
			if (!m_inputNickname.IsValidLengthForNick())
			{
				UIManager.Instance.OpenSystemDialog(GameData.Instance.GetString(StringID.UiAlertPopupNickNameCreationInvisibility), null, UILayer.None);
				return;
			}

			// 공백 체크
			if (!BanWordFilter.IsValidName(m_inputNickname))
			{
				UIManager.Instance.OpenSystemDialog(GameData.Instance.GetString(StringID.UiAlertPopupNotUseWord), null, UILayer.None);
				return;
			}

			if (OnActionClickEnterButton != null)
			{
				OnActionClickEnterButton(m_inputNickname);
			}
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();
			m_customInputFieldUI.CloseUI();
			m_inputNickname = string.Empty;
			OnActionClickEnterButton = null;
		}

		protected override void OnChainActions()
		{
			base.OnChainActions();
			m_customInputFieldUI.OnActionDone += OnDoneInputNick;
		}

		protected override void OnUnchainActions()
		{
			base.OnUnchainActions();
			m_customInputFieldUI.OnActionDone -= OnDoneInputNick;
		}

		protected override void OnEventBackButton()
		{
			// The back button closes the popup only after UnHideCloseBtn has shown the close
			// button; until then back is ignored.
			if( m_closeBtn.activeSelf)
				DestroyUI();
		}

		private void OnDoneInputNick(TouchInputType inputType, string message)
		{
			// This is cleared first, so a rejected entry also discards any name accepted earlier.
			m_inputNickname = string.Empty;

			if (string.IsNullOrEmpty(message))
			{
				return;
			}

			//길이 체크
			if (!message.IsValidLengthForNick())
			{
				// Rejected text is cleared from the input field as well as not being stored.
				m_customInputFieldUI.ClearText();
				UIManager.Instance.OpenSystemDialog(GameData.Instance.GetString(StringID.UiAlertPopupNickNameCreationInvisibility), null, UILayer.None);
				return;
			}

			// 공백 체크
			if (!BanWordFilter.IsValidName(message))
			{
				m_customInputFieldUI.ClearText();
				UIManager.Instance.OpenSystemDialog(GameData.Instance.GetString(StringID.UiAlertPopupNotUseWord), null, UILayer.None);
				return;
			}

			m_inputNickname = message;
		}
	}
}
