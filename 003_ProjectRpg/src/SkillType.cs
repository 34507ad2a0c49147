/// <summary>
/// Sorts skills into active, passive or leader kinds, with None at zero.
/// </summary>
public enum SkillType
{
    None = 0,
    ActiveSkill = 1,
    PassiveSkill = 2,
    LeaderSkill = 3,
}
