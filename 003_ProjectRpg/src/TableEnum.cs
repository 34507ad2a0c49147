/// <summary>
/// Declares fixed integer identifiers as C# enums; every enum has a None member at 0, and every
/// other member has an explicit value, so the numbers stay the same if members are reordered or
/// inserted. The types hold no state or behavior, and none of them refers to another; they share
/// only their numbering conventions. Because None is 0, it is also default(T), so an unset field of
/// any of these types reads as None rather than as a real entry. Casting an int to one of these
/// types never throws, even when no member has that value, so numbers read from data should be
/// checked with Enum.IsDefined before use. In the first enum, the value of each SlotNOpen member
/// equals the N in its name, from 1 to 9.
/// </summary>
public enum GoldenAddSlotID
{
        None =  0,
        Slot1Open =  1,
        Slot2Open =  2,
        Slot3Open =  3,
        Slot4Open =  4,
        Slot5Open =  5,
        Slot6Open =  6,
        Slot7Open =  7,
        Slot8Open =  8,
        Slot9Open =  9,
}

/// <summary>
/// Each value packs three parts into decimal digits. The thousands place holds the MinLv number
/// divided by 10 with integer division, so Lv1 gives 0. The hundreds place holds the Rank, and the
/// last two digits hold a set code. For example, GoldenCartMinLv20Rank3CrystalSet = 2304 splits
/// into 2 for Lv20, 3 for Rank3 and 04 for Crystal. value / 1000, (value / 100) % 10 and value %
/// 100 recover those three parts.
/// </summary>
public enum GoldenEquipmentID
{
        None =  0,
        /// <summary>
        /// The set codes are the same at every level and rank: Blessing 01, Ancient 02, Article 03,
        /// Crystal 04, Hell 05, Luxury 07, Revenge 09, Sheen 10, Soul 11 and Wing 13. No member
        /// uses 06, 08 or 12, so the codes are not contiguous and cannot be walked as a simple
        /// range.
        /// </summary>
        GoldenCartMinLv1Rank1BlessingSet =  101,
        GoldenCartMinLv1Rank1AncientSet =  102,
        GoldenCartMinLv1Rank1ArticleSet =  103,
        GoldenCartMinLv1Rank1CrystalSet =  104,
        GoldenCartMinLv1Rank1HellSet =  105,
        GoldenCartMinLv1Rank1LuxurySet =  107,
        GoldenCartMinLv1Rank1SheenSet =  110,
        GoldenCartMinLv1Rank1SoulSet =  111,
        GoldenCartMinLv1Rank1WingSet =  113,
        /// <summary>
        /// Moving up one rank within a level adds 100 to the value while keeping the set code. For
        /// example, Rank1 Blessing 101 becomes Rank2 Blessing 201.
        /// </summary>
        GoldenCartMinLv1Rank2BlessingSet =  201,
        GoldenCartMinLv1Rank2AncientSet =  202,
        GoldenCartMinLv1Rank2ArticleSet =  203,
        GoldenCartMinLv1Rank2CrystalSet =  204,
        GoldenCartMinLv1Rank2HellSet =  205,
        GoldenCartMinLv1Rank2LuxurySet =  207,
        GoldenCartMinLv1Rank2SheenSet =  210,
        GoldenCartMinLv1Rank2SoulSet =  211,
        GoldenCartMinLv1Rank2WingSet =  213,
        GoldenCartMinLv1Rank3BlessingSet =  301,
        GoldenCartMinLv1Rank3AncientSet =  302,
        GoldenCartMinLv1Rank3ArticleSet =  303,
        GoldenCartMinLv1Rank3CrystalSet =  304,
        GoldenCartMinLv1Rank3HellSet =  305,
        GoldenCartMinLv1Rank3LuxurySet =  307,
        GoldenCartMinLv1Rank3SheenSet =  310,
        GoldenCartMinLv1Rank3SoulSet =  311,
        GoldenCartMinLv1Rank3WingSet =  313,
        GoldenCartMinLv1Rank4BlessingSet =  401,
        GoldenCartMinLv1Rank4AncientSet =  402,
        GoldenCartMinLv1Rank4ArticleSet =  403,
        GoldenCartMinLv1Rank4CrystalSet =  404,
        GoldenCartMinLv1Rank4HellSet =  405,
        GoldenCartMinLv1Rank4LuxurySet =  407,
        GoldenCartMinLv1Rank4SheenSet =  410,
        GoldenCartMinLv1Rank4SoulSet =  411,
        GoldenCartMinLv1Rank4WingSet =  413,
        /// <summary>
        /// The Lv10 block repeats the Lv1 layout of ranks 1 to 4 and the same set codes, offset by
        /// exactly 1000. For example, 1101 - 101 = 1000 for the Rank1 Blessing pair.
        /// </summary>
        GoldenCartMinLv10Rank1BlessingSet =  1101,
        GoldenCartMinLv10Rank1AncientSet =  1102,
        GoldenCartMinLv10Rank1ArticleSet =  1103,
        GoldenCartMinLv10Rank1CrystalSet =  1104,
        GoldenCartMinLv10Rank1HellSet =  1105,
        GoldenCartMinLv10Rank1LuxurySet =  1107,
        GoldenCartMinLv10Rank1SheenSet =  1110,
        GoldenCartMinLv10Rank1SoulSet =  1111,
        GoldenCartMinLv10Rank1WingSet =  1113,
        GoldenCartMinLv10Rank2BlessingSet =  1201,
        GoldenCartMinLv10Rank2AncientSet =  1202,
        GoldenCartMinLv10Rank2ArticleSet =  1203,
        GoldenCartMinLv10Rank2CrystalSet =  1204,
        GoldenCartMinLv10Rank2HellSet =  1205,
        GoldenCartMinLv10Rank2LuxurySet =  1207,
        GoldenCartMinLv10Rank2SheenSet =  1210,
        GoldenCartMinLv10Rank2SoulSet =  1211,
        GoldenCartMinLv10Rank2WingSet =  1213,
        GoldenCartMinLv10Rank3BlessingSet =  1301,
        GoldenCartMinLv10Rank3AncientSet =  1302,
        GoldenCartMinLv10Rank3ArticleSet =  1303,
        GoldenCartMinLv10Rank3CrystalSet =  1304,
        GoldenCartMinLv10Rank3HellSet =  1305,
        GoldenCartMinLv10Rank3LuxurySet =  1307,
        GoldenCartMinLv10Rank3SheenSet =  1310,
        GoldenCartMinLv10Rank3SoulSet =  1311,
        GoldenCartMinLv10Rank3WingSet =  1313,
        GoldenCartMinLv10Rank4BlessingSet =  1401,
        GoldenCartMinLv10Rank4AncientSet =  1402,
        GoldenCartMinLv10Rank4ArticleSet =  1403,
        GoldenCartMinLv10Rank4CrystalSet =  1404,
        GoldenCartMinLv10Rank4HellSet =  1405,
        GoldenCartMinLv10Rank4LuxurySet =  1407,
        GoldenCartMinLv10Rank4SheenSet =  1410,
        GoldenCartMinLv10Rank4SoulSet =  1411,
        GoldenCartMinLv10Rank4WingSet =  1413,
        /// <summary>
        /// The Lv20 block is the Lv1 layout plus 2000, again with ranks 1 to 4. Lv20 is the highest
        /// level that still declares Rank1 members.
        /// </summary>
        GoldenCartMinLv20Rank1BlessingSet =  2101,
        GoldenCartMinLv20Rank1AncientSet =  2102,
        GoldenCartMinLv20Rank1ArticleSet =  2103,
        GoldenCartMinLv20Rank1CrystalSet =  2104,
        GoldenCartMinLv20Rank1HellSet =  2105,
        GoldenCartMinLv20Rank1LuxurySet =  2107,
        GoldenCartMinLv20Rank1SheenSet =  2110,
        GoldenCartMinLv20Rank1SoulSet =  2111,
        GoldenCartMinLv20Rank1WingSet =  2113,
        GoldenCartMinLv20Rank2BlessingSet =  2201,
        GoldenCartMinLv20Rank2AncientSet =  2202,
        GoldenCartMinLv20Rank2ArticleSet =  2203,
        GoldenCartMinLv20Rank2CrystalSet =  2204,
        GoldenCartMinLv20Rank2HellSet =  2205,
        GoldenCartMinLv20Rank2LuxurySet =  2207,
        GoldenCartMinLv20Rank2SheenSet =  2210,
        GoldenCartMinLv20Rank2SoulSet =  2211,
        GoldenCartMinLv20Rank2WingSet =  2213,
        GoldenCartMinLv20Rank3BlessingSet =  2301,
        GoldenCartMinLv20Rank3AncientSet =  2302,
        GoldenCartMinLv20Rank3ArticleSet =  2303,
        GoldenCartMinLv20Rank3CrystalSet =  2304,
        GoldenCartMinLv20Rank3HellSet =  2305,
        GoldenCartMinLv20Rank3LuxurySet =  2307,
        GoldenCartMinLv20Rank3SheenSet =  2310,
        GoldenCartMinLv20Rank3SoulSet =  2311,
        GoldenCartMinLv20Rank3WingSet =  2313,
        GoldenCartMinLv20Rank4BlessingSet =  2401,
        GoldenCartMinLv20Rank4AncientSet =  2402,
        GoldenCartMinLv20Rank4ArticleSet =  2403,
        GoldenCartMinLv20Rank4CrystalSet =  2404,
        GoldenCartMinLv20Rank4HellSet =  2405,
        GoldenCartMinLv20Rank4LuxurySet =  2407,
        GoldenCartMinLv20Rank4SheenSet =  2410,
        GoldenCartMinLv20Rank4SoulSet =  2411,
        GoldenCartMinLv20Rank4WingSet =  2413,
        /// <summary>
        /// From Lv30 on, the declared ranks shift upward. Lv30, Lv40 and Lv50 each declare ranks 2
        /// to 5, and none declares Rank1. As a result, a value built arithmetically, such as 3101,
        /// has no member.
        /// </summary>
        GoldenCartMinLv30Rank2BlessingSet =  3201,
        GoldenCartMinLv30Rank2AncientSet =  3202,
        GoldenCartMinLv30Rank2ArticleSet =  3203,
        GoldenCartMinLv30Rank2CrystalSet =  3204,
        GoldenCartMinLv30Rank2HellSet =  3205,
        GoldenCartMinLv30Rank2LuxurySet =  3207,
        GoldenCartMinLv30Rank2SheenSet =  3210,
        GoldenCartMinLv30Rank2SoulSet =  3211,
        GoldenCartMinLv30Rank2WingSet =  3213,
        GoldenCartMinLv30Rank3BlessingSet =  3301,
        GoldenCartMinLv30Rank3AncientSet =  3302,
        GoldenCartMinLv30Rank3ArticleSet =  3303,
        GoldenCartMinLv30Rank3CrystalSet =  3304,
        GoldenCartMinLv30Rank3HellSet =  3305,
        GoldenCartMinLv30Rank3LuxurySet =  3307,
        GoldenCartMinLv30Rank3SheenSet =  3310,
        GoldenCartMinLv30Rank3SoulSet =  3311,
        GoldenCartMinLv30Rank3WingSet =  3313,
        GoldenCartMinLv30Rank4BlessingSet =  3401,
        GoldenCartMinLv30Rank4AncientSet =  3402,
        GoldenCartMinLv30Rank4ArticleSet =  3403,
        GoldenCartMinLv30Rank4CrystalSet =  3404,
        GoldenCartMinLv30Rank4HellSet =  3405,
        GoldenCartMinLv30Rank4LuxurySet =  3407,
        GoldenCartMinLv30Rank4SheenSet =  3410,
        GoldenCartMinLv30Rank4SoulSet =  3411,
        GoldenCartMinLv30Rank4WingSet =  3413,
        /// <summary>
        /// Rank5 first appears here, so 3501 is the lowest value with a rank digit of 5.
        /// </summary>
        GoldenCartMinLv30Rank5BlessingSet =  3501,
        GoldenCartMinLv30Rank5AncientSet =  3502,
        GoldenCartMinLv30Rank5ArticleSet =  3503,
        GoldenCartMinLv30Rank5CrystalSet =  3504,
        GoldenCartMinLv30Rank5HellSet =  3505,
        GoldenCartMinLv30Rank5LuxurySet =  3507,
        GoldenCartMinLv30Rank5SheenSet =  3510,
        GoldenCartMinLv30Rank5SoulSet =  3511,
        GoldenCartMinLv30Rank5WingSet =  3513,
        GoldenCartMinLv40Rank2BlessingSet =  4201,
        GoldenCartMinLv40Rank2AncientSet =  4202,
        GoldenCartMinLv40Rank2ArticleSet =  4203,
        GoldenCartMinLv40Rank2CrystalSet =  4204,
        GoldenCartMinLv40Rank2HellSet =  4205,
        GoldenCartMinLv40Rank2LuxurySet =  4207,
        GoldenCartMinLv40Rank2SheenSet =  4210,
        GoldenCartMinLv40Rank2SoulSet =  4211,
        GoldenCartMinLv40Rank2WingSet =  4213,
        GoldenCartMinLv40Rank3BlessingSet =  4301,
        GoldenCartMinLv40Rank3AncientSet =  4302,
        GoldenCartMinLv40Rank3ArticleSet =  4303,
        GoldenCartMinLv40Rank3CrystalSet =  4304,
        GoldenCartMinLv40Rank3HellSet =  4305,
        GoldenCartMinLv40Rank3LuxurySet =  4307,
        GoldenCartMinLv40Rank3SheenSet =  4310,
        GoldenCartMinLv40Rank3SoulSet =  4311,
        GoldenCartMinLv40Rank3WingSet =  4313,
        GoldenCartMinLv40Rank4BlessingSet =  4401,
        GoldenCartMinLv40Rank4AncientSet =  4402,
        GoldenCartMinLv40Rank4ArticleSet =  4403,
        GoldenCartMinLv40Rank4CrystalSet =  4404,
        GoldenCartMinLv40Rank4HellSet =  4405,
        GoldenCartMinLv40Rank4LuxurySet =  4407,
        GoldenCartMinLv40Rank4SheenSet =  4410,
        GoldenCartMinLv40Rank4SoulSet =  4411,
        GoldenCartMinLv40Rank4WingSet =  4413,
        GoldenCartMinLv40Rank5BlessingSet =  4501,
        GoldenCartMinLv40Rank5AncientSet =  4502,
        GoldenCartMinLv40Rank5ArticleSet =  4503,
        GoldenCartMinLv40Rank5CrystalSet =  4504,
        GoldenCartMinLv40Rank5HellSet =  4505,
        GoldenCartMinLv40Rank5LuxurySet =  4507,
        GoldenCartMinLv40Rank5SheenSet =  4510,
        GoldenCartMinLv40Rank5SoulSet =  4511,
        GoldenCartMinLv40Rank5WingSet =  4513,
        /// <summary>
        /// Like Lv30 and Lv40, the Lv50 block spans ranks 2 to 5, with values from 5201 upward.
        /// </summary>
        GoldenCartMinLv50Rank2BlessingSet =  5201,
        GoldenCartMinLv50Rank2AncientSet =  5202,
        GoldenCartMinLv50Rank2ArticleSet =  5203,
        GoldenCartMinLv50Rank2CrystalSet =  5204,
        GoldenCartMinLv50Rank2HellSet =  5205,
        GoldenCartMinLv50Rank2LuxurySet =  5207,
        GoldenCartMinLv50Rank2SheenSet =  5210,
        GoldenCartMinLv50Rank2SoulSet =  5211,
        GoldenCartMinLv50Rank2WingSet =  5213,
        GoldenCartMinLv50Rank3BlessingSet =  5301,
        GoldenCartMinLv50Rank3AncientSet =  5302,
        GoldenCartMinLv50Rank3ArticleSet =  5303,
        GoldenCartMinLv50Rank3CrystalSet =  5304,
        GoldenCartMinLv50Rank3HellSet =  5305,
        GoldenCartMinLv50Rank3LuxurySet =  5307,
        GoldenCartMinLv50Rank3SheenSet =  5310,
        GoldenCartMinLv50Rank3SoulSet =  5311,
        GoldenCartMinLv50Rank3WingSet =  5313,
        GoldenCartMinLv50Rank4BlessingSet =  5401,
        GoldenCartMinLv50Rank4AncientSet =  5402,
        GoldenCartMinLv50Rank4ArticleSet =  5403,
        GoldenCartMinLv50Rank4CrystalSet =  5404,
        GoldenCartMinLv50Rank4HellSet =  5405,
        GoldenCartMinLv50Rank4LuxurySet =  5407,
        GoldenCartMinLv50Rank4SheenSet =  5410,
        GoldenCartMinLv50Rank4SoulSet =  5411,
        GoldenCartMinLv50Rank4WingSet =  5413,
        GoldenCartMinLv50Rank5BlessingSet =  5501,
        GoldenCartMinLv50Rank5AncientSet =  5502,
        GoldenCartMinLv50Rank5ArticleSet =  5503,
        GoldenCartMinLv50Rank5CrystalSet =  5504,
        GoldenCartMinLv50Rank5HellSet =  5505,
        GoldenCartMinLv50Rank5LuxurySet =  5507,
        /// <summary>
        /// In the Lv50 Rank5 row, set code 09 (Revenge) takes this position, and no member has the
        /// value 5510. This row is the only place code 09 appears, so its set list differs from
        /// every other row.
        /// </summary>
        GoldenCartMinLv50Rank5RevengeSet =  5509,
        GoldenCartMinLv50Rank5SoulSet =  5511,
        GoldenCartMinLv50Rank5WingSet =  5513,
        /// <summary>
        /// Lv60 declares ranks 3 to 6, making it the only level with Rank6 members. Its values run
        /// from 6301 to 6613.
        /// </summary>
        GoldenCartMinLv60Rank3BlessingSet =  6301,
        GoldenCartMinLv60Rank3AncientSet =  6302,
        GoldenCartMinLv60Rank3ArticleSet =  6303,
        GoldenCartMinLv60Rank3CrystalSet =  6304,
        GoldenCartMinLv60Rank3HellSet =  6305,
        GoldenCartMinLv60Rank3LuxurySet =  6307,
        GoldenCartMinLv60Rank3SheenSet =  6310,
        GoldenCartMinLv60Rank3SoulSet =  6311,
        GoldenCartMinLv60Rank3WingSet =  6313,
        /// <summary>
        /// The Lv60 Rank4 row stops at Soul 6411 and declares no Wing value. Code that derives 6413
        /// arithmetically therefore gets an undefined enum value rather than an exception.
        /// </summary>
        GoldenCartMinLv60Rank4BlessingSet =  6401,
        GoldenCartMinLv60Rank4AncientSet =  6402,
        GoldenCartMinLv60Rank4ArticleSet =  6403,
        GoldenCartMinLv60Rank4CrystalSet =  6404,
        GoldenCartMinLv60Rank4HellSet =  6405,
        GoldenCartMinLv60Rank4LuxurySet =  6407,
        GoldenCartMinLv60Rank4SheenSet =  6410,
        GoldenCartMinLv60Rank4SoulSet =  6411,
        GoldenCartMinLv60Rank5BlessingSet =  6501,
        GoldenCartMinLv60Rank5AncientSet =  6502,
        GoldenCartMinLv60Rank5ArticleSet =  6503,
        GoldenCartMinLv60Rank5CrystalSet =  6504,
        GoldenCartMinLv60Rank5HellSet =  6505,
        GoldenCartMinLv60Rank5LuxurySet =  6507,
        GoldenCartMinLv60Rank5SheenSet =  6510,
        GoldenCartMinLv60Rank5SoulSet =  6511,
        GoldenCartMinLv60Rank5WingSet =  6513,
        GoldenCartMinLv60Rank6BlessingSet =  6601,
        GoldenCartMinLv60Rank6AncientSet =  6602,
        GoldenCartMinLv60Rank6ArticleSet =  6603,
        GoldenCartMinLv60Rank6CrystalSet =  6604,
        GoldenCartMinLv60Rank6HellSet =  6605,
        GoldenCartMinLv60Rank6LuxurySet =  6607,
        GoldenCartMinLv60Rank6SheenSet =  6610,
        GoldenCartMinLv60Rank6SoulSet =  6611,
        GoldenCartMinLv60Rank6WingSet =  6613,
}

