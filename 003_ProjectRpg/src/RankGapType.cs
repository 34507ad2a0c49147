/// <summary>
/// Numbers rank steps 1–6 with no zero member, so default(RankGapType) names no value.
/// </summary>
public enum RankGapType
{
	Rank01 = 1,
	Rank02 = 2,
	Rank03 = 3,
	Rank04 = 4,
	Rank05 = 5,
	Rank06 = 6
}
