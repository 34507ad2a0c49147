/// <summary>
/// Assigns each shop product a fixed integer code, grouped by range: 1 to 5 single items, 100s gold
/// sets, 200s cash sets, 300 to 306 summon, weekly and gold-set packages, 400s starter packages,
/// 500s other packages, 600s monthly cash sets, 700s moonstone and resource packages, 800s honor
/// and friendship-point goods, 900s guild goods, and 10000 upward pre-registration rewards.
/// </summary>
public enum ShopProductID
{
	None = 0,
	ProductActionPoint = 1,
	ProductArenaTicket = 2,
	ProductChrExp200BoostForDay = 3,
	ProductChrExp200BoostFor3Day = 4,
	ProductChangeNickname = 5,
	ProductGoldSet1 = 101,
	ProductGoldSet2 = 102,
	ProductGoldSet3 = 103,
	ProductGoldSet4 = 104,
	ProductGoldSet5 = 105,
	ProductCashSet1 = 201,
	ProductCashSet2 = 202,
	ProductCashSet3 = 203,
	ProductCashSet4 = 204,
	ProductCashSet5 = 205,
	ProductCashSet6 = 206,
	ProductSummonPackage = 300,
	ProductWeeklyPackage = 301,
	ProductMiniSummonPackage = 302,
	ProductGoldSetPackage1 = 303,
	ProductGoldSetPackage2 = 304,
	ProductGoldSetPackage3 = 305,
	ProductGoldSetPackage4 = 306,
	ProductStarterWeeklyPackage = 400,
	ProductStarterGrowthPackage = 401,
	ProductLegendPackage = 501,
	ProductEquipmentPackage = 502,
	ProductSkillPackage = 503,
	ProductSpecialPackage1 = 504,
	ProductSpecialPackage2 = 505,
	ProductFiveStarPackage = 506,
	ProductGrowthPackage = 507,
	ProductRubyGoldPackage = 508,
	ProductMonthlyCashSet1 = 600,
	ProductMonthlyCashSet2 = 601,
	ProductMonthlyCashSet3 = 602,
	ProductMonthlyCashSet4 = 603,
	ProductLightDarkMoonStonePackage = 700,
	ProductFireMoonStonePackage = 701,
	ProductWindMoonStonePackage = 702,
	ProductWaterMoonStonePackage = 703,
	ProductKeyPackage = 704,
	ProductGoldPackage = 705,
	ProductKeyGoldPackage = 706,
	ProductAwakenPackage = 707,
	ProductGloryMoonStone = 801,
	ProductMysteryMoonStone = 802,
	ProductWaterMoonStone = 803,
	ProductFireMoonStone = 804,
	ProductWindMoonStone = 805,
	ProductSkelgon = 806,
	ProductHonorActionPoint = 807,
	/// <summary>
	/// The pre-registration rewards start at 10000, far past the other ranges, and are declared
	/// before 808. Every value is explicit, so declaration order does not change any number.
	/// </summary>
	PreRegistrationsReward = 10000,
	PreRegistrationsReward2 = 10001,
	ProductFriendshipPointActionPoint = 808,
	GuildShopMysteryMoonstone = 900,
	/// <summary>
	/// Water is 902 although it is declared before Fire at 901, so sorting by value lists Fire
	/// first.
	/// </summary>
	GuildShopWaterMoonstone = 902,
	GuildShopFireMoonstone = 901,
	GuildShopWindMoonstone = 903,
	GuildShopLegendMoonstonePiece = 904,
	GuildShopEvolgon = 905,
	GuildShopHighelfPiece = 906,
}
