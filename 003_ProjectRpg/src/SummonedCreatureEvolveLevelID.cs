/// <summary>
/// Evolve levels of a summoned creature. Level n has value n, from 1 to 10, and None (0) is the
/// default value.
/// </summary>
public enum SummonedCreatureEvolveLevelID
{
	None = 0,
	SummonedCreatureEvolveLevel_01 = 1,
	SummonedCreatureEvolveLevel_02 = 2,
	SummonedCreatureEvolveLevel_03 = 3,
	SummonedCreatureEvolveLevel_04 = 4,
	SummonedCreatureEvolveLevel_05 = 5,
	SummonedCreatureEvolveLevel_06 = 6,
	SummonedCreatureEvolveLevel_07 = 7,
	SummonedCreatureEvolveLevel_08 = 8,
	SummonedCreatureEvolveLevel_09 = 9,
	SummonedCreatureEvolveLevel_10 = 10,
}
