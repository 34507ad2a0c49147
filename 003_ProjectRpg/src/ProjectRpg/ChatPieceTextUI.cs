/*
 * Plain coloured text piece. Its owner reads the text's preferred width or height and can set the
 * layout height; SetText itself leaves the layout element untouched.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class ChatPieceTextUI : BaseUI
    {
        [SerializeField]
        private Text m_text;
        [SerializeField]
        private LayoutElement m_layoutElement;

        public void SetText(string message, Color color)
        {
            m_text.color = color;
            m_text.text = message;
        }

        public float GetTextWidth()
        {
            return m_text.preferredWidth;
        }

        public float GetTextHeight()
        {
            return m_text.preferredHeight;
        }

        public void SetLayoutPreferredHeight(float height)
        {
            m_layoutElement.preferredHeight = height;
        }
    }
}
