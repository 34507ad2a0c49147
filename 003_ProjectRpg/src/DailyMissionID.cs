/// <summary>
/// Eight identifiers whose values 1 to 8 match their two-digit name suffixes; None is zero.
/// </summary>
public enum DailyMissionID
{
    None = 0,
    DailyMissionID01 = 1,
    DailyMissionID02 = 2,
    DailyMissionID03 = 3,
    DailyMissionID04 = 4,
    DailyMissionID05 = 5,
    DailyMissionID06 = 6,
    DailyMissionID07 = 7,
    DailyMissionID08 = 8,
}
