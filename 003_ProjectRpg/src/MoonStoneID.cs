/// <summary>
/// Groups moon stone kinds into value bands (1–2, 10–13, 100–103, 1000+). Enum.GetValues sorts by
/// value, so FiveStarMoonStone (103) is listed before the pieces.
/// </summary>
public enum MoonStoneID
{
    None = 0,

    GloryMoonStone = 1,
    MysteryMoonStone = 2,

    LightDarkMoonStone = 10,
    WaterMoonStone = 11,
    FireMoonStone = 12,
    WindMoonStone = 13,
    LegendMoonStone = 100,

    GuildHeroPiece = 102,

    LegendMoonStonePiece = 1000,
    LightDarkMoonStonePiece = 1001,

    FiveStarMoonStone = 103,
}
