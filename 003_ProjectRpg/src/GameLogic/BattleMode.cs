/*
 * Battle modes. Normal is 0, so default(BattleMode) is Normal.
 */
namespace GameLogic
{
    public enum BattleMode
    {
        Normal = 0,
        GuildDungeon,
        Arena,
    }
}
