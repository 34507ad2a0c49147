/// <summary>
/// Text group keys for moon stones. World n uses n for Glory, n + 8 for Mystery and n + 16 for All,
/// so World 3 Mystery is 11. Values 25 to 39 repeat the three kinds for Monday to Thursday and then
/// Sunday, five days per kind. Values 40 to 42 are the kinds tied to no world or day.
/// </summary>
public enum TakeHeroTextGroupID
{
	None = 0,
	World1GloryMoonStone = 1,
	World2GloryMoonStone = 2,
	World3GloryMoonStone = 3,
	World4GloryMoonStone = 4,
	World5GloryMoonStone = 5,
	World6GloryMoonStone = 6,
	World7GloryMoonStone = 7,
	World8GloryMoonStone = 8,
	World1MysteryMoonStone = 9,
	World2MysteryMoonStone = 10,
	World3MysteryMoonStone = 11,
	World4MysteryMoonStone = 12,
	World5MysteryMoonStone = 13,
	World6MysteryMoonStone = 14,
	World7MysteryMoonStone = 15,
	World8MysteryMoonStone = 16,
	World1AllMoonStone = 17,
	World2AllMoonStone = 18,
	World3AllMoonStone = 19,
	World4AllMoonStone = 20,
	World5AllMoonStone = 21,
	World6AllMoonStone = 22,
	World7AllMoonStone = 23,
	World8AllMoonStone = 24,
	MondayGloryMoonStone = 25,
	TuesdayGloryMoonStone = 26,
	WednesdayGloryMoonStone = 27,
	ThursdayGloryMoonStone = 28,
	SundayGloryMoonStone = 29,
	MondayMysteryMoonStone = 30,
	TuesdayMysteryMoonStone = 31,
	WednesdayMysteryMoonStone = 32,
	ThursdayMysteryMoonStone = 33,
	SundayMysteryMoonStone = 34,
	MondayAllMoonStone = 35,
	TuesdayAllMoonStone = 36,
	WednesdayAllMoonStone = 37,
	ThursdayAllMoonStone = 38,
	SundayAllMoonStone = 39,
	MysteryMoonStone = 40,
	GloryMoonStone = 41,
	AllMoonStone = 42,
}
