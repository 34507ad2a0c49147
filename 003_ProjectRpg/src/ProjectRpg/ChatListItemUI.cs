/*
 * Base for chat list rows: it keeps the row ID that subclasses set, plus the margins they add to
 * measured text or piece sizes.
 */
using UnityEngine;

namespace ProjectRpg
{
    internal abstract class ChatListItemUI : BaseUI
    {
        protected const float ExtraWidthMargin = 20.0f;
        protected const float ExtraHeightMargin = 5.0f;

        [SerializeField]
        private int m_itemID;

        public int ID
        {
            get { return m_itemID; }
        }

        protected void SetItemID(int itemID)
        {
            m_itemID = itemID;
        }
    }
}
