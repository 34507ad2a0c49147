/// <summary>
/// A scenario dungeon's difficulty, as the Level column of the dungeon table gives it. The values
/// index the per-level dungeon lists from 0.
/// </summary>
public enum DungeonLevel
{
    Easy = 0,
    Normal = 1,
    Hard = 2,
}