/// <summary>
/// The five members take the values 1 to 5, and the two-digit suffix in each name equals its value.
/// </summary>
public enum GuildAttendanceID
{
        None =  0,
        GuildAttendance_01 =  1,
        GuildAttendance_02 =  2,
        GuildAttendance_03 =  3,
        GuildAttendance_04 =  4,
        GuildAttendance_05 =  5,
}

/// <summary>
/// The DamageScore members run from 1 to 8 with no gaps, and the digit in each name equals the
/// value. A loop from 1 through 8 therefore visits every member except None.
/// </summary>
public enum GuildDungeonDailyRewardID
{
        None =  0,
        DamageScore1 =  1,
        DamageScore2 =  2,
        DamageScore3 =  3,
        DamageScore4 =  4,
        DamageScore5 =  5,
        DamageScore6 =  6,
        DamageScore7 =  7,
        DamageScore8 =  8,
}

/// <summary>
/// The grades are declared in the order S, A, B, C, D, F with values 1 to 6, so comparing values
/// numerically follows that letter order, and a smaller value means a grade earlier in the list.
/// There is no E member, so F is 6 rather than 7.
/// </summary>
public enum GuildDungeonGradeID
{
        None =  0,
        GradeS =  1,
        GradeA =  2,
        GradeB =  3,
        GradeC =  4,
        GradeD =  5,
        GradeF =  6,
}

