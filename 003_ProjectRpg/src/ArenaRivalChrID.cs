/// <summary>
/// Arena rival character IDs: None is 0 and RivalCha1 is 1.
/// </summary>
public enum ArenaRivalChrID
{
    None = 0,
    RivalCha1 = 1,
}
