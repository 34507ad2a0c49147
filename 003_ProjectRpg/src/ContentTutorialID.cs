/// <summary>
/// Fifteen identifiers plus None at zero; numbering starts at 2 and runs to 16, so integer 1 has no
/// named member.
/// </summary>
public enum ContentTutorialID
{
    None = 0,
    ArenaOpen = 2,
    TownHallResearch = 3,
    SummonedCreature = 4,
    HeroAwaken = 5,
    DimensionGate = 6,
    WishSpring = 7,
    GoldenCart = 8,
    AcademyOpen = 9,
    HeroEvolve = 10,
    BonusDungeonOpen = 11,
    EquipmentSetDropStage = 12,
    PetTempleOpen = 13,
    SummonBahamut = 14,
    WorldClearReward = 15,
    TrialCave = 16,
}
