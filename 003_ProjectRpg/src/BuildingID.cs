/// <summary>
/// Fourteen village buildings are numbered 1 to 14 without gaps; None, 0, is the default, so an
/// unset value names no building.
/// </summary>
public enum BuildingID
{
    None = 0,
    VillageTownHall = 1,
    VillageHeroSummonSquare = 2,
    VillageRubySpring = 3,
    VillageHeroAltar = 4,
    VillagePetTemple = 5,
    VillageAcademy = 6,
    VillageSmithy = 7,
    VillageDock = 8,
    VillageTrainingSchool = 9,
    VillageGoldenCart = 10,
    VillageRefinery = 11,
    VillageArena = 12,
    VillageCharacterStorage = 13,
    VillageWishSpring = 14,
}
