/*
 * Builds the set rows from GameData.ShopEquipmentDataList, keyed by set id, and keeps one
 * selection. Every selection change, including the automatic one in Initialize, raises
 * OnActionRefreshSetItemSlot with the new id.
 */
using System;
using UnityEngine;

namespace ProjectRpg
{
	// 아이템 개별을 표시하는 스크롤 목록 영역
	public class EventPopupChoiceSetListUI : ScrollListBoxUI<SetItemID, EventPopupChoiceSetListItemUI>
	{
		public event Action<SetItemID> OnActionRefreshSetItemSlot;

		private SetItemID m_defaultSetItemID = SetItemID.None;
		private SetItemID m_selectSetItemID = SetItemID.None;

		public override void Initialize()
		{
			base.Initialize();

			InitList();

			// The selection is reset before the default is chosen, so the first entry of the list
			// ends up selected. If the list is empty, the default stays None and None is reported.
			m_selectSetItemID = SetItemID.None;
			OnSelectItem(m_defaultSetItemID);
		}
		
		private void InitList()
		{
			var first = true;

			foreach(var shopEquipmentData in GameData.Instance.ShopEquipmentDataList)
			{
				var setListItemUI = AddListItem<EventPopupChoiceSetListItemUI>(shopEquipmentData.ID, m_listRoot);
				setListItemUI.SetData(shopEquipmentData.ID, OnSelectItem);

				if(first)
				{
					m_defaultSetItemID = shopEquipmentData.ID;
					first = false;
				}
					
			}

			// Returns the scroll content to its origin after the rows are added.
			m_scrollRect.content.anchoredPosition = Vector2.zero;
		}

		private void OnSelectItem(SetItemID setItemID)
		{
			// Unmarks the previous row before marking the new one. A row that is not found is
			// skipped.
			var prevSetListItemUI = GetListItem(m_selectSetItemID);
			if(prevSetListItemUI != null)
			{
				prevSetListItemUI.OnSelect(false);
			}

			m_selectSetItemID = setItemID;

			var setListItemUI = GetListItem(setItemID);
			if(setListItemUI != null)
			{
				setListItemUI.OnSelect(true);
			}

			if(OnActionRefreshSetItemSlot != null)
			{
				OnActionRefreshSetItemSlot(setItemID);
			}
		}
	}
}
