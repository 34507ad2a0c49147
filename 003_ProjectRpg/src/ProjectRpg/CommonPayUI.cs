/*
 * Confirmation popup showing a title, two descriptions and an optional cost (an item icon and an
 * amount), with Yes and No buttons. SetUp stores the OK and cancel callbacks. Each button runs its
 * callback, if set, and then destroys the popup. The back button is routed to the cancel callback
 * as well. All callbacks are cleared on close so none is held after the popup goes away.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace ProjectRpg
{
	public class CommonPayUI : PopupBaseUI
	{
		public CommonPayUI()
		{
		}

		#region SERIALIZE PARAM.

		[SerializeField]
		private Text				m_title;
		[SerializeField]
		private Text				m_mainDesc;
		[SerializeField]
		private Text				m_subDesc;
		[SerializeField]
		private GameObject			m_costObject;
		[SerializeField]
		private RawImage			m_costImage;
		[SerializeField]
		private Text				m_costValue;
		[SerializeField]
		private Button				m_buttonYes;
		[SerializeField]
		private Button				m_buttonNo;

		#endregion
	
		#region NONE SERIALIZE PARAMETER.

		private Action				m_actionOk;
		private Action				m_actionCancel;
		private Action				m_actionEscape;

		#endregion

		#region UNITY INTERFACE

		#region PUBLIC FUNCTION

		public void SetUp(string title, string maindesc, string subdesc, ItemType costType, int costValue,
						  Action actionOk, Action actionCancel)
		{
			m_title.text	= string.IsNullOrEmpty(title)	? string.Empty : title;
			m_mainDesc.text = string.IsNullOrEmpty(maindesc)? string.Empty : maindesc;
			m_subDesc.text	= string.IsNullOrEmpty(subdesc)	? string.Empty : subdesc;

			m_buttonYes.gameObject.SetActive(true);
			m_buttonNo.gameObject.SetActive(true);

			m_actionOk		= actionOk;
			m_actionCancel	= actionCancel;
			// The back key uses the same callback as the cancel button.
			m_actionEscape	= actionCancel;

			// The cost row is hidden when costValue is 0. The icon uses id 0 of the cost type, and
			// the value gets group separators, so 12345 shows as "12,345" under an English
			// culture.
			m_costObject.SetActive(costValue != 0);
			m_costImage.texture = Singleton<GameData>.Instance.GetItemIcon(costType, 0);

			m_costValue.text = string.Format( "{0:N0}" , costValue );
		}

		#endregion

		#region EventHandler

		public void OnClickOkButton()
		{
			if (m_actionOk != null)
			{
				m_actionOk();
			}

			DestroyUI();
		}

		public void OnClickCancelButton()
		{
			if (m_actionCancel != null)
			{
				m_actionCancel();
			}

			DestroyUI();
		}

		#endregion

		#region PRIVATE FUNCTION

		private void OnEscape()
		{
			if (m_actionEscape != null)
			{
				m_actionEscape();
			}

			DestroyUI();
		}

		protected override void OnEventBackButton()
		{
			OnEscape();
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();

			m_actionOk		= null;
			m_actionCancel	= null;
			m_actionEscape	= null;
		}

		#endregion

		#endregion
	}
}
