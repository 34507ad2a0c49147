using Protocol;

namespace ProjectRpg
{
    /// <summary>
    /// Records one skill's new level, built by GameCharacterManager.UpdateSkillLevel and passed to
    /// the pass-down, strengthen and evolution result events.
    /// </summary>
    public struct SkillLevelUpdateInfo
    {
        public SkillID SkillID;
        public int UpdateLevel;

        public SkillLevelUpdateInfo(SkillID id, int level)
        {
            SkillID = id;
            UpdateLevel = level;
        }

        public override string ToString()
        {
            return string.Format("{0} Update Level ({1})", SkillID, UpdateLevel);
        }
    }
}
