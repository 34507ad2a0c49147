/// <summary>
/// Lists sixteen named condition kinds plus None at zero; the named values run 1 to 16 with no
/// gaps, so stored integers map one-to-one.
/// </summary>
public enum ConditionEffectType
{
    None = 0,
    CriticalAttack = 1,
    CriticalHurt = 2,
    Attack = 3,
    Hurt = 4,
    TargetElemental = 5,
    KillEnemy = 6,
    OnceKillEnemy = 7,
    ReceiveDamageMoreThanMaxHpPercent = 8,
    ReceiveDamageLessThanMaxHpPercent = 9,
    ActorHasBuff = 10,
    TargetHasBuff = 11,
    Chance = 12,
    ChanceNoSkillLevel = 13,
    Defeat = 14,
    PincerOnceKillEnemy = 15,
    DefenseChance = 16,
}
