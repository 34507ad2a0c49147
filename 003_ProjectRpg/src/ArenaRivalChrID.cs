public enum ArenaRivalChrID
{
    None = 0,
}
