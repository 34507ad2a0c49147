/// <summary>
/// LevelUp_Ticket has no value given, so it takes 103; no member equals 0, the default.
/// </summary>
public enum BuffItemID
{
    ChrExp200BoostFor6Hours = 1,
    ChrExp200BoostFor12Hours = 2,
    ChrExp200BoostForDay = 3,
    ChrExp200BoostFor3Day = 4,
    WeeklyPackage30 = 100,
    StarterWeeklyPackage35 = 101,
    StarterGrowthPackage = 102,
    LevelUp_Ticket,
}
