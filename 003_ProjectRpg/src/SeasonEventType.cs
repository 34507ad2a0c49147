/// <summary>
/// The season event a mission belongs to, as the SeasonEventType column of the event mission
/// table holds it; 0 is an ordinary event mission. Type 2 is the Halloween event, whose reward
/// asks for a confirmation.
/// </summary>
public enum SeasonEventType
{
    None = 0,
    HalloweenEvent = 2,
    WinterEvent,
}
