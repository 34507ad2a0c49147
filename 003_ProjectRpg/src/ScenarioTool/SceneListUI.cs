/*
 * Shows one scenario's scene list and keeps ScenarioDataInTool.ListDatas in step with the UI
 * items. SetData rebuilds the items from the data, keyed by each scene's Id. The move buttons
 * shift the selected item's sibling order, call RefreshSlotIndex and then re-sort the data by Id.
 * Add and remove change the data list together with the UI. Selecting an item raises
 * OnActionSelectSceneItem with that item's scene data.
 */
using System;
using UnityEngine;

namespace ScenarioTool
{
	public class SceneListUI : BaseListUI<SceneListItemUI>
	{
		private ScenarioDataInTool m_data;

		public ScenarioDataInTool Data
		{
			get { return m_data; }
		}

		public event Action<ScenarioSceneDataInTool> OnActionSelectSceneItem;

		public void Initialize()
		{
		}

		public void SetData(ScenarioDataInTool data)
		{
			m_data = data;

			ClearAll();

			for (int i = 0; i < m_data.ListDatas.Count; i++)
			{
				var item = m_data.ListDatas[i];

				// The scene's Id is used as the item's key, so the same key later finds the item
				// through GetListItem or RemoveListItem.
				int slotIndex = item.Id;
				SceneListItemUI itemUI = AddListItem(slotIndex);
				if (itemUI != null)
				{
					itemUI.SetData(item);
					itemUI.SetIndex(slotIndex);

					itemUI.OnActionSelectItem += SelectEventItem;
					itemUI.SetToggleGroup(m_toggleGroup);
				}
			}
		}

		public void OnClickMoveUp()
		{
			var listItem = GetListItem(m_selectedItemIndex);
			if (listItem != null)
			{
				var item = listItem.transform;

				int index = item.GetSiblingIndex();
				index--;
				if (index < 0)
				{
					// Clamping at 0 keeps the first item in place when it is already at the top.
					index = 0;
				}
				item.SetSiblingIndex(index);

				// 인덱스 & 키값 Data 적용
				RefreshSlotIndex();
				m_data.ListDatas.Sort((data1, data2) => data1.Id.CompareTo(data2.Id));

				// The selected key is set to the new sibling index plus one. For example, moving
				// from sibling 2 to sibling 1 selects key 2.
				m_selectedItemIndex = (index + 1);
			}
		}

		public void OnClickMoveDown()
		{
			var listItem = GetListItem(m_selectedItemIndex);
			if (listItem != null)
			{
				var item = listItem.transform;

				int index = item.GetSiblingIndex();
				index++;
				// Clamped to the last position, m_itemList.Count - 1, so the bottom item stays
				// put.
				if (index >= m_itemList.Count)
				{
					index = m_itemList.Count - 1;
				}
				item.SetSiblingIndex(index);

				// 인덱스 & 키값 Data 적용
				RefreshSlotIndex();
				m_data.ListDatas.Sort((data1, data2) => data1.Id.CompareTo(data2.Id));

				m_selectedItemIndex = (index + 1);
			}
		}

		protected override SceneListItemUI AddNewList()
		{
			if (m_data == null)
			{
				// With no scenario loaded, nothing is added, a prompt to choose a scenario is
				// logged and null is returned.
				Debug.Log("시나리오를 선택 하세요");
				return null;
			}

			return base.AddNewList();
		}

		protected override void SetNewItemData(SceneListItemUI itemUI)
		{
			var newData = new ScenarioSceneDataInTool();
			// The new scene is appended to the scenario's data first, so the item shows the same
			// object that is stored there.
			m_data.ListDatas.Add(newData);

			itemUI.SetData(newData);
		}

		protected override bool RemoveListItem(int key)
		{
			SceneListItemUI item;
			if (m_itemDictionary.TryGetValue(key, out item))
			{
				// The data entry is removed while the item can still be found by its key, before
				// base removal drops that key.
				m_data.ListDatas.Remove(item.Data);
			}

			return base.RemoveListItem(key);
		}

		protected override void SelectEventItem(int index)
		{
			// Base selection runs first, then the item's scene data is sent to listeners if the
			// index resolves to an item.
			base.SelectEventItem(index);

			var item = GetListItem(index);
			if (item != null)
			{
				if (OnActionSelectSceneItem != null)
					OnActionSelectSceneItem(item.Data);
			}
		}
	}
}
