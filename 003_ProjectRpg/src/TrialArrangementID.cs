/// <summary>
/// Trial arrangements. Hard n is Normal n plus 100, so Hard2 is 102.
/// </summary>
public enum TrialArrangementID
{
	None = 0,
	Normal1 = 1,
	Normal2 = 2,
	Normal3 = 3,
	Normal4 = 4,
	Hard1 = 101,
	Hard2 = 102,
	Hard3 = 103,
	Hard4 = 104,
}
