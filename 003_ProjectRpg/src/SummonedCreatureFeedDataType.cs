/// <summary>
/// Feed sizes for summoned creatures: small is 1, big is 2.
/// </summary>
public enum SummonedCreatureFeedDataType
{
	None = 0,
	SummonedCreatureFeed_Small = 1,
	SummonedCreatureFeed_Big = 2,
}
