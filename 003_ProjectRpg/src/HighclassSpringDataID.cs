/// <summary>
/// Numbers spring tiers Highclass1 to Highclass10 as 1 to 10, with None as 0.
/// </summary>
public enum HighclassSpringDataID
{
	None				= 0,

	Highclass1		= 1,
	Highclass2		= 2,
	Highclass3		= 3,
	Highclass4		= 4,
	Highclass5		= 5,
	Highclass6		= 6,
	Highclass7		= 7,
	Highclass8		= 8,
	Highclass9		= 9,
	Highclass10		= 10,
}
