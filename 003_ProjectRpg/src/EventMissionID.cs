public enum EventMissionID
{
    None = 0,
}
