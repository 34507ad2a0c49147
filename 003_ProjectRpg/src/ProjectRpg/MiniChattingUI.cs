using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    /// <summary>
    /// One-line chat bar at the bottom of the village, world map and battle screens: shows the
    /// latest chat message or notice the chat server sent.
    /// </summary>
    public class MiniChattingUI : BaseUI
    {
        [SerializeField] private Text m_messageText;

        public override void Initialize()
        {
            base.Initialize();
            m_messageText.text = string.Empty;
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();
            Singleton<ChatManager>.Instance.OnActionChatMessage += OnChatMessage;
            Singleton<ChatManager>.Instance.OnActionClientNoticeMessage += OnClientNoticeMessage;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();
            if (Singleton<ChatManager>.IsApplicationIsQuitting == false)
            {
                Singleton<ChatManager>.Instance.OnActionChatMessage -= OnChatMessage;
                Singleton<ChatManager>.Instance.OnActionClientNoticeMessage -= OnClientNoticeMessage;
            }
        }

        private void OnChatMessage(ChatProtocol.ChatType chatType, string sender, string message, List<int> paramList)
        {
            // 차단한 유저의 메시지는 보이지 않는다
            if (string.IsNullOrEmpty(sender) == false && Singleton<ChatManager>.Instance.IsBlockUser(sender))
                return;

            m_messageText.text = string.IsNullOrEmpty(sender) ? message : string.Format("[{0}] {1}", sender, message);
        }

        private void OnClientNoticeMessage(ChatProtocol.ChatType chatType, ChatManager.NoticeType noticeType, string message)
        {
            m_messageText.text = message;
        }
    }
}
