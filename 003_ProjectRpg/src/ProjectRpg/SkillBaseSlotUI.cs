/*
 * Shows one skill slot: an icon, a leader or passive mark, decoration objects and a current/max
 * level label, all driven by SetSkillInfo. Passing SkillID.None, or calling ResetUI, returns the
 * slot to an empty state with level 0 and everything hidden.
 */
namespace ProjectRpg
{
    using UnityEngine;
    using UnityEngine.UI;

    public class SkillBaseSlotUI : BaseUI
    {
        //
        // Field
        [SerializeField]
        private RawImage m_icon;

        [SerializeField]
        private Text m_levelText;

        [SerializeField]
        private GameObject m_leaderSkillMark;

        [SerializeField]
        private GameObject m_passiveSkillMark;

        // 초기화시 숨겨줄 표시들
        [SerializeField]
        private GameObject[] m_decoObjects;

        //
        // Property
        /// <summary>
        /// 스킬 ID
        /// </summary>
        /// <value>The skill identifier.</value>
        public SkillID SkillID { get; private set; }

        /// <summary>
        /// 스킬 레벨
        /// </summary>
        /// <value>The level.</value>
        public int Level { get; private set; }

        //
        // Method
        public virtual void ResetUI()
        {
            // Clearing the properties as well as the visuals means an empty slot reports
            // SkillID.None and level 0 to whoever reads it.
            SkillID = SkillID.None;
            Level = 0;

            m_icon.texture = null;
            m_icon.gameObject.SetActive(false);

            m_levelText.text = string.Empty;

            m_leaderSkillMark.SetActive(false);
            m_passiveSkillMark.SetActive(false);

            // Decorations are hidden here and shown again only when SetSkillInfo gets a real
            // skill.
            foreach (GameObject objDeco in m_decoObjects)
            {
                objDeco.SetActive(false);
            }
        }

        /// <summary>
        /// 스킬 인포
        /// </summary>
        /// <param name="skillID">Skill identifier.</param>
        /// <param name="level">Level.</param>
        /// <param name="elementalType">Elemental type.</param>
        public void SetSkillInfo(SkillID skillID, int level, ElementalType elementalType)
        {
            // None means clearing the slot, so this one method serves both filling and emptying.
            if (skillID == SkillID.None)
            {
                ResetUI();
                return;
            }
            
            // 스킬 아이디
            this.SkillID = skillID;
            // 레벨 정보
            this.Level = level;

            // 데코 표시
            foreach (GameObject objDeco in m_decoObjects)
            {
                objDeco.SetActive(true);
            }

            // 아이콘
            m_icon.gameObject.SetActive(true);
            m_icon.texture = GameData.Instance.GetSkillIcon(skillID, elementalType);

            // 스킬 종류
            SkillData skillData = GameData.Instance.GetSkillData(skillID);
            // At most one mark is visible because a skill has a single SkillType, and active
            // skills show neither.
            m_leaderSkillMark.SetActive(skillData.SkillType == SkillType.LeaderSkill);
            m_passiveSkillMark.SetActive(skillData.SkillType == SkillType.PassiveSkill);

            // 스킬 레벨 테이블
            int maxSkillLevel = 0;
            SkillLevelData skillLevelData = GameData.Instance.GetSkillLevelData(skillID);
            // Without level data the maximum stays 0, which suppresses the level label below.
            if (skillLevelData != null)
            {
                maxSkillLevel = skillLevelData.MaxLevel;
            }

            // 레벨 정보 (맥스레벨/현재레벨) 표현
            if ((skillData.SkillType == SkillType.ActiveSkill) &&
                (level > 0) && (maxSkillLevel > 0))
            {
                // Only active skills with a positive level and a known maximum get a label, so
                // level 3 of max 10 shows 3/10. Leader and passive skills always get an empty
                // label.
                m_levelText.text = string.Format("{0}/{1}", level, maxSkillLevel);
            }
            else
            {
                m_levelText.text = string.Empty;
            }
        }
    }
}
