namespace ProjectRpg
{
    /// <summary>
    /// Difficulty levels of a world's stages, as DungeonData.Level holds them.
    /// </summary>
    public enum DungeonLevel
    {
        Easy = 0,
        Normal = 1,
        Hard = 2,
    }
}
