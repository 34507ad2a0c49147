/*
 * A generic scrolling list of T rows kept under a ScrollRect's content and tracked both in a
 * key-to-row dictionary and in an ordered list. Rows are keyed by their one-based position plus
 * the offset from GetAddIndex, and RefreshSlotIndex reassigns those keys from the content's child
 * order. The add and remove button handlers create or destroy a row and wire its selection back
 * into m_selectedItemIndex; after a removal the last row is selected. Subclasses hook in through
 * SetNewItemData, RemoveListItem and SelectEventItem.
 */
namespace ScenarioTool
{
    using System.Collections.Generic;

    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class BaseListUI<T> : UIBehaviour where T : BaseItemUI
    {
        [SerializeField] protected ScrollRect m_scrollRect;
        [SerializeField] protected GameObject m_listItemPrefab;

        [SerializeField] protected ToggleGroup m_toggleGroup;

        /// <summary>
        /// This is the key of the current row. It is set to GetAddIndex when nothing is chosen, a
        /// value no row carries because keys start one above it.
        /// </summary>
        protected int m_selectedItemIndex = 0;

        protected readonly Dictionary<int, T> m_itemDictionary = new Dictionary<int, T>();
        protected readonly List<T> m_itemList = new List<T>();

        public void ClearListItems()
        {
            foreach (var item in this.m_itemList)
            {
                // This destroys the row's GameObject, so it no longer stays under the content
                // transform.
                DestroyImmediate(item.gameObject);
            }

            this.m_itemList.Clear();
            this.m_itemDictionary.Clear();
        }

        protected T GetListItem(int key)
        {
            if (this.m_itemDictionary.TryGetValue(key, out T slot))
            {
                return slot;
            }

            return null;
        }

        protected T AddListItem(int key)
        {
            GameObject gameObject = Instantiate<GameObject>(this.m_listItemPrefab);
            // Passing false for worldPositionStays keeps the prefab's local layout values under
            // the content.
            gameObject.transform.SetParent(this.m_scrollRect.content, false);

            T slot = gameObject.GetComponent<T>();
            // A prefab without a T leaves the new instance under content but untracked, and the
            // method returns null; a duplicate key makes Dictionary.Add throw.
            if (slot != null)
            {
                m_itemDictionary.Add(key, slot);
                m_itemList.Add(slot);
            }

            return slot;
        }

        protected virtual bool RemoveListItem(int key)
        {
            if (m_itemDictionary.TryGetValue(key, out T slot))
            {
                this.m_itemList.Remove(slot);
                this.m_itemDictionary.Remove(key);
                slot.Remove();
                // Detaching takes the row out of the content's children, which RefreshSlotIndex
                // walks next.
                slot.gameObject.transform.SetParent(null);
                DestroyImmediate(slot.gameObject);

                return true;
            }

            return false;
        }

        protected virtual void SelectEventItem(int index)
        {
            this.m_selectedItemIndex = index;
        }

        protected virtual T AddNewList()
        {
            // Example: with two rows and offset 0, key = 2 + 1 + 0 = 3, which is the new row's
            // one-based position.
            int key = this.m_itemList.Count + 1 + this.GetAddIndex();
            T slot = AddListItem(key);
            
            if (slot != null)
            {
                this.SetNewItemData(slot);

                slot.SetIndex(key);
                slot.OnActionSelectItem += this.SelectEventItem;

                // Joining the group also turns this row's toggle on, making it the group's chosen
                // row.
                slot.SetToggleGroup(this.m_toggleGroup);
            }

            return slot;
        }

        protected virtual void SetNewItemData(T itemUI)
        {

        }

        protected virtual void RefreshSlotIndex()
        {
            this.m_itemDictionary.Clear();
            this.m_itemList.Clear();
            for (int i = 0; i < this.m_scrollRect.content.childCount; i++)
            {
                var childTransform = this.m_scrollRect.content.GetChild(i);
                var slot = childTransform.GetComponent<T>();

                // The key follows sibling order, so child 0 gets offset + 1; every child must
                // carry a T.
                var key = i + 1 + this.GetAddIndex();
                slot.SetIndex(key);
                this.m_itemDictionary.Add(key, slot);
                this.m_itemList.Add(slot);
            }
        }

        protected virtual int GetAddIndex()
        {
            return 0;
        }

        protected void ClearAll()
        {
            this.m_itemDictionary.Clear();
            this.m_itemList.Clear();

            // This loop ends because DestroyImmediate removes the child at once, so childCount
            // drops on each pass.
            while (this.m_scrollRect.content.childCount > 0)
            {
                var child = this.m_scrollRect.content.GetChild(0);
                DestroyImmediate(child.gameObject);
            }
        }

        public void OnClickAddEvent()
        {
            this.AddNewList();
        }

        public void OnClickRemoveEvent()
        {
            if (this.RemoveListItem(this.m_selectedItemIndex))
            {
                this.RefreshSlotIndex();

                if (m_itemList.Count > 0)
                {
                    // This is the last row's key: with three rows left and offset 0, 3 + 0 = 3.
                    this.m_selectedItemIndex = this.m_itemList.Count + this.GetAddIndex();
                    this.m_itemList[this.m_itemList.Count - 1].Select();
                }
                else
                {
                    this.m_selectedItemIndex = this.GetAddIndex();
                }
            }
            else
            {
                // No row had that key, so the selection resets to the empty value.
                this.m_selectedItemIndex = this.GetAddIndex();
            }
        }

        protected override void Start()
        {
            base.Start();

            this.m_selectedItemIndex = this.GetAddIndex();
        }
    }
}
