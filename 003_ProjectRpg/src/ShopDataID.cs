/// <summary>
/// Names shop entries by fixed integer codes grouped by range: 100s honor and friendship-point
/// entries, 200s in-app cash sets, 300s store items, 399 to 427 packages, 500s guild entries. None
/// is 0, so an unset field reads as None.
/// </summary>
public enum ShopDataID
{
	None = 0,
	StoreHonorActionPoint = 100,
	StoreHonorGloryMoonStone = 101,
	StoreHonorMysteryMoonStone = 102,
	StoreHonorWaterMoonStone = 103,
	StoreHonorFireMoonStone = 104,
	StoreHonorWindMoonStone = 105,
	StoreHonorSkegon = 106,
	StoreFriendshipPointActionPoint = 107,
	/// <summary>
	/// An integer cast to this enum converts even when no member has that value, so Enum.IsDefined
	/// is needed to reject unknown codes.
	/// </summary>
	OHInappCashSet120 = 201,
	OHInappCashSet180 = 202,
	OHInappCashSet350 = 203,
	OHInappCashSet700 = 204,
	OHInappCashSet1900 = 205,
	OHInappCashSet4000 = 206,
	StoreActionPoint = 301,
	StoreArenaTicket = 302,
	StoreExpBoostDay = 303,
	StoreExpBoost3day = 304,
	StoreChangeNickname = 305,
	StoreGoldSet1 = 306,
	StoreGoldSet2 = 307,
	StoreGoldSet3 = 308,
	StoreGoldSet4 = 309,
	StoreGoldSet5 = 310,
	/// <summary>
	/// At 399, this entry sorts directly before StorePkgSummon (400) and after the 301 to 310 store
	/// items.
	/// </summary>
	StorePkgMiniSummon = 399,
	StorePkgSummon = 400,
	OHInappPkgWeekly = 401,
	OHInappPkgStarterWeekly = 402,
	OHInappPkgStarterGrowth = 403,
	OHInappPkgLegend = 404,
	OHInappPkgEquipment = 405,
	OHInappPkgSkillmon = 406,
	OHInappPkgMonthlyCashSet1 = 407,
	OHInappPkgMonthlyCashSet2 = 408,
	OHInappPkgMonthlyCashSet3 = 409,
	OHInappPkgMonthlyCashSet4 = 410,
	OHInappPkgFireMoonstone = 411,
	OHInappPkgWindMoonstone = 412,
	OHInappPkgWaterMoonstone = 413,
	OHInappPkgLightDarkMoonstone = 414,
	OHInappPkgGoldSet1 = 415,
	OHInappPkgGoldSet2 = 416,
	OHInappPkgGoldSet3 = 417,
	OHInappPkgGoldSet4 = 418,
	OHInappPkgKey = 419,
	OHInappPkgGold = 420,
	OHInappPkgKeyGold = 421,
	OHInappPkgAwaken = 422,
	OHInappPkgSpecial1 = 423,
	OHInappPkgSpecial2 = 424,
	OHInappPkgFiveStarMoonstone = 425,
	OHInappPkgGrowth = 426,
	OHInappPkgRubyGold = 427,
	/// <summary>
	/// Water is 501 and Fire is 502 here, the reverse of their guild codes in ShopProductID.
	/// </summary>
	StoreGuildMysteryMoonstone = 500,
	StoreGuildWaterMoonstone = 501,
	StoreGuildFireMoonstone = 502,
	StoreGuildWindMoonstone = 503,
	StoreGuildLegendMoonstonePiece = 504,
	StoreGuildEvolgon = 505,
	StoreGuildHighelfPiece = 506,
}
