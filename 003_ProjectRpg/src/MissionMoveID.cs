/// <summary>
/// Mission move targets numbered 1 to 23, with None as 0. Each value is explicit, so reordering
/// members leaves the numbers unchanged.
/// </summary>
public enum MissionMoveID
{
	None				= 0,

	DailyDungeon		= 1,
	SecretDungeon		= 2,
	DevilDungeon		= 3,
	EventDungeon		= 4,
	Adventure			= 5,
	HeroSummon			= 6,
	HeroGrowth			= 7,
	HeroAwaken			= 8,
	HeroEquipment		= 9,
	Arena				= 10,
	WishSpring			= 11,
	FriendList			= 12,
	CaveOfTrial			= 13,
	AccumulateDimension	= 14,
	GoldenCart			= 15,
	HeroPassDown		= 16,
	TownHall			= 17,	
	Academy				= 18,
	Challenger			= 19,
	AwakenDungeon		= 20,
	GuildDungeon		= 21,
	Refinery			= 22,
	TrainingSchool		= 23,

}