/// <summary>
/// The basic emblem IDs run from 1 to 10, and each two-digit suffix equals its value.
/// </summary>
public enum GuildEmblemBasicID
{
        None =  0,
        GuildEmblemBasic01 =  1,
        GuildEmblemBasic02 =  2,
        GuildEmblemBasic03 =  3,
        GuildEmblemBasic04 =  4,
        GuildEmblemBasic05 =  5,
        GuildEmblemBasic06 =  6,
        GuildEmblemBasic07 =  7,
        GuildEmblemBasic08 =  8,
        GuildEmblemBasic09 =  9,
        GuildEmblemBasic10 =  10,
}

/// <summary>
/// This enum uses the same 1 to 10 range as the basic emblem enum. An int valid for one therefore
/// casts to a member of the other; the compiler keeps the two types apart, but an explicit cast
/// does not.
/// </summary>
public enum GuildEmblemPatternID
{
        None =  0,
        GuildEmblemPattern01 =  1,
        GuildEmblemPattern02 =  2,
        GuildEmblemPattern03 =  3,
        GuildEmblemPattern04 =  4,
        GuildEmblemPattern05 =  5,
        GuildEmblemPattern06 =  6,
        GuildEmblemPattern07 =  7,
        GuildEmblemPattern08 =  8,
        GuildEmblemPattern09 =  9,
        GuildEmblemPattern10 =  10,
}

