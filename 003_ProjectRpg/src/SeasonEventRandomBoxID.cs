/// <summary>
/// Numbers seasonal random boxes 1–2 in the same season order as SeasonEventGoodsID.
/// </summary>
public enum SeasonEventRandomBoxID
{
    None = 0,
    HalloweenRandombox = 1,
    WinteEventRandombox = 2,
}
