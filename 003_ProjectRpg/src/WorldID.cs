/// <summary>
/// Worlds banded by value: 1 to 8 are battle worlds and 1000 is the hell gate. 10000 is all-day,
/// and 10001 to 10007 are days of the week, where the offset from 10001 matches .NET DayOfWeek, so
/// Wednesday (3) is 10004. Then come 20000 secret, 30001 to 30010 trials, 40001 and 40002 devil,
/// 50001 to 50014 events, 60001 guild dungeon and 90001 arena.
/// </summary>
public enum WorldID
{
	None = 0,
	BattleWorld01 = 1,
	BattleWorld02 = 2,
	BattleWorld03 = 3,
	BattleWorld04 = 4,
	BattleWorld05 = 5,
	BattleWorld06 = 6,
	BattleWorld07 = 7,
	BattleWorld08 = 8,
	HellGateWorld01 = 1000,
	AlldayWorld = 10000,
	SundayWorld = 10001,
	MondayWorld = 10002,
	TuesdayWorld = 10003,
	WednesdayWorld = 10004,
	ThursdayWorld = 10005,
	FridayWorld = 10006,
	SaturdayWorld = 10007,
	SecretWorld = 20000,
	TrialWorld01 = 30001,
	TrialWorld02 = 30002,
	TrialWorld03 = 30003,
	TrialWorld04 = 30004,
	TrialWorld05 = 30005,
	TrialWorld06 = 30006,
	TrialWorld07 = 30007,
	TrialWorld08 = 30008,
	TrialWorld09 = 30009,
	TrialWorld10 = 30010,
	DevilWorld01 = 40001,
	DevilWorld02 = 40002,
	EventWorld01 = 50001,
	EventWorld02 = 50002,
	EventSkegon = 50003,
	EventEvolgon = 50004,
	EventFireLankey = 50005,
	EventWaterLankey = 50006,
	EventWindLankey = 50007,
	EventDarkLankey = 50008,
	EventLightLankey = 50009,
	EventHeroFireMedusa = 50010,
	EventHeroWaterDevilhunter = 50011,
	EventHeroWindAssassin = 50012,
	EventHeroDarkGhosteye = 50013,
	EventHeroLightManticore = 50014,
	GuildDungeonWorld01 = 60001,
	ArenaWorld = 90001,
}
