/// <summary>
/// Each value repeats the digits at the end of its name, in groups of three ending in 1, 2 and 3,
/// from 11 up to 103, so RivalCha102 is 102; None is 0 and is the default.
/// </summary>
public enum ArenaRivalID
{
    None = 0,
    RivalCha11 = 11,
    RivalCha12 = 12,
    RivalCha13 = 13,
    RivalCha21 = 21,
    RivalCha22 = 22,
    RivalCha23 = 23,
    RivalCha31 = 31,
    RivalCha32 = 32,
    RivalCha33 = 33,
    RivalCha41 = 41,
    RivalCha42 = 42,
    RivalCha43 = 43,
    RivalCha51 = 51,
    RivalCha52 = 52,
    RivalCha53 = 53,
    RivalCha61 = 61,
    RivalCha62 = 62,
    RivalCha63 = 63,
    RivalCha71 = 71,
    RivalCha72 = 72,
    RivalCha73 = 73,
    RivalCha81 = 81,
    RivalCha82 = 82,
    RivalCha83 = 83,
    RivalCha91 = 91,
    RivalCha92 = 92,
    RivalCha93 = 93,
    RivalCha101 = 101,
    RivalCha102 = 102,
    RivalCha103 = 103,
}
