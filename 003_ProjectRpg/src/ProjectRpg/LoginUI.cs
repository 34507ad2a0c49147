/*
 * Popup with a text field. The enter button passes the field's text, unchecked and possibly empty,
 * to OnActionClickEnterButton subscribers and then closes. Closing by either path drops the
 * subscribers.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class LoginUI : PopupBaseUI
	{
		[SerializeField] private InputField m_inputField;

		public event Action<string> OnActionClickEnterButton;

		public void OnClickEnterButton()
		{
			if (OnActionClickEnterButton != null)
			{
				OnActionClickEnterButton(m_inputField.text);
			}

			DestroyUI();
		}

		// 팝업 닫기 시도 하였을 때반드시 호출되는 이벤트
		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();
			OnActionClickEnterButton = null;
		}

		protected override void OnEventBackButton()
		{
			DestroyUI();
		}
	}
}
