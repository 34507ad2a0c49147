/// <summary>
/// World clear reward sets 1 to 4. None is 0.
/// </summary>
public enum WorldClearRewardID
{
	None = 0,
	WorldClearRewardSet1 = 1,
	WorldClearRewardSet2 = 2,
	WorldClearRewardSet3 = 3,
	WorldClearRewardSet4 = 4,
}
