/// <summary>
/// Ranks run from 1 to 6; no member is 0, the default value.
/// </summary>
public enum CharacterRankID
{
    CharacterRank_01 = 1,
    CharacterRank_02 = 2,
    CharacterRank_03 = 3,
    CharacterRank_04 = 4,
    CharacterRank_05 = 5,
    CharacterRank_06 = 6,
}
