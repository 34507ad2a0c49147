namespace ProjectRpg
{
    /// <summary>
    /// Chat tab panel for the server notices, which the server always sends as a whole list, so
    /// the panel can be emptied before it is filled again.
    /// </summary>
    internal class ChatNoticeBoxUI : ChatBoxUI
    {
        public void ClearMessages()
        {
            m_chatListBoxUI.ClearListItems();
        }
    }
}
