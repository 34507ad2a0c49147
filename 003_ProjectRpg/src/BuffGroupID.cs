/// <summary>
/// None, 0, is the default; the buff and debuff kinds are 1 to 7, and the Target groups are 8 to
/// 12.
/// </summary>
public enum BuffGroupID
{
    None = 0,
    BuffAttackType = 1,
    BuffDefenseType = 2,
    BuffPremiumType = 3,
    DebuffAttackType = 4,
    DebuffDefenseType = 5,
    DebuffActionType = 6,
    DebuffPremiumType = 7,
    TargetCantRecovery = 8,
    TargetFreeze = 9,
    TargetContiDam = 10,
    TargetDefDown = 11,
    TargetDebuffMiss = 12,
}
