/// <summary>
/// None, 0, is the default; values 1 to 11 match AttributeTypeType number for number.
/// </summary>
public enum AttributeType
{
    None = 0,
    MaxHp = 1,
    MaxHpPercent = 2,
    AttackPower = 3,
    AttackPowerPercent = 4,
    Defense = 5,
    DefensePercent = 6,
    AttackSpeed = 7,
    CriticalChanceRating = 8,
    CriticalDamagePercent = 9,
    SkillHitRating = 10,
    SkillResistRating = 11,
}
