/// <summary>
/// Values are grouped by hundreds: 1 to 4, then 100 to 106 for DayOfWeek01 to DayOfWeek07, then the
/// 200s through 600s; zero has no name.
/// </summary>
public enum DeckType
{
    Scenario = 1,
    Scenario1 = 2,
    Scenario2 = 3,
    Scenario3 = 4,
    DayOfWeek01 = 100,
    DayOfWeek02 = 101,
    DayOfWeek03 = 102,
    DayOfWeek04 = 103,
    DayOfWeek05 = 104,
    DayOfWeek06 = 105,
    DayOfWeek07 = 106,
    Secret = 200,
    ArenaAttack = 201,
    ArenaDefence = 202,
    Trial = 301,
    Devil01 = 401,
    Devil02 = 402,
    Event = 501,
    GuildDungeon = 601,
}
