/*
 * Lays out a single chat line from up to two pieces, a clickable sender name and the message text,
 * loaded as children of this object's FlowLayoutGroup. SetChatMessage measures the pieces to build
 * the line's width. It gives both pieces the same height, the tallest text plus 5. Loaded pieces
 * are tracked and destroyed when the item closes, and sender clicks are re-raised through
 * OnActionClickSender.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace ProjectRpg
{
    internal class ChatListItemChatUI : ChatListItemUI
    {
        #region MemberVariable
        const float ChatPieceSpacing = 0;
        FlowLayoutGroup m_flowLayoutGroup = null;
        float m_width = 0;

        readonly List<BaseUI> m_chatPieceList = new List<BaseUI>();
        #endregion //MemberVariable

        #region Initialize
        /// <summary>
        /// The FlowLayoutGroup must sit on the same GameObject, and SetChatMessage uses it
        /// directly, so Initialize has to run first.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            m_flowLayoutGroup = gameObject.GetComponent<FlowLayoutGroup>();
            m_width = 0;
        }
        
        /// <summary>
        /// Width example: a sender layout width of 80 and a text width of 200 give 80 + 0 spacing +
        /// 200 = 280. Height example: sender text 20 and message text 36 give a maximum of 36, plus
        /// 5, so both pieces get 41. A null or empty sender skips the sender piece and adds no
        /// spacing.
        /// </summary>
        public void SetChatMessage(int id, string sender, string message, Color color)
        {
            this.SetItemID(id);

            m_flowLayoutGroup.Spacing = ChatPieceSpacing;
            m_width = 0;

            float maxHeight = 0f;
            ChatPieceSenderUI chatPieceSenderUI = null;
            if (!string.IsNullOrEmpty(sender))
            {
                chatPieceSenderUI = LoadChatPieceUI<ChatPieceSenderUI>();
                if (chatPieceSenderUI != null)
                {
                    // Own messages are detected by nickname equality; any other sender is passed
                    // on as another user.
                    bool isOtherUser = Singleton<PlayerInfo>.Instance.Nickname != sender;
                    chatPieceSenderUI.SetSender(sender, isOtherUser, color);
                    m_width += chatPieceSenderUI.GetLayoutWidth();

                    if (maxHeight < chatPieceSenderUI.GetTextHeight())
                    {
                        maxHeight = chatPieceSenderUI.GetTextHeight();
                    }
                }
            }

            ChatPieceTextUI chatPieceTextUI = LoadChatPieceUI<ChatPieceTextUI>();
            if (chatPieceTextUI != null)
            {
                chatPieceTextUI.SetText(message, color);

                // Spacing is added only when a sender piece already contributed width, so a
                // text-only line has no leading gap.
                if (m_width > 0.0f)
                {
                    m_width += ChatPieceSpacing;
                }

                m_width += chatPieceTextUI.GetTextWidth();

                if (maxHeight < chatPieceTextUI.GetTextHeight())
                {
                    maxHeight = chatPieceTextUI.GetTextHeight();
                }
            }

            const float offsetHeight = 5;
            maxHeight += offsetHeight;

            if (chatPieceSenderUI != null)
            {
                chatPieceSenderUI.SetLayoutPreferredHeight(maxHeight);
            }

            if (chatPieceTextUI != null)
            {
                chatPieceTextUI.SetLayoutPreferredHeight(maxHeight);
            }
        }

        /// <summary>
        /// Adds a fixed 20 to the measured width; with the example above it returns 300.
        /// </summary>
        public float GetWidth()
        {
            return m_width + 20.0f;
        }

        /// <summary>
        /// Destroys every loaded piece and clears the list, so it holds no destroyed pieces.
        /// </summary>
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            OnActionClickSender = null;

            // 담고 있는 UI를 해지
            foreach(BaseUI baseUI in m_chatPieceList)
            {
                baseUI.DestroyUI();
            }
            m_chatPieceList.Clear();
        }
        #endregion //Initialize

        #region EveneActions
        public event System.Action<string> OnActionClickSender;
        #endregion //EveneActions

        #region Evene Callback
        void OnEventClickSender(string sender)
        {
            OnActionClickSender?.Invoke(sender);
        }
        #endregion //Evene Callback

        #region Private Function
        /// <summary>
        /// Loads a piece as a child of this object and returns null on failure. Otherwise it hooks
        /// sender-piece clicks to the relay and records the piece so it is destroyed on close.
        /// </summary>
        T LoadChatPieceUI<T>() where T : BaseUI
        {
            T chatPieceUI = UIManager.Instance.LoadBaseUIToParent<T>(gameObject);
            if (chatPieceUI == null)
            {
                return null;
            }

            if (chatPieceUI is ChatPieceSenderUI chatPieceSenderUI)
            {
                chatPieceSenderUI.OnActionClick += OnEventClickSender;
            }

            m_chatPieceList.Add(chatPieceUI);
            return chatPieceUI;
        }
        #endregion //Private Function
    }
}
