/// <summary>
/// Strip cost ranks. Rank n cost has value n, from 1 to 6.
/// </summary>
public enum StripCostID
{
	None = 0,
	Rank1StripCost = 1,
	Rank2StripCost = 2,
	Rank3StripCost = 3,
	Rank4StripCost = 4,
	Rank5StripCost = 5,
	Rank6StripCost = 6,
}
