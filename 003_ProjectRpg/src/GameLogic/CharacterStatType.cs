/*
 * Kinds of integer character stats, numbered 0 to 10. The battle receiver's OnModifiedIntStat
 * takes one of these to say which stat changed.
 */
namespace GameLogic
{
    /// <summary>
    /// 캐릭터 스탯의 타입을 정의함.
    /// </summary>
    public enum CharacterStatType
    {
        AttackPoint = 0,
        Hp = 1,
        MaxHp = 2,
        AttackSpeed = 3,
        AttackPower = 4,
        DefenseRating = 5,
        CriticalPercent = 6,
        CriticalDamagePercent = 7,
        Accuracy = 8,
        Resistence = 9,
        MissPercent = 10,
    }

}
