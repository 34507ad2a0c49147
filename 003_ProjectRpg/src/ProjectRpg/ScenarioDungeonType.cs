/*
 * Scenario dungeon kind, counted from zero: normal, boss or treasure.
 */
namespace ProjectRpg
{
    public enum ScenarioDungeonType
    {
        Normal = 0,
        Boss,
        Treasure,
    }
}
