/*
 * Keeps a keyed list of child UI items inside a ScrollRect. Items are loaded through UIManager,
 * either from a prefab or by type. Each is tracked in a dictionary for lookup and a list for
 * order, and removed through DestroyUI. Sorting reparents items into a pool object and back so
 * that sibling order follows the list. MovePosToItem scrolls vertically to show an item.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using ProjectRpg;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class ScrollListBoxUI<K, T> : BaseUI where T : BaseUI
	{
		[SerializeField]
		protected ScrollRect m_scrollRect;
		[SerializeField]
		protected GameObject m_listRoot;
		[SerializeField]
		protected GameObject m_poolObject;
		[SerializeField]
		protected GameObject m_listItemPrefab;
		[SerializeField]
		protected int m_maxCountInView;

		protected readonly Dictionary<K, T> m_itemDictionary = new Dictionary<K, T>();
		protected readonly List<T> m_itemList = new List<T>();

		public int ItemCount
		{
			get { return m_itemList.Count; }
		}

		protected Func<T, T, int> OnFuncCompareListItem;

		public virtual void ClearListItems()
		{
			for (int i = 0; i < m_itemList.Count; i++)
			{
				DestoryItemUI(m_itemList[i]);
			}
			// Both collections are cleared after every item is destroyed, through DestoryItemUI,
			// which subclasses may override.
			m_itemList.Clear();

			m_itemDictionary.Clear();
		}

		public void SortListBox()
		{
			// Does nothing without both a comparer and a pool. SetParent appends each item as the
			// last child, so moving them back in sorted order rebuilds the sibling order.
			if (OnFuncCompareListItem != null && m_poolObject != null)
			{
				MoveAllTo(m_poolObject);

				m_itemList.Sort((a, b) => OnFuncCompareListItem(a, b));

				MoveAllTo(m_listRoot);
			}
		}

		public void MovePosToItem([NotNull] K item)
		{
			T targetListItem = GetListItem(item);
			if (targetListItem != null)
			{
				// With 20 children and m_maxCountInView 5, the largest index is 15. An item at
				// sibling 3 gives 1 - 3/15 = 0.8, and one at 18 clamps to 15, giving 0, the
				// bottom. When everything fits, the position stays 1, the top.
				float targetIndex = 1;
				int maxCountInScrollTransfom = Mathf.Max(0, m_listRoot.transform.childCount - m_maxCountInView);
				int maxIndexValue = Mathf.Max(0, maxCountInScrollTransfom);
				int listIndex = targetListItem.transform.GetSiblingIndex();
				listIndex = Mathf.Min(listIndex, maxIndexValue);
				if (maxIndexValue > 0)
				{
					targetIndex = 1 - ((float)listIndex / maxIndexValue);
				}

				m_scrollRect.verticalNormalizedPosition = targetIndex;
			}
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();
			// The list is cleared on close only while m_isFirstLoad is true.
			if (m_isFirstLoad == false)
			{
				return;
			}

			ClearListItems();
		}

		protected T GetListItem([NotNull] K key)
		{
			T resultItem;
			if (m_itemDictionary.TryGetValue(key, out resultItem))
			{
				return resultItem;
			}
			return null;
		}

		protected T AddListItem([NotNull] K key, GameObject root)
		{
			return AddListItem<T>(key, root);
		}

		protected C AddListItem<C>([NotNull] K key, GameObject root) where C : T
		{
			C tempItem = LoadListItem<C>(root);
			// When loading fails, null is returned and nothing is recorded.
			if (tempItem == null)
			{
				return null;
			}

			// Keys must be unique, because Dictionary.Add throws on a duplicate.
			m_itemDictionary.Add(key, tempItem);
			m_itemList.Add(tempItem);
			return tempItem;
		}

		private C LoadListItem<C>(GameObject root) where C : T
		{
			if (m_listItemPrefab != null)
			{
				return UIManager.Instance.LoadUI<C>(m_listItemPrefab, root);
			}
			return UIManager.Instance.LoadBaseUIToParent<C>(root);
		}

		protected bool RemoveListItem([NotNull] K key)
		{
			T resultItem;
			if (m_itemDictionary.TryGetValue(key, out resultItem))
			{
				// The item is removed from both collections before it is destroyed.
				m_itemList.Remove(resultItem);
				m_itemDictionary.Remove(key);

				DestoryItemUI(resultItem);
				return true;
			}
			return false;
		}

		protected virtual void DestoryItemUI(T itemUI)
		{
			itemUI.DestroyUI();
		}

		protected void MoveAllTo(GameObject target)
		{
			foreach (T itemUI in m_itemList)
			{
				itemUI.transform.SetParent(target.transform);
			}
		}
	}
}
