/// <summary>
/// RarityType
/// </summary>
public enum RarityType
{
	/// <summary>
	/// Rarity grows with the value, from Normal = 1 to Legend = 5, so tiers can be compared as
	/// numbers.
	/// </summary>
	None = 0,
	Normal = 1,
	Magic = 2,
	Rare = 3,
	Hero = 4,
	Legend = 5,
}
