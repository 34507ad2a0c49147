// Stand-in for the platform store SDK's market item record (MarketItemInfo): one product of the
// store's catalogue as the shop lists it. This is a stand-in, not the real library.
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
