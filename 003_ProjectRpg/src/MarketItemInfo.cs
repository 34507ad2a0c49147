/// <summary>
/// One product of the store catalogue as the platform lists it: ids, currency, price and the
/// name shown to the player.
/// </summary>
public class MarketItemInfo
{
    public string MarketId;
    public string MarketItemId;
    public string GameId;
    public string ItemId;
    public string Name;
    public string Currency;
    public float Price;
    public int PriceCash;
    public int PriceTier;
    public int Amount;
}
