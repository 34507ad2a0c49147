/// <summary>
/// World categories. Values 7 to 9 are unused, and Arena, GuildDungeon and HellGate sit at 10 to
/// 12.
/// </summary>
public enum WorldType
{
	None = 0,
	Scenario = 1,
	DayOfWeek = 2,
	Secret = 3,
	Event = 4,
	Trial = 5,
	Devil = 6,
	Arena = 10,
	GuildDungeon = 11,
	HellGate = 12,
}
