/// <summary>
/// Skill IDs. 0 is an empty skill slot; Non and Invalid are other names for None, so a slot left at
/// its default compares equal to all three.
/// </summary>
public enum SkillID
{
    None = 0,
    Non = None,
    Invalid = None,
    KnightSlash = 1,
    KnightCrossCut = 2,
    MageFireBolt = 3,
    MageMeteor = 4,
    SlimeTackle = 5,
    GuardShield = 6,
    GuardImmune = 7,
    GuardCounter = 8,
    StunBlow = 9,
    AvengerVow = 10,
    PincerStrike = 11,
}
