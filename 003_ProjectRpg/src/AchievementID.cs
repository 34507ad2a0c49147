/// <summary>
/// Achievement IDs; None is 0 and each name's trailing number is its value.
/// </summary>
public enum AchievementID
{
    None = 0,
    DungeonClear01 = 1,
    DungeonClear02 = 2,
}