/// <summary>
/// GuildLevel_NN has the value NN for all 30 members, so (int)id gives the level number directly,
/// and 30 is the largest declared level.
/// </summary>
public enum GuildLevelID
{
        None =  0,
        GuildLevel_01 =  1,
        GuildLevel_02 =  2,
        GuildLevel_03 =  3,
        GuildLevel_04 =  4,
        GuildLevel_05 =  5,
        GuildLevel_06 =  6,
        GuildLevel_07 =  7,
        GuildLevel_08 =  8,
        GuildLevel_09 =  9,
        GuildLevel_10 =  10,
        GuildLevel_11 =  11,
        GuildLevel_12 =  12,
        GuildLevel_13 =  13,
        GuildLevel_14 =  14,
        GuildLevel_15 =  15,
        GuildLevel_16 =  16,
        GuildLevel_17 =  17,
        GuildLevel_18 =  18,
        GuildLevel_19 =  19,
        GuildLevel_20 =  20,
        GuildLevel_21 =  21,
        GuildLevel_22 =  22,
        GuildLevel_23 =  23,
        GuildLevel_24 =  24,
        GuildLevel_25 =  25,
        GuildLevel_26 =  26,
        GuildLevel_27 =  27,
        GuildLevel_28 =  28,
        GuildLevel_29 =  29,
        GuildLevel_30 =  30,
}

