/// <summary>
/// None is 0 and the default; the three effects follow at 1 to 3.
/// </summary>
public enum BuffItemEffectType
{
    None = 0,
    ExpRate = 1,
    DailyLoginCashReward = 2,
    GrowthCashReward = 3,
}
