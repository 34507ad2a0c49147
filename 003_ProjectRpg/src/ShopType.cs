/// <summary>
/// Numbers the kinds of shop from 1 to 9, with None as 0.
/// </summary>
public enum ShopType
{
	None = 0,
	HonorShop = 1,
	ChargeShop = 2,
	CashShop = 3,
	EtcShop = 4,
	MonthlyBonusShop = 5,
	NoPaymentUserEventShop = 6,
	GachaEventShop = 7,
	PopupShop = 8,
	GuildShop = 9,
}
