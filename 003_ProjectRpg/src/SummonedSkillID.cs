/// <summary>
/// Summoned skill IDs. None (0) is the only member and also the default.
/// </summary>
public enum SummonedSkillID
{
	None = 0,
}
