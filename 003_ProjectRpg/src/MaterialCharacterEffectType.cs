/// <summary>
/// Effect kinds a material character can give, with None as 0.
/// </summary>
public enum MaterialCharacterEffectType
{
	None				= 0,

	SkillLevelUp		= 1,
	ExpUp				= 2,
	ElementalExpUp		= 3,
}
