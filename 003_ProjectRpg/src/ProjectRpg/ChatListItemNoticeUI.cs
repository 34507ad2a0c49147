/*
 * Shows one notice line in the chat list: system and admin notices get one localized label in
 * front, game notices another, and any other type shows the message alone. After the text is set,
 * the row's height and width are both derived from the text's preferred size plus the base
 * margins.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    internal class ChatListItemNoticeUI : ChatListItemUI
    {
        [SerializeField]
        private Text m_text;
        [SerializeField]
        private LayoutElement m_layoutElement;

        public void SetNoticeMessage(int id, ChatManager.NoticeType noticeType, string message, Color color)
        {
            SetItemID(id);

            // Despite its name, this holds the whole displayed line, label and message together.
            string prefix = string.Empty;
            switch (noticeType)
            {
                case ChatManager.NoticeType.System:
                case ChatManager.NoticeType.Admin:
                    prefix = string.Format("{0} {1}", Singleton<GameData>.Instance.GetString(StringID.UiCommonChatNotice), message);
                    break;
                case ChatManager.NoticeType.Game:
                    prefix = string.Format("{0} {1}", Singleton<GameData>.Instance.GetString(StringID.UiCommonChatAnnouncement), message);
                    break;
                default:
                    prefix = message;
                    break;
            }

            m_text.color = color;
            m_text.text = prefix;
            // Height follows the wrapped text; for example, a preferred height of 40 gives 45.
            m_layoutElement.preferredHeight = m_text.preferredHeight + ExtraHeightMargin;
        }

        public float GetWidth()
        {
            return m_text.preferredWidth + ExtraWidthMargin;
        }
    }
}
