/*
 * Renders a title-and-description tooltip and places it next to a source UI object inside its
 * parent's bounds. Initialize caches this RectTransform and the parent's size. SetSkillData or
 * SetItemData fills the texts. ShowTooltip then brings the tooltip to the front, sizes its height
 * to the text, and positions it. Positioning first moves the tooltip onto the source object and
 * clamps it horizontally inside the parent. It then shifts the tooltip above the source, or below
 * it when the top would overflow the parent.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class TooltipUI : BaseUI
    {
        [SerializeField]
        protected Text m_titleText;
        [SerializeField]
        protected Text m_descText;

        protected RectTransform m_rectTransform;
        protected RectTransform m_parentRectTransform;

        /// <summary>
        /// The parent's width and height, read once in Initialize. CheckOverSide and CheckMoveUp
        /// use them as the bounds.
        /// </summary>
        protected float m_maxWidth;
        protected float m_maxHeight;

        /// <summary>
        /// Vertical offset computed in CheckMoveUp and applied by AlignBaseObjectTop or
        /// AlignBaseObjectBottom.
        /// </summary>
        protected float m_moveUp;

        #region override

        public override void Initialize()
        {
            base.Initialize();

            m_rectTransform = GetComponent<RectTransform>();
            // The tooltip needs a parent with a RectTransform. Its size is captured here, so later
            // parent resizes are not seen.
            m_parentRectTransform = transform.parent.GetComponent<RectTransform>();

            m_maxWidth = m_parentRectTransform.rect.width;
            m_maxHeight = m_parentRectTransform.rect.height;
        }
        #endregion

        public void SetSkillData(SkillID skillID, int skillLevel)
        {
            ClearTextAll();

            var skillRsrcData = GameData.Instance.GetSkillResourceData(skillID);
            var skillData = GameData.Instance.GetSkillData(skillID);
            var skillLvData = GameData.Instance.GetSkillLevelData(skillID);

            // If any of the three data rows is missing, both texts stay empty after ClearTextAll.
            if (skillRsrcData != null && skillData != null && skillLvData != null)
            {
                // 패시브 스킬 툴팁
                if (skillData.SkillType == SkillType.PassiveSkill)
                {
                    m_titleText.text = string.Format("{0}({1})", Singleton<GameData>.Instance.GetString(skillRsrcData.Name), Singleton<GameData>.Instance.GetString(StringID.UiCommonPassive));
                }

                // 액티브 스킬 및 기본 공격
                else
                {
                    m_titleText.text = Singleton<GameData>.Instance.GetString(skillRsrcData.Name);
                }

                // 일반 텍스트 툴팁
                var idString = Singleton<GameData>.Instance.GetString(skillRsrcData.Desc);

                var skillCoolTime = GameData.Instance.GetSkillCoolTime(skillData, skillLvData, skillLevel);
                if (skillCoolTime > 1)
                {
                    // 재사용 대기시간 표시 텍스트, 대기시간이 1이거나 존재하지 않으면 표시하지않음.
                    var subString = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiCommonSkillCoolTime), skillCoolTime);
                    m_descText.text = string.Format("{0}\n{1}", idString, subString);
                }
                else
                {
                    m_descText.text = idString;
                }
            }
        }

        public void SetItemData(ItemType itemType, int itemID)
        {
            ClearTextAll();

            m_titleText.text = GameData.Instance.GetItemName(itemType, itemID);
            m_descText.text = GameData.Instance.GetItemDesc(itemType, itemID);
        }


        // Item Name
        public void SetTitle(string title)
        {
            m_titleText.text = title;
        }

        // Item Description
        public void SetDesc(string desc)
        {
            m_descText.text = desc;
        }

        public virtual void ShowTooltip(GameObject baseGameObject)
        {
            // Order matters: the height must be set before AlignPos, because CheckMoveUp reads
            // rect.height for both the offset and the fit test.
            RefreshDepth();
            RefreshTooltipSize();
            AlignPos(baseGameObject);

            gameObject.SetActive(true);
        }

        public virtual void HideTooltip()
        {
            gameObject.SetActive(false);
        }

        // 가장 위로 표시
        protected void RefreshDepth()
        {
            m_rectTransform.SetAsLastSibling();
        }

        // 텍스트에 맞게 툴팁 사이즈 조정
        protected void RefreshTooltipSize()
        {
            // Height is the two texts' preferred heights plus 20 padding, and the width is
            // unchanged. For example, 30 + 50 + 20 gives 100.
            var height = m_titleText.preferredHeight + m_descText.preferredHeight + 20.0f;
            m_rectTransform.sizeDelta = new Vector2(m_rectTransform.sizeDelta[0], height); ;
        }

        protected virtual void AlignPos(GameObject baseGameObject)
        {
            // 부모 오브젝트 위치로
            transform.position = baseGameObject.transform.position;

            // 위로
            if (CheckMoveUp(baseGameObject))
            {
                AlignBaseObjectTop();
            }

            // 아래로
            else
            {
                AlignBaseObjectBottom();
            }
        }

        // 이동
        protected void AlignBaseObjectTop()
        {
            var movePos = new Vector2(0f, m_moveUp);
            m_rectTransform.anchoredPosition += movePos;
        }

        protected void AlignBaseObjectBottom()
        {
            var movePos = new Vector2(0f, m_moveUp);
            m_rectTransform.anchoredPosition -= movePos;
        }

        // 상하 위치 체크
        private bool CheckMoveUp(GameObject baseGameObject)
        {
            // CheckOverSide runs first, so horizontal clamping happens before the vertical test.
            // m_moveUp is then half the tooltip's height plus 10, plus half the source's height
            // when it has a RectTransform. For example, 50 + 10 + 30 = 90.
            CheckOverSide();

            // 오브젝트 중앙 + 부모 Y 위치
            m_moveUp = m_rectTransform.rect.height / 2f + 10.0f;
            var baseRectTransform = baseGameObject.GetComponent<RectTransform>();
            if (baseRectTransform != null)
            {
                m_moveUp += baseRectTransform.rect.height / 2f;
            }

            // 부모 최대 길이 - 내 위치 체크
            var lowHeight = m_rectTransform.anchoredPosition.y + m_maxHeight / 2f + m_rectTransform.rect.height + m_moveUp;

            // 예외
            if (lowHeight > m_maxHeight)
            {
                // lowHeight treats anchoredPosition.y as measured from the parent's centre. It
                // adds half the parent height, the tooltip height and the offset. For example, a
                // parent of 720, y 100, height 100 and offset 90 gives 650, which fits, so the
                // tooltip moves up. At y 200 the sum is 750, so it goes below.
                return false;
            }

            return true;
        }

        protected void CheckOverSide()
        {
            // Both edges are measured from the parent's left side, taking x from its centre. For
            // example, a parent of 1280, a width of 300 and x of -600 give a left edge of -110, so
            // x becomes -490.
            var overLeftX = m_rectTransform.anchoredPosition.x + m_maxWidth / 2f - m_rectTransform.rect.width / 2f;
            var overRightX = m_rectTransform.anchoredPosition.x + m_maxWidth / 2f + m_rectTransform.rect.width / 2f;

            // 왼쪽 체크
            if (overLeftX < 0)
            {
                m_rectTransform.anchoredPosition = new Vector2(m_rectTransform.anchoredPosition.x - overLeftX, m_rectTransform.anchoredPosition.y);
            }

            // 오른쪽 체크
            else if (overRightX > m_maxWidth)
            {
                // Only one side is corrected per call. For example, x 600 gives a right edge of
                // 1390, so x becomes 490.
                m_rectTransform.anchoredPosition = new Vector2(m_rectTransform.anchoredPosition.x + m_maxWidth - overRightX, m_rectTransform.anchoredPosition.y);
            }
        }

        protected void ClearTextAll()
        {
            m_titleText.text = string.Empty;
            m_descText.text = string.Empty;
        }
    }
}
