namespace GameLogic
{
    /// <summary>
    /// 배틀 프로세서에서 발생하는 이벤트의 종류를 정의함.
    /// </summary>
    public enum BattleProcessorEvent
    {
        /// <summary>
        /// 회복할 수 없음.
        /// </summary>
        CantRecovery = 0,
        /// <summary>
        /// 피해를 받지 않음.
        /// </summary>
        Undamaged = 1,
        /// <summary>
        /// 디버프류를 무시함.
        /// </summary>
        Immun = 2,
        /// <summary>
        /// 디버프 류를 추가할 수 없음.
        /// </summary>
        CantAddBuff = 3,
        /// <summary>
        /// 보호막에 의해 데미지를 받지 않음.
        /// </summary>
        Shield = 4,
        /// <summary>
        /// 회피 | 빗나감.
        /// </summary>
        Miss = 5,
        /// <summary>
        /// 치명타 발동.
        /// </summary>
        FatalBlow = 6,
        /// <summary>
        /// 치명타 1.5배 발동.
        /// </summary>
        Critical = 7,
        /// <summary>
        /// n회 모으기
        /// </summary>
        GatheringTurn = 8,
        /// <summary>
        /// 도발
        /// </summary>
        Provoke = 9,
        /// <summary>
        /// 피해 감소율 적용
        /// </summary>
        ReduceDamage = 10,
        /// <summary>
        /// 저항력 적용
        /// </summary>
        Resistence = 11,
        /// <summary>
        /// 공격력 상승
        /// </summary>
        AttackPointUp = 12,
        /// <summary>
        /// 공격력 하락
        /// </summary>
        AttackPointDown = 13,
        /// <summary>
        /// 버프류 쿨타임 즉시 완료
        /// </summary>
        FullCoolTime = 14,
        /// <summary>
        /// 버프류 쿨타임 초기화
        /// </summary>
        ResetCoolTime = 15,
        /// <summary>
        /// 협공공격
        /// </summary>
        PincerAttack = 16,
        /// <summary>
        /// 디버프 해제
        /// </summary>
        RemoveDebuff = 17,
        /// <summary>
        /// 버프 해제
        /// </summary>
        RemoveBuff = 18,
        /// <summary>
        /// 지속 피해
        /// </summary>
        ContiDamage = 19,
        /// <summary>
        /// 방어력 무시
        /// </summary>
        IgnoreDefense = 20,
        /// <summary>
        /// 반격
        /// </summary>
        CounterAttack = 21,
        /// <summary>
        /// 턴당 속성 보정 증가
        /// </summary>
        IncreaseAttributePerTurn = 22,
        /// <summary>
        /// 부활 불가
        /// </summary>
        CantResurrection = 23,
        /// <summary>
        /// 쿨타임 감소
        /// </summary>
        ReduceCooltime = 24,
        /// <summary>
        /// 치료량 감소
        /// </summary>
        ReduceRecovery = 25,
    }

}
