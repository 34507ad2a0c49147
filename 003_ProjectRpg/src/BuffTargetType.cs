/// <summary>
/// None is 0 and the default; targets run from 1 to 5 without gaps.
/// </summary>
public enum BuffTargetType
{
    None = 0,
    AllyAll = 1,
    EnemyAll = 2,
    All = 3,
    AllyAllExceptMe = 4,
    BossAll = 5,
}
