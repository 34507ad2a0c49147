/*
 * Shows a long list of K data through a small pool of T item views that m_customContent positions
 * and recycles. m_dataList holds every entry, while m_itemList holds only the created views. The
 * content reports through OnRefreshData which data index belongs in which child, and the
 * subclass's SetItemData binds it. Views can be built at once or a few per frame; during the
 * spread build the ScrollRect is disabled, and other methods treat that as the build still
 * running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public abstract class CustomScrollListBoxUI<K, T> : BaseUI where T : BaseUI
	{
		[SerializeField]
		protected ScrollRect m_scrollRect;

		[SerializeField]
		protected GameObject m_listItemPrefab;

		[SerializeField]
		protected CustomContent m_customContent;

		protected bool	m_isDataChanged;

		private event Action OnFinishMakeListItemAsync;

		protected readonly List<K> m_dataList = new List<K>();
		protected readonly List<T> m_itemList = new List<T>();

		protected Func<K, K, int>	OnFuncCompareListItem;

		public virtual void ResetList()
		{
			// Each DestoryItemUI call removes the first view from m_itemList, so the loop shrinks
			// the list and ends, and the content gets one RemoveItem per view.
			while (m_itemList.Count > 0)
				DestoryItemUI(m_itemList[0]);

			m_itemList.Clear();

			m_dataList.Clear();

			m_scrollRect.content.anchoredPosition = Vector2.zero;
			m_scrollRect.StopMovement();
		}

		public void SortListBox()
		{
			// Only the data order changes here; views are updated through RefreshDataAll. Without
			// a comparer, only the refresh runs.
			if (OnFuncCompareListItem != null)
				m_dataList.Sort((a, b) => OnFuncCompareListItem(a, b));

			RefreshScrollListData();
		}

		protected void SetDataList(List<K> dataList)
		{
			// Entries are appended to what is already held, so replacing a list needs ResetList or
			// RemoveAll first.
			foreach (K data in dataList)
				m_dataList.Add(data);

			InitCustomContent();
		}

		protected void SetDataListAsync(IEnumerable<K> dataList)
		{
			foreach (K data in dataList)
				m_dataList.Add(data);

			InitCustomContentASync();
		}

		public override void SetActive(bool isActive)
		{
			base.SetActive(isActive);

			if (isActive)
			{
				// A list reopened while still coasting is stopped and put back at the top.
				if (m_scrollRect.velocity != Vector2.zero)
				{
					RefreshScrollList();
				}
			}
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();

			// Everything is cleared only when m_isFirstLoad is set; otherwise data and views are
			// kept.
			if (!m_isFirstLoad)
			{
				return;
			}

			RemoveAll();
		}

		public void RemoveAll()
		{
			// Coroutines stop before the reset so an unfinished async build cannot add views to
			// the cleared list. The ScrollRect is re-enabled because that build disables it and,
			// once stopped, never reaches its own re-enable.
			StopAllCoroutines();

			ResetList();

			m_scrollRect.enabled = true;

			m_customContent.Clear();
		}

		protected override void OnChainActions()
		{
			base.OnChainActions();

			m_customContent.OnRefreshData += OnRefreshData;	
			m_customContent.OnRemoveItem += OnResRemoveItem;			
		}

		protected override void OnUnchainActions()
		{
			base.OnUnchainActions();

			m_customContent.OnRefreshData -= OnRefreshData;
			m_customContent.OnRemoveItem -= OnResRemoveItem;
		}

		protected void MoveToSelectItem(int index)
		{
			if (index < 0)
				return;

			// A disabled ScrollRect means MakeListItemAsync is still creating views, so the move
			// is queued until that build finishes.
			if(!m_scrollRect.enabled)
			{
				OnFinishMakeListItemAsync += () => m_customContent.MoveToSelectItem(index);
			}
			else
			{
				m_customContent.MoveToSelectItem(index);
			}
		}

		private void DestoryItemUI(T itemUI)
		{
			itemUI.DestroyUI();
			m_itemList.Remove(itemUI);

			m_customContent.RemoveItem();
		}

		protected virtual void OnItemChainActions(T item) {}

		protected void AddNewListItem(K itemData, bool refresh = true)
		{
			m_dataList.Add(itemData);

			// When the content's fixed count grows with additions, a new view is made for the
			// entry; otherwise the pool is reused and only the total count is raised.
			if (m_customContent.IsFixedCountChangedbyAddItem() == true)
			{
				AddListItem(itemData);
			}
			else
			{
				m_customContent.SetMaxCount(m_dataList.Count);
			}

			if (refresh)
				RefreshScrollList();
		}

		protected void RemoveListItem(K itemData)
		{
			// Both indices are read before the removal, because removing the entry shifts every
			// later data index down by one.
			int dataIndex = m_dataList.IndexOf(itemData);
			int itemIndex = m_customContent.GetItemIndex(dataIndex);

			m_dataList.Remove(itemData);

			m_customContent.RemoveItem(itemIndex);
		}

		// 단일 아이템 생성
		private void AddListItem(K itemData)
		{
			T item = AddListItem();

			SetItemData(itemData, item);
		}

		//  - index에 있는 데이터가 아닌 새로 만들어진 아이템의 경우 Count와 Index가 달라짐.
		// 따라서 로드된 순서대로 카운트로 나타낸다.
		private T AddListItem()
		{
			// 1. Prefab으로 아이템을 생성한다.
			T item = UIManager.Instance.LoadUI<T>(m_listItemPrefab, m_scrollRect.content.gameObject);

			// 2. 아이템 콜렉션에 넣는다.
			m_itemList.Add(item);

			// 3. chain action을 건다.
			OnItemChainActions(item);

			// The index is the view's place in load order: the third view created gets 2, whatever
			// data it shows.
			int itemIndex = m_itemList.Count - 1;
			if (m_itemList.Count != m_scrollRect.content.childCount)
			{
				Debug.Log(itemIndex);
				item.transform.SetParent(m_scrollRect.content);
			}

			m_customContent.AddNewItem(itemIndex, item.gameObject);

			return item;
		}
		
		protected T GetListItem(K itemData)
		{
			int dataIndex = m_dataList.IndexOf(itemData);
			int itemIndex = m_customContent.GetItemIndex(dataIndex);

			// Null means the entry has no created view in the pool right now.
			if (itemIndex < 0 || m_itemList.Count == 0 || itemIndex >= m_itemList.Count)
				return null;

			return m_itemList[itemIndex];
		} 
		
		protected abstract void	SetItemData(K itemData, T item);

		private void InitCustomContent()
		{
			m_customContent.Initialize(m_listItemPrefab, m_scrollRect);

			MakeListItem();

			m_customContent.SetMaxCount(m_dataList.Count);
		}

		private void InitCustomContentASync()
		{
			m_customContent.Initialize(m_listItemPrefab, m_scrollRect);

			StartCoroutine(MakeListItemAsync());
		}

		private void MakeListItem()
		{
			// 2. 리스트 아이템을 갯수만큼 생성
			int itemListCount = m_customContent.ViewMaxCount + m_customContent.ExtendCount;
			// The pool size is ViewMaxCount plus ExtendCount, capped at the data count. For
			// example, 5 and 2 give 7 views for 10 entries, but only 4 views for 4 entries. A null
			// entry ends creation early.
			if (itemListCount > m_dataList.Count)
				itemListCount = m_dataList.Count;

			for (int i = 0; i < itemListCount; ++i)
			{
				if (m_dataList[i] == null)
					break;

				AddListItem(m_dataList[i]);
			}
		}

		private IEnumerator MakeListItemAsync()
		{
			m_scrollRect.enabled = false;

			int itemListCount = m_customContent.ViewMaxCount + m_customContent.ExtendCount;
			if (itemListCount > m_dataList.Count)
				itemListCount = m_dataList.Count;

			// Views are made three per frame, with a yield after each batch: 7 views are made as
			// 3, 3 and 1.
			int iter = 3;
			for (int i = 0; i < itemListCount;)
			{
				for (int k = 0; k < iter && i < itemListCount; ++k)
				{
					if (m_dataList[i] == null)
					{
						// Setting i to the end also ends the outer loop, so a null entry stops the
						// whole build.
						i = itemListCount;
						break;
					}

					AddListItem(m_dataList[i]);

					++i;
				}

				yield return null;
			}

			// The total count reaches the content only after every batch. Re-enabling the
			// ScrollRect ends the in-progress state that MoveToSelectItem checks, and queued moves
			// then run after the end of the frame.
			m_customContent.SetMaxCount(m_dataList.Count);

			m_scrollRect.enabled = true;

			if(OnFinishMakeListItemAsync != null)
			{
				StartCoroutine(CoroutineUtil.AfterEndOfFrame(() => OnFinishMakeListItemAsync()));
			}
		}

		private void OnRefreshData(int dataIndex, int itemIndex)
		{
			// Indices past the data or past the content's children are ignored without logging.
			if (m_dataList.Count <= dataIndex)
				return;

			if (m_customContent.transform.childCount <= itemIndex)
				return;

			// item index가 음수인 경우에 대한 사전방지 코드				
			if(dataIndex < 0 || itemIndex < 0)
			{
				// A negative index is logged and answered with a full refresh from the top instead
				// of a bind.
				string errMsg = string.Format("CustomList negative Index. dataIndex({0}), itemIndex({1}))", dataIndex, itemIndex);
				DalnoTix.LogError(errMsg, isPopUp:true);
				RefreshScrollList();
				return;
			}

			// 3. resfresh가 일어난다면 어떠한 문제로 index로 검색해야 한다. 순서는 보장되기 때문에 index를 Data Index와 Item Index로 구분하여 Refresh를 한다.
			Transform itemTran = m_customContent.transform.GetChild(itemIndex);
			if (itemTran == null)
				return;

			// The view comes from the content's child at itemIndex, not from m_itemList, so
			// binding depends on the child order.
			T item = itemTran.GetComponent<T>();
			if (item != null)
				SetItemData(m_dataList[dataIndex], item);
		}

		private void OnResRemoveItem(int itemIndex)
		{
			if (itemIndex >= m_itemList.Count)
				return;

			T item = m_itemList[itemIndex];
			item.DestroyUI();
			m_itemList.Remove(item);
		}

		public void RefreshScrollList()
		{
			// Motion stops and the content returns to the top before the content refreshes its
			// views.
			m_scrollRect.StopMovement();

			m_scrollRect.content.anchoredPosition = Vector2.zero;

			m_customContent.Refresh();
		}

		private void RefreshScrollListData()
		{
			m_customContent.RefreshDataAll();
		}

		protected void SetDataChanged()
		{
			m_isDataChanged = true;
		}

		protected override void OnDisable()
		{
			base.OnDisable();
		}
	}
}
