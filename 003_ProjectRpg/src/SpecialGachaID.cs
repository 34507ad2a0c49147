/// <summary>
/// Gacha IDs have explicit, non-contiguous values: 1–2, 100, 1000–1001 and 1100–1101.
/// </summary>
public enum SpecialGachaID
{
    None = 0,
    SpecialGacha01 = 1,
    SpecialGacha02 = 2,
    GeneralWishEvolgon = 1000,
    GeneralWishLinky = 1001,
    HighWishEvolgon = 1100,
    HighWishExpLinky = 1101,
    GuildHeroGacha = 100
}
