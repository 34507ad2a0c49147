/*
 * Holds one skill slot of a character: its index, skill ID and level, along with the skill data
 * and max level read from GameData. The ID and level are stored through SecureInteger instances
 * keyed by SecureID values. SetSkill loads MaxLevel from the skill level data, and UpdateLevel
 * clamps any new level to that MaxLevel.
 */
using Protocol;

namespace ProjectRpg
{
    public class CharacterSkillInfo
    {
        private readonly SecureInteger m_secureSkillID = new SecureInteger(SecureID.CharacterSkillInfoID);
        private readonly SecureInteger m_secureLevel = new SecureInteger(SecureID.CharacterSkillInfoLevel);

        public CharacterSkillInfo(int slotIndex, SkillID skillID, int skillLevel)
        {
            // Level is assigned before SetSkill because SetSkill falls back to the current Level
            // as MaxLevel when no level data is found.
            Index = slotIndex;
            Level = skillLevel;
            SetSkill(skillID);
        }

        public int Index { get; private set; }

        public SkillID SkillID
        {
            get { return (SkillID)m_secureSkillID.GetValue(); }
            private set { m_secureSkillID.SetValue((int)value); }
        }

        public SkillData Data { get; private set; }

        public int Level
        {
            get { return m_secureLevel.GetValue(); }
            private set { m_secureLevel.SetValue(value); }
        }

        public int MaxLevel { get; private set; }

        public bool IsMaxLevel
        {
            get { return Level >= MaxLevel; }
        }

        /// <summary>
        /// Counts only for active skills, and gives 0 when Data is missing. It never goes below 0;
        /// for example, level 5 with a max of 3 gives 0.
        /// </summary>
        public int RemainLevelCount
        {
            get
            {
                if (Data == null || Data.SkillType != SkillType.ActiveSkill)
                    return 0;

                return UnityEngine.Mathf.Max(MaxLevel - Level, 0);
            }
        }

        public void SetSkill(SkillID skillID)
        {
            SkillID = skillID;

            var leveldata = Singleton<GameData>.Instance.GetSkillLevelData(skillID);
            if (leveldata != null)
            {
                MaxLevel = leveldata.MaxLevel;
            }
            else
            {
                DalnoTix.LogError("not found skill level data (" + skillID + ")");
                // With no level data, the current level becomes the cap. A skill set up this way
                // counts as already at max level.
                MaxLevel = Level;
            }

            Data = Singleton<GameData>.Instance.GetSkillData(SkillID);
        }

        /// <summary>
        /// A level above MaxLevel is logged and clamped. For example, UpdateLevel(7) with a max of
        /// 5 stores 5.
        /// </summary>
        public void UpdateLevel(int level)
        {
            Level = level;

            if (Level > MaxLevel)//나올 수 없는 상황이다.
            {
                DalnoTix.LogError("update level(" + level + ") > MaxLevel(" + MaxLevel + ")");
                Level = MaxLevel;
            }
        }
    }
}
