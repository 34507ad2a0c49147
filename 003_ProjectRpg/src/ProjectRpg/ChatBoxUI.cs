/*
 * Holds the chat content of one chat tab in its ChatListBoxUI. It passes new chat, notice and game
 * messages down to that list and re-raises the list's sender and game-message clicks as its own
 * events. The relay handlers are wired in OnChainActions and removed in OnUnchainActions. Closing
 * drops every outside subscriber.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ProjectRpg
{
    internal class ChatBoxUI : BaseUI, IChatTabContentUI
    {
        #region MemeberVariable
        public ChattingUI.ChatTab OwnChatTab { get; private set; }
        #endregion //MemeberVariable

        #region UI_Variables
        [SerializeField]
        protected ChatListBoxUI m_chatListBoxUI = null;
        #endregion //UI_Variables

        #region Initialize
        public override void Initialize()
        {
            base.Initialize();

            m_chatListBoxUI.Initialize();
        }
        
        /// <summary>
        /// Records which tab owns this box and sets the message cap of the inner list.
        /// </summary>
        public virtual void SetupUI(ChattingUI.ChatTab chatTab, int maxItemCount)
        {
            OwnChatTab = chatTab;
            m_chatListBoxUI.SetupUI(maxItemCount);
        }

        public void AddChatMessage(string sender, string message, Color color)
        {
            m_chatListBoxUI.AddChatMessage(sender, message, color);
        }

        public void AddNoticeMessage(ChatManager.NoticeType noticeType, string message, Color color)
        {
            m_chatListBoxUI.AddNoticeMessage(noticeType, message, color);
        }

        public void AddGameMessage(string nickname, List<int> param)
        {
            m_chatListBoxUI.AddGameMessage(nickname, param);
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            // Setting the events to null detaches every external listener, so listeners must
            // subscribe again if the box is used after closing.
            OnActionClickSender = null;
            OnActionClickGameMessageInfo = null;

            m_chatListBoxUI.CloseUI();
        }
        #endregion //Initialize

        #region EveneActions
        public event System.Action<string> OnActionClickSender;
        public event System.Action<string, List<int>> OnActionClickGameMessageInfo;
        #endregion //EveneActions

        #region Evene Callback

        protected override void OnChainActions()
        {
            base.OnChainActions();

            m_chatListBoxUI.OnActionClickSender += OnEventClickSender;
            m_chatListBoxUI.OnActionClickGameMessageInfo += OnEventClickGameMessageInfo;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            m_chatListBoxUI.OnActionClickSender -= OnEventClickSender;
            m_chatListBoxUI.OnActionClickGameMessageInfo -= OnEventClickGameMessageInfo;
        }

        /// <summary>
        /// Relay handlers; when nobody is subscribed, the click is dropped.
        /// </summary>
        void OnEventClickSender(string sender)
        {
            OnActionClickSender?.Invoke(sender);
        }

        void OnEventClickGameMessageInfo(string nickname, List<int> paramList)
        {
            OnActionClickGameMessageInfo?.Invoke(nickname, paramList);
        }
        #endregion //Evene Callback
    }
}
