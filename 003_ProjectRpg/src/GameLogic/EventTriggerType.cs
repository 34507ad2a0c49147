/*
 * Hero event trigger points, numbered 0 to 12. They cover before and after attribute calculation,
 * after buff calculation, and before and after damage, each split into attack and defense sides,
 * then buff added, defeat and turn end.
 */
namespace GameLogic
{
    /// <summary>
    /// 캐릭터 영웅 이벤트 트리거 타입을 정의함.
    /// </summary>
    public enum EventTriggerType
    {
        OnPreCalcAttackAttribute = 0,
        OnPreCalcDefenseAttribute = 1,
        OnPostCalcAttackAttribute = 2,
        OnPostCalcDefenseAttribute = 3,
        OnPostCalcAttackBuff = 4,
        OnPostCalcDefenseBuff = 5,
        OnPreDamagedAttack = 6,
        OnPreDamagedDefense = 7,
        OnPostDamagedAttack = 8,
        OnPostDamagedDefense = 9,
        OnAddBuffTarget = 10,
        OnDefeat = 11,
        OnTurnEnd = 12,
    }
}
