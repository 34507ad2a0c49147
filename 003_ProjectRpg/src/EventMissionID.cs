/// <summary>
/// Event mission IDs; None is 0 and the two missions are 17 and 18.
/// </summary>
public enum EventMissionID
{
    None = 0,
    PanelEventMission01 = 17,
    PanelEventMission02 = 18,
}
