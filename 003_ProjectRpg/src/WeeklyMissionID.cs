/// <summary>
/// Weekly mission IDs 1 to 6 and 8. No member has value 7.
/// </summary>
public enum WeeklyMissionID
{
	None = 0,
	WeekelyMissionID01 = 1,
	WeekelyMissionID02 = 2,
	WeekelyMissionID03 = 3,
	WeekelyMissionID04 = 4,
	WeekelyMissionID05 = 5,
	WeekelyMissionID06 = 6,
	WeekelyMissionID08 = 8,
}
