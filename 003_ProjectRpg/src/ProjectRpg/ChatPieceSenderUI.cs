/*
 * Chat piece showing the sender name in brackets, optionally as a button, that reports the sender
 * when clicked. Width is set from the text; the text height is exposed, and a preferred height can
 * be set so the caller can match the piece's height to other pieces.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class ChatPieceSenderUI : BaseUI
    {
        private const float Margin = 6.0f;

        [SerializeField]
        private Text m_senderText;
        [SerializeField]
        private Button m_button;
        [SerializeField]
        private LayoutElement m_layoutElement;

        public string Sender { get; private set; }

        public event Action<string> OnActionClick;

        public override void Initialize()
        {
            base.Initialize();

            m_senderText.horizontalOverflow = HorizontalWrapMode.Overflow;
            // Sender is empty until SetSender runs, so an earlier click reports an empty string.
            Sender = string.Empty;
        }

        public void SetSender(string senderName, bool isButton, Color color)
        {
            Sender = senderName;
            // When false, the button takes no clicks, so OnClickUI is not reached through it.
            m_button.interactable = isButton;
            m_senderText.color = color;
            m_senderText.text = string.Format("[{0}]", senderName);
            // Width follows the bracketed text plus 6; for example, a text of 44 gives 50.
            m_layoutElement.preferredWidth = m_senderText.preferredWidth + Margin;
        }

        public float GetLayoutWidth()
        {
            return m_layoutElement.preferredWidth;
        }

        public float GetTextHeight()
        {
            return m_senderText.preferredHeight;
        }

        public void SetLayoutPreferredHeight(float height)
        {
            m_layoutElement.preferredHeight = height;
        }

        public void OnClickUI()
        {
            if (OnActionClick != null)
                OnActionClick(Sender);
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            OnActionClick = null;
        }
    }
}
