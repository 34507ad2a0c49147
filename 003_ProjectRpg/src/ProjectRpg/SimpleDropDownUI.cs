/*
 * Drop-down selector that shows the selected entry's text and image on a button and opens or
 * closes a box of SimpleDropDownItemUI entries. Entries come from the inspector list or from
 * AddItem. Each entry's click calls OnSelectedItem, which selects the entry and closes the box.
 * Select updates SelectedIndex and the label, then raises OnActionChanged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class SimpleDropDownUI : MonoBehaviour
    {
        [SerializeField] private Button m_dropButton;
        [SerializeField] private Image m_dropButtonStateImage;
        [SerializeField] private Text m_selectedItemLabel;
        [SerializeField] private Image m_selectedItemImage;
        [SerializeField] private GameObject m_itemBox;
        [SerializeField] private GameObject m_dropDownItemPrefab;

        /// <summary>
        /// The list order gives each entry's index; AddItem appends, so a new entry's index equals
        /// its position.
        /// </summary>
        [SerializeField] private List<SimpleDropDownItemUI> m_dropDownItemList = new List<SimpleDropDownItemUI>();

        private bool m_isInit = false;

        public int SelectedIndex
        {
            get;
            private set;
        }

        public bool IsDropDown
        {
            get;
            private set;
        }

        public int ItemListCount
        {
            get
            {
                return m_dropDownItemList.Count;
            }
        }

        public event System.Action<int> OnActionChanged;

        /// <summary>
        /// Runs once; later calls are ignored even with a different index. It subscribes the
        /// inspector entries present now, and entries added later through AddItem subscribe
        /// themselves.
        /// </summary>
        public void Initialize( int index = 0 )
        {
            if (m_isInit)
            {
                return;
            }

            foreach (SimpleDropDownItemUI item in m_dropDownItemList)
            {
				item.RefreshFontString();
                item.OnActionClickItem += OnSelectedItem;
            }
			
            // Selects the start index and closes the box, raising OnActionChanged; Select ignores
            // an index beyond the list.
            OnSelectedItem( index );

            m_isInit = true;
        }

        public void AddItem(string text)
        {
            GameObject newItem = ResourceLoader.InstantiatePrefab(m_dropDownItemPrefab, m_itemBox.transform, true);
            SimpleDropDownItemUI dropDownItem = newItem.GetComponent<SimpleDropDownItemUI>();
            int itemIndex = m_dropDownItemList.Count;
            dropDownItem.SetData(itemIndex, text);
            dropDownItem.OnActionClickItem += OnSelectedItem;

            m_dropDownItemList.Add(dropDownItem);

            // The first added entry is selected at once; for example, adding "A" to an empty list
            // selects index 0 and raises OnActionChanged.
            if (itemIndex == 0)
            {
                Select(0);
            }
        }

        public void RefreshItem(int index, string text)
        {
            // Only the upper bound is checked; the text-only SetData keeps the entry's index.
            if (index >= m_dropDownItemList.Count) { return; }

            SimpleDropDownItemUI item = m_dropDownItemList[index];
            item.SetData(text);
        }

        public void RefreshItem(int index, string text, Sprite itemImage)
        {
            if (index >= m_dropDownItemList.Count) { return; }

            SimpleDropDownItemUI item = m_dropDownItemList[index];
            item.SetData(index, text, itemImage);
        }

        public void Select(int index)
        {
            // An index at or beyond Count is ignored, and no event is raised.
            if (index >= m_dropDownItemList.Count) { return; }

            SelectedIndex = index;
            // The label and image are copied at selection time, so RefreshItem on the selected
            // entry does not change them until Select runs again.
            m_selectedItemLabel.text = m_dropDownItemList[index].ItemText;
            if (m_selectedItemImage != null)
            {
                m_selectedItemImage.gameObject.SetActive(m_dropDownItemList[index].ItemImage != null);
                m_selectedItemImage.sprite = m_dropDownItemList[index].ItemImage;
            }
            if (OnActionChanged != null)
            {
                OnActionChanged(index);
            }
        }

        public void CloseDropDownMenu()
        {
            SetDropDownMenu(false);
        }

        public void OnClickDropButton()
        {
            // Toggles the box: a closed menu opens and an open one closes.
            SetDropDownMenu(!IsDropDown);
        }

        private void SetDropDownMenu(bool isDropDwon)
        {
            IsDropDown = isDropDwon;
            m_itemBox.SetActive(IsDropDown);
        }

        private void OnSelectedItem(int index)
        {
            Select(index);
            SetDropDownMenu(false);
        }
    }
}