/// <summary>
/// The five mission IDs take the values 1 to 5, matching the two-digit suffix of each name.
/// </summary>
public enum GuildMissionID
{
        None =  0,
        GuildMissionID01 =  1,
        GuildMissionID02 =  2,
        GuildMissionID03 =  3,
        GuildMissionID04 =  4,
        GuildMissionID05 =  5,
}

/// <summary>
/// The values 1 to 4 line up with the leading group digit of GuildSkillLevelID, in the same order.
/// Gold levels sit in 10001 to 10010 beside DungeonClearRewardGoldUp = 1, and MemberMaxUp levels
/// sit in 40001 to 40010 beside GuildMemberMaxUp = 4.
/// </summary>
public enum GuildSkillID
{
        None =  0,
        DungeonClearRewardGoldUp =  1,
        DungeonClearRewardHeroExpUp =  2,
        GuildAttedanceRewardUp =  3,
        GuildMemberMaxUp =  4,
}

/// <summary>
/// Each value is the skill group times 10000 plus a level from 1 to 10. For example,
/// GuildSkill_Exp_07 = 20007 gives 20007 / 10000 = 2, matching DungeonClearRewardHeroExpUp = 2, and
/// 20007 % 10000 = 7. Each group declares only ten levels, so large gaps separate the groups, and
/// the values cannot be treated as a contiguous index.
/// </summary>
public enum GuildSkillLevelID
{
        None =  0,
        GuildSkill_Gold_01 =  10001,
        GuildSkill_Gold_02 =  10002,
        GuildSkill_Gold_03 =  10003,
        GuildSkill_Gold_04 =  10004,
        GuildSkill_Gold_05 =  10005,
        GuildSkill_Gold_06 =  10006,
        GuildSkill_Gold_07 =  10007,
        GuildSkill_Gold_08 =  10008,
        GuildSkill_Gold_09 =  10009,
        GuildSkill_Gold_10 =  10010,
        /// <summary>
        /// The Exp group starts at 20001, which is exactly 10000 above the first Gold level. Level
        /// numbers line up across groups: 10005 and 20005 are both level 5.
        /// </summary>
        GuildSkill_Exp_01 =  20001,
        GuildSkill_Exp_02 =  20002,
        GuildSkill_Exp_03 =  20003,
        GuildSkill_Exp_04 =  20004,
        GuildSkill_Exp_05 =  20005,
        GuildSkill_Exp_06 =  20006,
        GuildSkill_Exp_07 =  20007,
        GuildSkill_Exp_08 =  20008,
        GuildSkill_Exp_09 =  20009,
        GuildSkill_Exp_10 =  20010,
        /// <summary>
        /// The AttendanceReward levels use group 3, matching GuildAttedanceRewardUp = 3 in
        /// GuildSkillID.
        /// </summary>
        GuildSkill_AttendanceReward_01 =  30001,
        GuildSkill_AttendanceReward_02 =  30002,
        GuildSkill_AttendanceReward_03 =  30003,
        GuildSkill_AttendanceReward_04 =  30004,
        GuildSkill_AttendanceReward_05 =  30005,
        GuildSkill_AttendanceReward_06 =  30006,
        GuildSkill_AttendanceReward_07 =  30007,
        GuildSkill_AttendanceReward_08 =  30008,
        GuildSkill_AttendanceReward_09 =  30009,
        GuildSkill_AttendanceReward_10 =  30010,
        /// <summary>
        /// The MemberMaxUp levels use group 4. 40010 is the largest value in this enum.
        /// </summary>
        GuildSkill_MemberMaxUp_01 =  40001,
        GuildSkill_MemberMaxUp_02 =  40002,
        GuildSkill_MemberMaxUp_03 =  40003,
        GuildSkill_MemberMaxUp_04 =  40004,
        GuildSkill_MemberMaxUp_05 =  40005,
        GuildSkill_MemberMaxUp_06 =  40006,
        GuildSkill_MemberMaxUp_07 =  40007,
        GuildSkill_MemberMaxUp_08 =  40008,
        GuildSkill_MemberMaxUp_09 =  40009,
        GuildSkill_MemberMaxUp_10 =  40010,
}

