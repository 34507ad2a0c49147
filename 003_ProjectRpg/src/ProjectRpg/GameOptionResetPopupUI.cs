/*
 * Confirmation popup for deleting the account. The Reset button stays disabled until the typed
 * text equals KeyStr, which is shown as the prompt and as the field's placeholder. Pressing Reset
 * sends the delete request and closes the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class GameOptionResetPopupUI : PopupBaseUI
	{
		private const string KeyStr = "112048";

		[SerializeField]
		private Button m_resetBtn = null;

		[SerializeField]
		private CustomInputFieldUI m_customInputFieldUI = null;
		
		[SerializeField]
		private Text m_keyStr = null;


		public override void Initialize()
		{
			base.Initialize();

			m_resetBtn.interactable = false;
			m_customInputFieldUI.Initialize();
			m_customInputFieldUI.SetupUI(TouchInputType.Nickname);
			m_customInputFieldUI.SetPlaceholderText(KeyStr);

			m_keyStr.text = KeyStr;
		}

		public void OnClickReset()
		{
			GameRequest.Instance.DeleteAccount();
			DestroyUI();
		}

		protected override void OnEventBackButton()
		{
			DestroyUI();
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();
			m_customInputFieldUI.CloseUI();
		}

		protected override void OnChainActions()
		{
			base.OnChainActions();
			m_customInputFieldUI.OnActionDone += OnDoneInputText;
		}

		protected override void OnUnchainActions()
		{
			base.OnUnchainActions();
			m_customInputFieldUI.OnActionDone -= OnDoneInputText;
		}

		/// <summary>
		/// The comparison is exact and case-sensitive. An empty submission returns early and leaves
		/// the button as it was, while any other text that differs disables it.
		/// </summary>
		private void OnDoneInputText(TouchInputType inputType, string message)
		{
			if (string.IsNullOrEmpty(message) == true)
			{
				return;
			}

			m_resetBtn.interactable = KeyStr.Equals(message);
		}
	}
}
