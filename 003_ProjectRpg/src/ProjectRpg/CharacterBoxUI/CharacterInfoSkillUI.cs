/*
 * Fills a skill detail panel from a clicked skill slot: the name, a description with cooldown, and
 * one line per extra level effect. It then sizes the text boxes to fit and scrolls both to the
 * top. All text is looked up through GameData by the slot's skill ID. When the slot is missing,
 * has no skill, or any of the three data lookups fails, the texts end up empty. One StringBuilder
 * is reused for the description and the level list and is cleared before each use.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg.CharacterBoxUI
{
    public class CharacterInfoSkillUI : BaseUI
    {
        /// <summary>
        /// Padding added to each text's preferred height when its box is sized.
        /// </summary>
        private const float TextHeightMargin = 10f;

        [SerializeField]
        private Text m_skillNameText = null;

        [SerializeField]
        private Text m_skillDescText = null;

        [SerializeField]
        private Text m_skillLevelDescText = null;

        [SerializeField]
        private ScrollRect m_skillDescScrollRect = null;

        [SerializeField]
        private ScrollRect m_skillLevelDescScrollRect = null;

        /// <summary>
        /// Set only after all three data lookups succeed; DisableUI returns it to None.
        /// </summary>
        public SkillID ActiveSkillID { get; private set; }
        private readonly StringBuilder m_stringBuilder = new StringBuilder();

        public void EnableUI(CharacterSkillSlotUI slotUI)
        {
            SetActive(true);
            SetSkillInfo(slotUI);
        }

        public void DisableUI()
        {
            ActiveSkillID = SkillID.None;

            SetActive(false);
        }

        public void OnClickCloseButton()
        {
            DisableUI();
        }

        private void SetSkillInfo(CharacterSkillSlotUI slotUI)
        {
            if (slotUI == null || slotUI.SkillID == SkillID.None)
            {
                m_skillNameText.text = string.Empty;
                m_skillDescText.text = string.Empty;
                m_skillLevelDescText.text = string.Empty;

                // Even an empty panel is resized, so leftover height from a longer previous skill
                // goes away.
                RefreshSkillInfoSize();

                return;
            }

            var skillName = string.Empty;
            var skillDate = string.Empty;
            var skillLevelDescription = string.Empty;

            var resourceData = Singleton<GameData>.Instance.GetSkillResourceData(slotUI.SkillID);
            var skillData = Singleton<GameData>.Instance.GetSkillData(slotUI.SkillID);
            var skillLevelData = Singleton<GameData>.Instance.GetSkillLevelData(slotUI.SkillID);

            if (resourceData != null && skillData != null && skillLevelData != null)
            {
                ActiveSkillID = slotUI.SkillID;

                // Passive skills get the localized passive label in brackets after the name, as
                // "{name}({passive label})".
                if (skillData.SkillType == SkillType.PassiveSkill)
                {
                    skillName = string.Format("{0}({1})",
                        Singleton<GameData>.Instance.GetString(resourceData.Name),
                        Singleton<GameData>.Instance.GetString(StringID.UiCommonPassive));
                }
                else
                {
                    skillName = Singleton<GameData>.Instance.GetString(resourceData.Name);
                }

                m_stringBuilder.Remove(0, m_stringBuilder.Length);
                m_stringBuilder.Append(Singleton<GameData>.Instance.GetString(resourceData.Desc));

                var remainCoolTime = Singleton<GameData>.Instance.GetSkillCoolTime(skillData, skillLevelData, slotUI.Level);
                // The cooldown line is added under the description only when the value is above 1.
                if (remainCoolTime > 1)
                {
                    var coolTimeDesc = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiCommonSkillCoolTime), remainCoolTime);
                    m_stringBuilder.AppendLine();
                    m_stringBuilder.Append(coolTimeDesc);
                }

                skillDate = m_stringBuilder.ToString();

                // Level lines start at level 2; a skill whose MaxLevel is below 2 leaves the level
                // text empty.
                if (skillLevelData.MaxLevel >= 2)
                {
                    m_stringBuilder.Remove(0, m_stringBuilder.Length);
                    // Levels the slot has reached show plainly and higher ones are wrapped in a
                    // rich-text color tag. For MaxLevel 4 and slot level 2 this gives three lines:
                    // level 2 plain, levels 3 and 4 tinted, with a line break before each line
                    // after the first.
                    for (int level = 2; level <= skillLevelData.MaxLevel; ++level)
                    {
                        if (level > 2)
                        {
                            m_stringBuilder.AppendLine();
                        }

                        var desc = Singleton<GameData>.Instance.GetAdditionalSkillEffectDesc(skillData, skillLevelData, level);
                        m_stringBuilder.Append(level <= slotUI.Level ? desc : string.Format("<color=#808080ff>{0}</color>", desc));
                    }

                    skillLevelDescription = m_stringBuilder.ToString();
                }
            }

            m_skillNameText.text = skillName;
            m_skillDescText.text = skillDate;
            m_skillLevelDescText.text = skillLevelDescription;

            RefreshSkillInfoSize();
        }

        /// <summary>
        /// Each text box grows to its preferred height plus the margin but never shrinks below its
        /// parent. With a parent of 200, a preferred height of 150 leaves the box at 200, while 300
        /// makes it 310. A vertical normalized position of 1 puts each scroll view at its top, so a
        /// new skill is read from the start.
        /// </summary>
        private void RefreshSkillInfoSize()
        {
            var skillDescTrans = m_skillDescText.GetComponent<RectTransform>();
            var skillDescParentTrans = skillDescTrans.parent.GetComponent<RectTransform>();
            skillDescTrans.sizeDelta = new Vector2(skillDescTrans.sizeDelta.x, Mathf.Max(skillDescParentTrans.sizeDelta.y, m_skillDescText.preferredHeight + TextHeightMargin));

            var skillLevelDescTrans = m_skillLevelDescText.GetComponent<RectTransform>();
            var skillLevelDescParentTrans = skillLevelDescTrans.parent.GetComponent<RectTransform>();
            skillLevelDescTrans.sizeDelta = new Vector2(skillLevelDescTrans.sizeDelta.x, Mathf.Max(skillLevelDescParentTrans.sizeDelta.y, m_skillLevelDescText.preferredHeight + TextHeightMargin));

            m_skillDescScrollRect.verticalNormalizedPosition = 1.0f;
            m_skillLevelDescScrollRect.verticalNormalizedPosition = 1.0f;
        }
    }
}
