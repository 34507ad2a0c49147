/// <summary>
/// The number at the end of each name is its value; the server's reward number is cast to it.
/// </summary>
public enum ArenaBonusID
{
    None = 0,
    ArenaBonus01 = 1,
    ArenaBonus02 = 2,
    ArenaBonus03 = 3,
    ArenaBonus04 = 4,
}
