/// <summary>
/// Maps each reward level N to the value N, so casting the integer 5 yields NewLv5.
/// </summary>
public enum NewUserDailyRewardDataType
{
	None = 0,
    NewLv1 = 1,
    NewLv2 = 2,
    NewLv3 = 3,
    NewLv4 = 4,
    NewLv5 = 5,
    NewLv6 = 6,
    NewLv7 = 7,
    NewLv8 = 8,
    NewLv9 = 9,
    NewLv10 = 10,
    NewLv11 = 11,
    NewLv12 = 12,
    NewLv13 = 13,
    NewLv14 = 14,
}
