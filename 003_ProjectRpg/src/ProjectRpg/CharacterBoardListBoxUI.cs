/*
 * One board row that shows either a post or a "load more" prompt. Initialize must run first,
 * because it records the row's original preferred height, which more mode and closing restore.
 * SetUp with null switches the row to more-view mode. Otherwise it fills in the texts, the best
 * icon and the link button, sizes the underline to the nickname, and grows the row to fit long
 * text. The click handlers send recommend and character-info requests through GameRequest for this
 * row's ContentUid, or raise OnActionReqMoreList when the row is the more prompt.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocol;
using System;

namespace ProjectRpg
{
    public class CharacterBoardListBoxUI : BaseUI
    {
        [SerializeField]
        private GameObject m_bestIcon;
        [SerializeField]
        private Text m_level;
        [SerializeField]
        private Text m_nickName;
        [SerializeField]
        private Text m_content;
        [SerializeField]
        private Text m_recommendCount;
        [SerializeField]
        private Button m_recommendBtn;

        [SerializeField]
        private GameObject m_contentObj;
        [SerializeField]
        private GameObject m_moreView;
        [SerializeField]
        private GameObject m_linkBtn;
        [SerializeField]
        private RectTransform m_lineTransform;

        /// <summary>
        /// The preferred height read from the LayoutElement in Initialize. It stays 0 when no
        /// LayoutElement exists.
        /// </summary>
        private float m_oriHieght;

        /// properties ===================================================
        
        public long ContentUid { get; private set; }

        /// <summary>
        /// Cached so that CharacterBoardList.GetRecommendNum can answer without parsing the label
        /// text.
        /// </summary>
        public int RecommendNum { get; private set; }

        /// Events =========================================================

        public event Action OnActionReqMoreList;

        /// Methods ========================================================

        public override void Initialize()
        {
            base.Initialize();
            var layoutElement = GetComponent<LayoutElement>();
            if (layoutElement != null)
            {
                m_oriHieght = layoutElement.preferredHeight;
            }
        }

        public void SetUp(PkCharacterBoardContentInfo info, bool isBest)
        {
            if (info == null)
            {
                SetMoreViewMode();
            }
            else
            {
                SetBoardListMode(info, isBest);
            }
            
            // Exactly one of the two objects is active: the content view for a post, the more view
            // for a null info.
            m_contentObj.SetActive(info != null);
            m_moreView.SetActive(info == null);
        }

        public void RefreshRecommend(long recommendNum)
        {
            m_recommendCount.text = recommendNum.ToString();
            // The long count is narrowed to int to fit the property.
            RecommendNum = (int)recommendNum;
        }

        public void OnClickRecommend()
        {
            var request = new PkReqCharacterBoardRecommend();
            request.ContentUid = ContentUid;
            Singleton<GameRequest>.Instance.RecommandCharacterBoard(request);
        }

        public void OnClickReqMoreList()
        {
            if (OnActionReqMoreList != null)
            {
                OnActionReqMoreList();
            }
        }

        /// <summary>
        /// The response to this request is handled by CharacterBoardUI, which opens a detail popup
        /// with this row's recommend count.
        /// </summary>
        public void OnClickLickCharacter()
        {
            PkReqCharacterBoardCharacterInfo req = new PkReqCharacterBoardCharacterInfo();
            req.ContentUid = ContentUid;

            Singleton<GameRequest>.Instance.GetCharacterBoardCharacterInfo(req);
        }

        /// Private Methods ================================================

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            // The row's height is restored, because SetBoardListMode may have grown it, and the
            // event is emptied so the handler wired by CharacterBoardList does not stay attached.
            var layoutElement = GetComponent<LayoutElement>();
            if (layoutElement != null)
            {
                layoutElement.preferredHeight = m_oriHieght;
            }
            OnActionReqMoreList = null;
        }

        /// <summary>
        /// More mode resets the height, so a row that was grown for long text shrinks back to its
        /// original size.
        /// </summary>
        private void SetMoreViewMode()
        {
            var layoutElement = GetComponent<LayoutElement>();
            if (layoutElement != null)
            {
                layoutElement.preferredHeight = m_oriHieght;
            }
        }

        private void SetBoardListMode(PkCharacterBoardContentInfo info, bool isBest)
        {
            ContentUid = info.ContentUid;
            RecommendNum = info.RecommendNum;

            m_level.text = info.Lv.ToString();
            m_nickName.text = info.Nickname;
            m_content.text = info.Content;
            m_recommendCount.text = info.RecommendNum.ToString();

            m_bestIcon.SetActive(isBest);
            m_linkBtn.SetActive(info.IsOpenCharacter);

            // The underline under the nickname is made as wide as the nickname text's preferred
            // width.
            var lineSize = m_lineTransform.sizeDelta;
            lineSize.x = m_nickName.preferredWidth;
            m_lineTransform.sizeDelta = lineSize;

            // The row only grows here and never shrinks, with 20 units of padding. For example,
            // with an original height of 100 and content at 130, the height becomes 150. Content
            // at 70 gives 90, which is not above 100, so the height is left as it is.
            if (m_content.preferredHeight + 20.0f > m_oriHieght)
            {
                var layoutElement = GetComponent<LayoutElement>();
                if (layoutElement != null)
                {
                    layoutElement.preferredHeight = m_content.preferredHeight + 20.0f;
                }
            }
        }
    }
}
