/// <summary>
/// Character IDs. 0 is the empty character: a missing representative character or an empty slot
/// reads as 0, so ChrNone, InvalidChrID and Unset are other names for None.
/// </summary>
public enum ChrID
{
    None = 0,
    ChrNone = None,
    InvalidChrID = None,
    Unset = None,
    SecretEnemyAwk,
    SecretEnemyAwkBoss,
    HeroKnight,
    HeroMage,
    EnemySlime,
    EnemySlimeBoss,
    HeroKnightAwk,
}
