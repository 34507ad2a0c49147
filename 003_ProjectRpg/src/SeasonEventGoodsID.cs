/// <summary>
/// Numbers seasonal goods 1–2 in the same season order as SeasonEventRandomBoxID.
/// </summary>
public enum SeasonEventGoodsID
{
    None = 0,
    HalloweenGoods = 1,
    WinterEventGoods = 2,
}
