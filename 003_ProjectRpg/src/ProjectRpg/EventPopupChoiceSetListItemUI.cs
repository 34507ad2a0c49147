/*
 * A selectable row that names one set item. It reports clicks through the callback from SetData,
 * and the owning list turns its select mark on or off through OnSelect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	// 아이템 개별을 표시한다. 스크롤 목록에 들어가는 애
	public class EventPopupChoiceSetListItemUI : BaseUI
	{
		public event Action<SetItemID> OnActionSelectItem;

		[SerializeField]
		private Text m_setItemName = null;
		
		[SerializeField]
		private GameObject m_selectMark = null;

		private SetItemID m_setItemID = SetItemID.None;

		public override void Initialize()
		{
			base.Initialize();

			m_selectMark.SetActive(false);
			m_setItemID = SetItemID.None;
		}

		/// <summary>
		/// An unknown set id shows a blank name but still stores the id and callback, so clicks
		/// still report that id.
		/// </summary>
		public void SetData(SetItemID setItemID, Action<SetItemID> onSelectItem)
		{
			m_setItemID = setItemID;
			OnActionSelectItem = onSelectItem;

			var data = GameData.Instance.GetSetItemData(setItemID);
			if(data == null)
			{
				m_setItemName.text = string.Empty;
				return;
			}

			m_setItemName.text = GameData.Instance.GetString(data.Name);
		}

		public void OnSelect(bool isSelect)
		{
			m_selectMark.SetActive(isSelect);
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();
			OnActionSelectItem = null;
		}

		/// <summary>
		/// A click on the row already marked as selected does nothing, so reselecting it raises no
		/// second refresh.
		/// </summary>
		public void OnClickItem()
		{
			if (m_selectMark.activeSelf)
				return;

			if (OnActionSelectItem != null)
			{
				OnActionSelectItem(m_setItemID);
			}
		}
	}
}