/// <summary>
/// The 32 members take the values 1 to 32, and each two-digit suffix equals its value. None is
/// skipped, so the range can be iterated directly.
/// </summary>
public enum HalloweenRandomBoxDataID
{
        None =  0,
        HalloweenEventItem01 =  1,
        HalloweenEventItem02 =  2,
        HalloweenEventItem03 =  3,
        HalloweenEventItem04 =  4,
        HalloweenEventItem05 =  5,
        HalloweenEventItem06 =  6,
        HalloweenEventItem07 =  7,
        HalloweenEventItem08 =  8,
        HalloweenEventItem09 =  9,
        HalloweenEventItem10 =  10,
        HalloweenEventItem11 =  11,
        HalloweenEventItem12 =  12,
        HalloweenEventItem13 =  13,
        HalloweenEventItem14 =  14,
        HalloweenEventItem15 =  15,
        HalloweenEventItem16 =  16,
        HalloweenEventItem17 =  17,
        HalloweenEventItem18 =  18,
        HalloweenEventItem19 =  19,
        HalloweenEventItem20 =  20,
        HalloweenEventItem21 =  21,
        HalloweenEventItem22 =  22,
        HalloweenEventItem23 =  23,
        HalloweenEventItem24 =  24,
        HalloweenEventItem25 =  25,
        HalloweenEventItem26 =  26,
        HalloweenEventItem27 =  27,
        HalloweenEventItem28 =  28,
        HalloweenEventItem29 =  29,
        HalloweenEventItem30 =  30,
        HalloweenEventItem31 =  31,
        HalloweenEventItem32 =  32,
}

