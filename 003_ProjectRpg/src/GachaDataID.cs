/// <summary>
/// The number in a GachaNN name is its value. Values above 50 are special summons that need
/// moonstones, so the moonstone fragment entry, which is always listed, stays below that.
/// </summary>
public enum GachaDataID
{
    None = 0,
    Gacha01 = 1,
    Gacha02 = 2,
    Gacha03 = 3,
    Gacha04 = 4,
    GachaHeroMoonStoneFragment = 5,
    Gacha10 = 10,
    Gacha100 = 100,
    Gacha101 = 101,
}
