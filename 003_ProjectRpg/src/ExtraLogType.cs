/// <summary>
/// Log categories: GameClient is 0, GameLogic is 1; there is no None.
/// </summary>
public enum ExtraLogType
{
	GameClient = 0,
	GameLogic = 1,
}
