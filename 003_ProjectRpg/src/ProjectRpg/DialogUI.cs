/*
 * Types dialog text out a little at a time. DialogUI splits a text into pages at '|' and runs one
 * coroutine per page. That coroutine swaps '^' for the player's nickname and calls
 * DialogTextUpdater.UpdateText each step, until the updater reports the end or a skip clears
 * m_isPlaying. Each step reveals one visible character, takes whole rich-text tags in the same
 * step, closes still-open tags on the shown text, and breaks lines by measured width. After the
 * last page, the next ShowDialog raises OnActionFinishDialog.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Text;
using System.Collections.Generic;

namespace ProjectRpg
{
    class DialogTextUpdater
    {
        private readonly Text m_dialog;
        private readonly DaText m_dialogDaText;
        private readonly string m_strdesc;
        private readonly StringBuilder m_stringBuilder = new StringBuilder();
        private readonly StringBuilder m_tempStringBuilder = new StringBuilder();
        private readonly List<string> m_markupFormatting = new List<string>();
        private readonly float m_maxWidth;

        /// <summary>
        /// 0 outside a tag, 1 inside an opening tag, -1 inside a closing tag.
        /// </summary>
        private int m_markupStatus;
        private int m_stringIdx;
        /// <summary>
        /// The widest width at which a line break was inserted; a new break is added only when the
        /// text grows past it.
        /// </summary>
        private float m_dialogMaxWidth;

        public DialogTextUpdater(Text dialog, string strdesc)
        {
            this.m_dialog = dialog;
            this.m_dialogDaText = (this.m_dialog as DaText);
            this.m_strdesc = strdesc;
            // Lines break one font size short of the rect width: a 600-wide rect with font size 30
            // breaks at 570.
            this.m_maxWidth = m_dialog.rectTransform.rect.width - m_dialog.fontSize;
            // Overflow stops Text from wrapping, so preferredWidth measures the unwrapped line and
            // the manual breaks decide the layout.
            this.m_dialog.horizontalOverflow = HorizontalWrapMode.Overflow;
            this.m_dialog.font.RequestCharactersInTexture(strdesc);
            this.m_stringBuilder.EnsureCapacity(this.m_strdesc.Length);
            this.m_markupStatus = 0;
            this.m_stringIdx = 0;
            this.m_dialogMaxWidth = 0.0f;
        }
        public bool UpdateText()
        {
            if (m_strdesc == null || m_strdesc.Length <= 0)
            {
                return false;
            }
            // At least one character is appended, and appending continues while
            // GetMarkupFormatting says the previous character belongs to a tag. The character
            // right after a closing '>' is taken too, so for "<b>Hi" one call adds "<b>H".
            do
            {
                if (m_stringIdx >= m_strdesc.Length)
                {
                    break;
                }
                m_stringBuilder.Append(m_strdesc[this.m_stringIdx++]);
            } while (this.m_stringIdx < this.m_strdesc.Length && this.GetMarkupFormatting(m_strdesc[this.m_stringIdx - 1], this.m_strdesc[this.m_stringIdx]));

            if (this.m_dialogDaText != null)
            {
                m_dialogDaText.TextAppendable(m_stringBuilder.ToString());
            }
            else
            {
                m_dialog.text = m_stringBuilder.ToString();
            }

            // The closing tags go only onto the displayed text, not into m_stringBuilder. So
            // "<b>H" shows as "<b>H</b>", and the next call rebuilds from "<b>H".
            this.AppendMarkupEnd();
            // The newline goes into the builder and shows on the next call. Because a multi-line
            // preferredWidth is that of the widest line, a new break needs a line wider than the
            // last one that broke.
            if (this.m_maxWidth <= m_dialog.preferredWidth && this.m_dialogMaxWidth < m_dialog.preferredWidth)
            {
                m_stringBuilder.Append('\n');
                this.m_dialogMaxWidth = m_dialog.preferredWidth;
            }
            return this.m_stringIdx < this.m_strdesc.Length;
        }

        private bool GetMarkupFormatting(char ch, char chNext)
        {
            if (ch == '<')
            {
                if (chNext == '/')
                {
                    m_markupStatus = -1;
                }
                else
                {
                    m_markupStatus = 1;
                }
                // A '<' starts a tag; a following '/' marks it as closing, and the name buffer is
                // reset.
                this.m_tempStringBuilder.Length = 0;
                return true;
            }

            switch (m_markupStatus)
            {
                case 1:
                    if (ch == '>')
                    {
                        this.m_markupStatus = 0;
                        if (this.m_tempStringBuilder.Length > 0)
                        {
                            // The tag name is the text before the first space or '=', so
                            // "color=#fff" gives "color".
                            string[] array = m_tempStringBuilder.ToString().Split(new char[]
                            {
                        ' ',
                        '='
                            });
                            this.m_markupFormatting.Add(array[0]);
                        }
                    }
                    else
                    {
                        this.m_tempStringBuilder.Append(ch);
                    }
                    return true;
                case -1:
                    if (ch == '>')
                    {
                        this.m_markupStatus = 0;
                        // A closing tag pops the latest opened name without comparing the names.
                        if (this.m_markupFormatting.Count > 0)
                        {
                            this.m_markupFormatting.RemoveAt(this.m_markupFormatting.Count - 1);
                        }
                    }
                    return true;
            }
            return false;
        }

        private void AppendMarkupEnd()
        {
            if (this.m_markupFormatting.Count <= 0)
            {
                return;
            }
            this.m_tempStringBuilder.Length = 0;
            // Open tags are closed innermost first: opening b and then i gives "</i></b>".
            for (int i = this.m_markupFormatting.Count - 1; i >= 0; i--)
            {
                string value = this.m_markupFormatting[i];
                this.m_tempStringBuilder.Append("</");
                this.m_tempStringBuilder.Append(value);
                this.m_tempStringBuilder.Append(">");
            }
            this.m_dialog.text += this.m_tempStringBuilder.ToString();
        }
    }

    public class DialogUI : BaseUI
    {
        public enum ImagePresetType
        {
            Left,
            Right,
            Middle,
        }
        /// <summary>
        /// Seconds between steps for languages other than English; English steps once per frame.
        /// </summary>
        private const float DialogeSpeed = 0.03f;

        [SerializeField]
        protected RectTransform m_left;

        [SerializeField]
        protected RectTransform m_center;

        [SerializeField]
        protected RectTransform m_right;

        [SerializeField]
        protected RawImage m_charImage;

        [SerializeField]
        protected Text m_charName;

        [SerializeField]
        protected Text m_dialog;

        [SerializeField]
        protected GameObject m_nextBtn;

        private string[] m_dialogText;
        private bool m_isPlaying = false;
        private int m_textIndex = 0;

        private static readonly string s_replaceUserName = '^'.ToString();

        public event System.Action OnActionFinishDialog;

        public override void Initialize()
        {
            base.Initialize();

            m_nextBtn.SetActive(false);
            m_dialog.text = string.Empty;
            m_charName.text = string.Empty;
            m_charImage.gameObject.SetActive(false);
        }

        public void SetDialog(Texture2D charImage, string charName, string dialogText)
        {
            // Stops any page still typing, so it cannot keep writing into m_dialog once the new
            // text starts.
            StopAllCoroutines();

            m_charImage.texture = charImage;
            m_charImage.gameObject.SetActive(true);
            m_charName.text = charName;

            m_dialog.text = string.Empty;

            // An empty text leaves the speaker shown with no dialog and starts no page.
            if (string.IsNullOrEmpty(dialogText))
                return;

            m_dialogText = dialogText.Split('|');
            m_textIndex = 0;

            ShowDialog();
        }

        public void ShowDialog()
        {
            if (m_dialogText == null || m_dialogText.Length == 0)
                return;

            if (m_textIndex >= m_dialogText.Length)
            {
                FinishShowDialog();
            }
            else
            {
                // StartCoroutine runs StartDialog up to its first yield before this increment. So
                // IsEndPage there still sees the index of the page being shown.
                StartCoroutine(StartDialog(m_dialogText[m_textIndex]));
                m_textIndex += 1;
            }
        }

        public void OnClickSkip()
        {
            // The first press while typing stops it, and StartDialog then shows the whole page; a
            // later press moves on.
            if (m_isPlaying)
            {
                m_isPlaying = false;
            }
            else
            {
                OnClickNext();
            }
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
                                         
            StopAllCoroutines();
        }

        private void SetImagePos(ImagePresetType presetType)
        {
            // Only x is taken from the preset anchor; y and z stay as they were.
            var pos = m_charImage.rectTransform.localPosition;
            float localX = 0;
            switch (presetType)
            {
                case ImagePresetType.Left:
                    localX = m_left.localPosition.x;
                    break;
                case ImagePresetType.Middle:
                    localX = m_center.localPosition.x;
                    break;
                case ImagePresetType.Right:
                    localX = m_right.localPosition.x;
                    break;
            }

            pos.x = localX;
            m_charImage.rectTransform.localPosition = pos;
        }

        private IEnumerator StartDialog(string strdesc)
        {
            if (strdesc.Length > 0)
            {
                m_isPlaying = true;
                // 대화창 닉네임 치환
                strdesc = strdesc.Replace(s_replaceUserName, Singleton<PlayerInfo>.Instance.Nickname);
                
                //다이얼로그 텍스트 갱신
                DialogTextUpdater dialogTextUpdater = new DialogTextUpdater(m_dialog, strdesc);
                m_nextBtn.SetActive(!IsEndPage());

                // This stays true only when m_isPlaying was cleared from outside, that is, by a
                // skip.
                bool isSkip = true; 
                while (m_isPlaying)
                {
                    if (!dialogTextUpdater.UpdateText())
                    {
                        m_isPlaying = false;
                        isSkip = false;
                    }
                    if (LanguageInfo.LanguageType == GameLanguageType.English)
                    {
                        yield return null;
                    }
                    else
                    {
                        yield return new WaitForSeconds(DialogeSpeed);
                    }

                }
                // A skipped page is shown in full with wrapping turned back on. A page typed to
                // the end keeps Overflow and the inserted breaks.
                if (isSkip)
                {
                    m_dialog.text = strdesc;
                    m_dialog.horizontalOverflow = HorizontalWrapMode.Wrap;
                }
                m_isPlaying = false;
            }
        }
        /// <summary>
        /// With 3 pages, the page at index 2 gives 2 + 1 &gt;= 3 and counts as the last, so the
        /// next button is hidden.
        /// </summary>
        private bool IsEndPage()
        {
            return m_textIndex + 1 >= m_dialogText.Length;
        }
        private void FinishShowDialog()
        {
            StopAllCoroutines();

            if (OnActionFinishDialog != null)
            {
                OnActionFinishDialog();
            }
        }

        private void OnClickNext()
        {
            if (m_isPlaying == false)
            {
                ShowDialog();
            }
        }
    }

}
