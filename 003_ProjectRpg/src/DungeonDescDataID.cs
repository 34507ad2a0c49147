/// <summary>
/// Each value spells its name's digits as W times 100 plus L times 10 plus T, so W3L2T1 is 3*100 +
/// 2*10 + 1 = 321. Eight W digits times three L times three T give 72 members, plus None at zero.
/// Members are listed grouped by T, so source order differs from numeric order: W1L1T1 is 111 but
/// the next line, W1L2T1, is 121.
/// </summary>
public enum DungeonDescDataID
{
    None = 0,
    W1L1T1 = 111,
    W1L2T1 = 121,
    W1L3T1 = 131,
    W1L1T2 = 112,
    W1L2T2 = 122,
    W1L3T2 = 132,
    W1L1T3 = 113,
    W1L2T3 = 123,
    W1L3T3 = 133,
    W2L1T1 = 211,
    W2L2T1 = 221,
    W2L3T1 = 231,
    W2L1T2 = 212,
    W2L2T2 = 222,
    W2L3T2 = 232,
    W2L1T3 = 213,
    W2L2T3 = 223,
    W2L3T3 = 233,
    W3L1T1 = 311,
    W3L2T1 = 321,
    W3L3T1 = 331,
    W3L1T2 = 312,
    W3L2T2 = 322,
    W3L3T2 = 332,
    W3L1T3 = 313,
    W3L2T3 = 323,
    W3L3T3 = 333,
    W4L1T1 = 411,
    W4L2T1 = 421,
    W4L3T1 = 431,
    W4L1T2 = 412,
    W4L2T2 = 422,
    W4L3T2 = 432,
    W4L1T3 = 413,
    W4L2T3 = 423,
    W4L3T3 = 433,
    W5L1T1 = 511,
    W5L2T1 = 521,
    W5L3T1 = 531,
    W5L1T2 = 512,
    W5L2T2 = 522,
    W5L3T2 = 532,
    W5L1T3 = 513,
    W5L2T3 = 523,
    W5L3T3 = 533,
    W6L1T1 = 611,
    W6L2T1 = 621,
    W6L3T1 = 631,
    W6L1T2 = 612,
    W6L2T2 = 622,
    W6L3T2 = 632,
    W6L1T3 = 613,
    W6L2T3 = 623,
    W6L3T3 = 633,
    W7L1T1 = 711,
    W7L2T1 = 721,
    W7L3T1 = 731,
    W7L1T2 = 712,
    W7L2T2 = 722,
    W7L3T2 = 732,
    W7L1T3 = 713,
    W7L2T3 = 723,
    W7L3T3 = 733,
    W8L1T1 = 811,
    W8L2T1 = 821,
    W8L3T1 = 831,
    W8L1T2 = 812,
    W8L2T2 = 822,
    W8L3T2 = 832,
    W8L1T3 = 813,
    W8L2T3 = 823,
    W8L3T3 = 833,
}
