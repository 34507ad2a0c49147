/// <summary>
/// Twenty-eight members, Lv1 to Lv28, each equal to its own number; there is no zero member, so the
/// type's default value is unnamed.
/// </summary>
public enum DailyRewardDataType
{
    Lv1 = 1,
    Lv2 = 2,
    Lv3 = 3,
    Lv4 = 4,
    Lv5 = 5,
    Lv6 = 6,
    Lv7 = 7,
    Lv8 = 8,
    Lv9 = 9,
    Lv10 = 10,
    Lv11 = 11,
    Lv12 = 12,
    Lv13 = 13,
    Lv14 = 14,
    Lv15 = 15,
    Lv16 = 16,
    Lv17 = 17,
    Lv18 = 18,
    Lv19 = 19,
    Lv20 = 20,
    Lv21 = 21,
    Lv22 = 22,
    Lv23 = 23,
    Lv24 = 24,
    Lv25 = 25,
    Lv26 = 26,
    Lv27 = 27,
    Lv28 = 28,
}
