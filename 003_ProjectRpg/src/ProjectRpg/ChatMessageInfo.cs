/*
 * Holds one line for the chat view, either a received chat message or a locally built system
 * notice, so ChatManager can queue it until ChattingUI exists. The chat constructor sets
 * NoticeType to Game, and the notice constructor leaves Sender empty and ParamList null.
 */
using System.Collections.Generic;
using Protocol;

namespace ProjectRpg
{
    public class ChatMessageInfo
    {
        public enum InfoType
        {
            Chat,
            ClientNotice,
        }

        public InfoType Type;
        public ChatProtocol.ChatType ChatType;
        public ChatManager.NoticeType NoticeType;
        public string Sender;
        public string Message;
        public List<int> ParamList;

        public ChatMessageInfo(ChatProtocol.ChatType chatType, string sender, string message, List<int> param)
        {
            Type = InfoType.Chat;
            ChatType = chatType;
            NoticeType = ChatManager.NoticeType.Game;
            Sender = sender;
            Message = message;
            ParamList = param;
        }
        public ChatMessageInfo(ChatProtocol.ChatType chatType, ChatManager.NoticeType noticeType, string message)
        {
            Type = InfoType.ClientNotice;
            ChatType = chatType;
            NoticeType = noticeType;
            Sender = string.Empty;
            Message = message;
            ParamList = null;
        }

        /// <summary>
        /// The finalizer only clears the ParamList reference.
        /// </summary>
        ~ChatMessageInfo()
        {
            ParamList = null;
        }
    }
}
