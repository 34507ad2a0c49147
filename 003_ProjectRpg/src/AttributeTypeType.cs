/// <summary>
/// This matches AttributeType except that 5 and 6 are named DefenseRating and DefenseRatingPercent;
/// None, 0, is the default.
/// </summary>
public enum AttributeTypeType
{
    None = 0,
    MaxHp = 1,
    MaxHpPercent = 2,
    AttackPower = 3,
    AttackPowerPercent = 4,
    DefenseRating = 5,
    DefenseRatingPercent = 6,
    AttackSpeed = 7,
    CriticalChanceRating = 8,
    CriticalDamagePercent = 9,
    SkillHitRating = 10,
    SkillResistRating = 11,
}
