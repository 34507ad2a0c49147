/*
 * Content panel tied to one chat tab, which can be shown or hidden.
 */
namespace ProjectRpg {
    interface IChatTabContentUI {
        ChattingUI.ChatTab OwnChatTab { get; }
        void SetActive(bool isActive);
    }
}
