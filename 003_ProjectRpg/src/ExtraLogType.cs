/// <summary>
/// Which of ErrorReportManager's two sets of extra log lines a call writes to: the client's
/// screens and tables, or the battle engine.
/// </summary>
public enum ExtraLogType
{
	GameClient,
	GameLogic,
}
