/*
 * Keeps a capped chat list whose rows are keyed by a rising sequence number. Each Add method takes
 * the next key, creates the matching row type under m_listRoot, fills it and hooks its clicks. It
 * then removes the row at index 0 once the count exceeds the cap set by SetupUI. Row clicks are
 * re-raised to the owner through this class's events.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ProjectRpg
{
    internal class ChatListBoxUI : ScrollListBoxUI<int, ChatListItemUI>
    {
        #region MemberVariable
        /// <summary>
        /// Cap from SetupUI. At the default 0, every add removes the row at index 0 right away,
        /// since any count exceeds it.
        /// </summary>
        int m_maxItemCount = 0;
        int m_sequenceID = 0;
        #endregion //MemberVariable

        #region Initialize
        public void SetupUI(int maxItemCount)
        {
            m_maxItemCount = maxItemCount;

            if (m_isFirstLoad)
            {
                m_isFirstLoad = false;
            }
        }

        public void AddChatMessage(string sender, string message, Color color)
        {
            int key = GetNextSequenceID();
            ChatListItemChatUI chatListItemUI = AddListItem<ChatListItemChatUI>(key, m_listRoot);
            if (chatListItemUI == null)
            {
                return;
            }
            
            chatListItemUI.OnActionClickSender += OnEventClickSender;
            chatListItemUI.SetChatMessage(key, sender, message, color);

            CheckItemListCount();
        }

        public void AddNoticeMessage(ChatManager.NoticeType noticeType, string message, Color color)
        {
            int key = GetNextSequenceID();
            ChatListItemNoticeUI chatListItemUI = AddListItem<ChatListItemNoticeUI>(key, m_listRoot);
            if (chatListItemUI == null)
            {
                return;
            }

            chatListItemUI.SetNoticeMessage(key, noticeType, message, color);

            CheckItemListCount();
        }

        public void AddGameMessage(string nickname, List<int> param)
        {
            int key = GetNextSequenceID();
            ChatListItemGameMessageUI chatListItemUI = AddListItem<ChatListItemGameMessageUI>(key, m_listRoot);
            if (chatListItemUI == null)
            {
                return;
            }

            // A game message that cannot be set up is removed again at once, before any click
            // handler is hooked or the count is trimmed.
            if (!chatListItemUI.SetGameMessage(key, nickname, param))
            {
                RemoveListItem(key);
                return;
            }

            chatListItemUI.OnActionClick += OnEventClickGameMessageInfo;

            CheckItemListCount();
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            OnActionClickSender = null;
            OnActionClickGameMessageInfo = null;
        }
        #endregion //Initialize

        #region EveneActions
        public event System.Action<string> OnActionClickSender;
        public event System.Action<string, List<int>> OnActionClickGameMessageInfo;
        #endregion //EveneActions

        #region Evene Callback
        void OnEventClickSender(string sender)
        {
            OnActionClickSender?.Invoke(sender);
        }

        void OnEventClickGameMessageInfo(string nickname, List<int> paramList)
        {
            OnActionClickGameMessageInfo?.Invoke(nickname, paramList);
        }
        #endregion //Evene Callback

        /// <summary>
        /// Keys run from 1 to int.MaxValue. On reaching int.MaxValue the counter resets to 0, so
        /// the next key is 1 again, and keys stay unique only until that wrap.
        /// </summary>
        int GetNextSequenceID()
        {
            if (m_sequenceID == int.MaxValue)
            {
                m_sequenceID = 0;
            }

            ++m_sequenceID;
            return m_sequenceID;
        }

        /// <summary>
        /// Removes at most one row per call, the one at index 0 of m_itemList. With a cap of 50,
        /// adding the 51st row removes that first row. Since each add adds one row, a single
        /// removal holds the count at the cap unless the cap was lowered.
        /// </summary>
        void CheckItemListCount()
        {
            if (m_maxItemCount < m_itemList.Count)
            {
                int itemID = m_itemList[0].ID;
                RemoveListItem(itemID);
            }
        }
    }
}
