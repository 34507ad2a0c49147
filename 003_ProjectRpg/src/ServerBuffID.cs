/// <summary>
/// Identifies server buffs from 10000 upward, with None as zero.
/// </summary>
public enum ServerBuffID
{
	None = 0,
	GoldEarningUpEvent	= 10000,
	FreeUnequipEvent	= 10002,
	ExpBoostEvent		= 10003,
	
	// 던전 입장 AP 면제
	ScenarioApFreeEvent	= 10010,
	DayOfWeekApFreeEvent	= 10011,
	TrialApFreeEvent	= 10012,
	DevilApFreeEvent	= 10013,
	EventApFreeEvent	= 10014,
	SecretApFreeEvent	= 10015,
	
	// 던전 입장 AP 할인
	ScenarioApDiscount1Event	= 10020,
	DayOfWeekApDiscount1Event	= 10021,
	TrialApDiscount1Event	= 10022,
	DevilApDiscount1Event	= 10023,
	EventApDiscount1Event	= 10024,
	SecretApDiscount1Event	= 10025,
	
	AwakenMaterialUpEvent	= 10100,
	HalloweenEvent	= 10200,
	RouletteEvent = 10201,
	PanelEvent = 10202,
	WinterEvent = 10203,
}
