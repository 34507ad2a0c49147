/// <summary>
/// The bonus a skill level adds. 0 is None, the value of an effect slot the table leaves empty.
/// </summary>
public enum AdditionalSkillEffectType
{
    None = 0,
    IncreaseDamage,
    ReduceCoolTime,
    IncreaseAddDebuffChance,
    IncreaseRecovery,
}
