/// <summary>
/// Mission condition kinds numbered 1 to 59 without gaps, with None as 0. Blank lines split the
/// list into groups. Values 25 to 27 count equipment acquired by grade. A later block starting at
/// 35 covers friendship points, town hall, academy, arena, refining, training and season missions,
/// and 48 to 53 give Normal, Hard and Hell variants of world clear and star clear. Every member has
/// an explicit value, so a new member needs its own number and does not shift the later ones.
/// </summary>
public enum MissionConditionID
{
	None						= 0,

	DungeonClear				= 1,
	ApUse						= 2,
	HeroSummon					= 3,
	HeroStrengthen				= 4,
	HeroEvolve					= 5,
	EquipmentStrengthen			= 6,
	FriendTogether				= 7,
	DayOfWeekClear				= 8,
	DailyMissionClear			= 9,
	AcquireGold					= 10,
	AcquireEquipment			= 11,
	HuntSpecific				= 12,
	HuntFamily					= 13,
	HeroNumDimensionClear		= 14,
	ReviveUse					= 15,
	ArenaDefense				= 16,
	GoldenCartPurchase			= 17,
	DockTransport				= 18,
	DockPlunder					= 19,
	AccumulateDimensionClear	= 20,
	ProductionEquipment			= 21,
	ProductionNum				= 22,
	ArenaWin					= 23,
	WorldClearSpecific			= 24,

	Acquire03GradeEquipment		= 25,
	Acquire04GradeEquipment		= 26,
	Acquire05GradeEquipment		= 27,

	ArenaRivalWin				= 28,
	HeroMaxLevel				= 29,
	HeroPassDown				= 30,
	WishSpring					= 31,
	HeroAwaken					= 32,
	AcquireAwakenMaterial		= 33,
	DailyMissionTotalClear		= 34,

	SendFriendshipPoint			= 35,
	CaveOfTrialBattle			= 36,
	AcquireGoldTownHall			= 37,
	AcquireRubySpring			= 38,
	EquipmentSet02				= 39,
	EquipmentSet04				= 40,
	TownHallUpgrade				= 41,
	AcademyUpgrade				= 42,
	TownHallTechnique			= 43,
	AcademyTechnique			= 44,
	ArenaBattle					= 45,
	DevilWorldClear				= 46,
	StarCollect					= 47,
	WorldClearSpecificNormal	= 48,
	WorldClearSpecificHard		= 49,
	WorldClearSpecificHell		= 50,
	WorldSpecificStarClearNormal = 51,
	WorldSpecificStarClearHard  = 52,
	WorldSpecificStarClearHell  = 53,
	GuildDungeonEnter           = 54,
	EventMissionClear			= 55,
	RefineComplete				= 56,
	TrainingComplete			= 57,
	SeasonEvent					= 58,
	SeasonMissionClear			= 59,
}
