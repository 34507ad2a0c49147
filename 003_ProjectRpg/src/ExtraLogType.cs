/// <summary>
/// Which of the error report's two extra log lists a line goes to: the client's screens and
/// managers, or the battle logic.
/// </summary>
public enum ExtraLogType
{
    GameClient,
    GameLogic,
}
