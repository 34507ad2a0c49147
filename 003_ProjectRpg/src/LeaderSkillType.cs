/// <summary>
/// Leader skill scopes where only None is set to 0, so All through GuildDungeon are implicitly 1 to
/// 4 in order.
/// </summary>
public enum LeaderSkillType
{
	None			= 0,

	All				,
	GateOfDimension	,
	Arena			,
	GuildDungeon	,
}
