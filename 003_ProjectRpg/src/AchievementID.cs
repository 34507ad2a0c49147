public enum AchievementID
{
    None = 0,
}