/// <summary>
/// HelpData01 to HelpData15 carry the values 1 to 15, matching their suffixes without gaps.
/// </summary>
public enum HelpDataType
{
        None =  0,
        HelpData01 =  1,
        HelpData02 =  2,
        HelpData03 =  3,
        HelpData04 =  4,
        HelpData05 =  5,
        HelpData06 =  6,
        HelpData07 =  7,
        HelpData08 =  8,
        HelpData09 =  9,
        HelpData10 =  10,
        HelpData11 =  11,
        HelpData12 =  12,
        HelpData13 =  13,
        HelpData14 =  14,
        HelpData15 =  15,
}

/// <summary>
/// HeroN has the value N for N from 1 to 25. Unlike the other enums, these names carry no zero
/// padding, so sorting them as text puts Hero10 before Hero2; order by value to keep numeric order.
/// </summary>
public enum HeroPieceDataType
{
        None =  0,
        Hero1 =  1,
        Hero2 =  2,
        Hero3 =  3,
        Hero4 =  4,
        Hero5 =  5,
        Hero6 =  6,
        Hero7 =  7,
        Hero8 =  8,
        Hero9 =  9,
        Hero10 =  10,
        Hero11 =  11,
        Hero12 =  12,
        Hero13 =  13,
        Hero14 =  14,
        Hero15 =  15,
        Hero16 =  16,
        Hero17 =  17,
        Hero18 =  18,
        Hero19 =  19,
        Hero20 =  20,
        Hero21 =  21,
        Hero22 =  22,
        Hero23 =  23,
        Hero24 =  24,
        Hero25 =  25,
}
