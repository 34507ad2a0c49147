/// <summary>
/// Trial floors. Floor n has value n, from 1 to 7.
/// </summary>
public enum TrialFloorLevelID
{
	None = 0,
	Floor1 = 1,
	Floor2 = 2,
	Floor3 = 3,
	Floor4 = 4,
	Floor5 = 5,
	Floor6 = 6,
	Floor7 = 7,
}
