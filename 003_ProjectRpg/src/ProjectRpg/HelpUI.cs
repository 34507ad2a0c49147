/*
 * Help popup with a title list and the chosen entry's title and description in a scroll view.
 * Initialize clears the texts and builds the list, whose automatic first selection calls
 * SelectTitle and fills them. Selecting a title resets the scroll to the top and, in a deferred
 * callback, sizes the content to the description's height.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class HelpUI : PopupBaseUI
    {
        [SerializeField] private HelpTitleListUI m_helpTitleListUI;
        [SerializeField] private Text m_helpTitle;
        [SerializeField] private Text m_helpDesc;
        [SerializeField] private ScrollRect m_scrollRect;

        public override void Initialize()
        {
            base.Initialize();
            ClearHelpInfo();
            m_helpTitleListUI.Initialize();
            // Must follow the list's Initialize and the clear, since SetList selects its first
            // item at once and that calls SelectTitle.
            m_helpTitleListUI.SetList(SelectTitle);
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            m_helpTitleListUI.CloseUI();
        }

        protected override void OnEventBackButton()
        {
            // Back destroys the popup.
            DestroyUI();
        }

        // 타이틀을 선택하면 실행되는 함수
        private void SelectTitle(HelpDataType helpDataType)
        {
            HelpData helpData = GameData.Instance.GetHelpData(helpDataType);

            // Unknown or None ids blank the panel.
            if (helpData == null || helpData.ID == HelpDataType.None)
            {
                ClearHelpInfo();
                return;
            }

            m_helpTitle.text = GameData.Instance.GetString(helpData.HelpTitleID);
            m_helpDesc.text = GameData.Instance.GetString(helpData.HelpDescID);

            m_scrollRect.content.anchoredPosition = Vector2.zero;

            // The callback copies the description's preferredHeight into the content height,
            // keeping the width, so the scroll range fits the new text.
            StartCoroutine(CoroutineUtil.AfterEndOfFrame(
                () =>
                    {
                        Vector2 size = m_scrollRect.content.sizeDelta;
                        size.y = m_helpDesc.preferredHeight;
                        m_scrollRect.content.sizeDelta = size;
                    }
                )
            );
        }

        private void ClearHelpInfo()
        {
            m_helpTitle.text = string.Empty;
            m_helpDesc.text = string.Empty;
            m_scrollRect.content.anchoredPosition = Vector2.zero;
        }
    }
}
