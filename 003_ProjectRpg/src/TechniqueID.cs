/// <summary>
/// Technique bonuses in two bands. Values 101 to 107 cover town economy such as gold, AP, costs and
/// training EXP. Values 701 to 712 cover combat stats, with 708 to 712 raising attack power per
/// element.
/// </summary>
public enum TechniqueID
{
	None = 0,
	TownHallGoldAdd = 101,
	ApCreationSpdAdd = 102,
	MaxApAdd = 103,
	RefineryCostSale = 104,
	RubySpringProduceTimeDown = 105,
	EnchantCostSale = 106,
	TrainingEXPAdd = 107,
	AttackPowerRateUp = 701,
	DefencePowerRateUp = 702,
	CriticalDamageUp = 703,
	ResistanceUp = 704,
	AccuracyUp = 705,
	AttackSpeedRateUp = 706,
	MaxHpRateUp = 707,
	FireAttackPowerRateUp = 708,
	WaterAttackPowerRateUp = 709,
	WindAttackPowerRateUp = 710,
	LightAttackPowerRateUp = 711,
	DarkAttackPowerRateUp = 712,
}
