/// <summary>
/// Numbers shop events and packages one by one from 1 to 16, with None as 0, the default for unset
/// fields.
/// </summary>
public enum ShopEventDataID
{
	None = 0,
	MonthlyPackage = 1,
	StarterPackage = 2,
	LightDarkMoonStonePackage = 3,
	ElementSummonPackage = 4,
	EquipmentPackage = 5,
	SkillPackage = 6,
	LegendMoonStonePackage = 7,
	HalloweenEventGoodsShop = 8,
	RouletteEvent = 9,
	SpecialPackage1 = 10,
	SpecialPackage2 = 11,
	PanelEvent = 12,
	WinterEvent = 13,
	FiveStarPackage = 14,
	GrowthPackage = 15,
	RubyGoldPackage = 16,
}
