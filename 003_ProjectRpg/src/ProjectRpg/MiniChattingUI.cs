using System.Collections.Generic;
using UnityEngine;

namespace ProjectRpg
{
    /// <summary>
    /// Small chat strip on the village, world map and battle screens. It shows the last few lines
    /// as they arrive and opens the full chat window when touched.
    /// </summary>
    public class MiniChattingUI : BaseUI
    {
        /// <summary>
        /// Lines kept in the strip before the oldest is dropped.
        /// </summary>
        public const int MaxChatItemCount = 3;

        [SerializeField]
        ChatBoxUI m_chatBoxUI = null;

        public override void Initialize()
        {
            base.Initialize();

            m_chatBoxUI.Initialize();
            m_chatBoxUI.SetupUI(ChattingUI.ChatTab.World, MaxChatItemCount);
        }

        /// <summary>
        /// Opens the chat window on the chatting layer, once.
        /// </summary>
        public void OnClickUI()
        {
            if (ChattingUI.Instance != null)
                return;

            UIManager.Instance.LoadUI<ChattingUI>(UILayer.ChattingLayer);
        }

        void OnEventChatMessage(ChatProtocol.ChatType chatType, string sender, string message, List<int> paramList)
        {
            // Server notices belong to the notice tab of the chat window only.
            if (chatType == ChatProtocol.ChatType.Server)
                return;

            ChattingUI.AddMessage(m_chatBoxUI, chatType, sender, message, paramList);
        }

        void OnEventClientNoticeMessage(ChatProtocol.ChatType chatType, ChatManager.NoticeType noticeType, string message)
        {
            ChattingUI.AddNotice(m_chatBoxUI, chatType, noticeType, message);
        }

        void OnEventClickChatBox(string sender)
        {
            OnClickUI();
        }

        void OnEventClickChatBox(string nickname, List<int> paramList)
        {
            OnClickUI();
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();

            ChatManager chatManager = Singleton<ChatManager>.Instance;
            chatManager.OnActionChatMessage += OnEventChatMessage;
            chatManager.OnActionClientNoticeMessage += OnEventClientNoticeMessage;

            m_chatBoxUI.OnActionClickSender += OnEventClickChatBox;
            m_chatBoxUI.OnActionClickGameMessageInfo += OnEventClickChatBox;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            m_chatBoxUI.OnActionClickSender -= OnEventClickChatBox;
            m_chatBoxUI.OnActionClickGameMessageInfo -= OnEventClickChatBox;

            // While the app quits the singleton may be gone; touching it would bring it back.
            if (false == Singleton<ChatManager>.IsApplicationIsQuitting)
            {
                ChatManager chatManager = Singleton<ChatManager>.Instance;
                chatManager.OnActionChatMessage -= OnEventChatMessage;
                chatManager.OnActionClientNoticeMessage -= OnEventClientNoticeMessage;
            }
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            m_chatBoxUI.CloseUI();
        }
    }
}
