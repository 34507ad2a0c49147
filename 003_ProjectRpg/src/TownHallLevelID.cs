/// <summary>
/// Town hall levels. Level n has value n, from 1 to 10.
/// </summary>
public enum TownHallLevelID
{
	None = 0,
	TownHallLevel01 = 1,
	TownHallLevel02 = 2,
	TownHallLevel03 = 3,
	TownHallLevel04 = 4,
	TownHallLevel05 = 5,
	TownHallLevel06 = 6,
	TownHallLevel07 = 7,
	TownHallLevel08 = 8,
	TownHallLevel09 = 9,
	TownHallLevel10 = 10,
}
