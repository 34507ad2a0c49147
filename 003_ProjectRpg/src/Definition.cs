using UnityEngine;

public enum EffectType : int
{
    None = 0,

    /// <summary>
    /// The value is (value + value2) * magnitudeScale. With value = 100, value2 = 20 and a scale of
    /// 1.5, the result is 180.
    /// </summary>
    NormalDamage = 1, // magnitude (value + value2) * magnitudeScale
    AddBuff = 2,
    Recovery = 3, // magnitude (value + value2) * magnitudeScale
    AttackPointUpPercent = 4, // value based
    AttackPointDownPercent = 5, // value based
    RemoveAllDebuff = 6, // 대상으로부터 DeBuff를 모두 제거한다.
    RemoveAllBuff = 7, // 대상으로부터 Buff를 모두 제거한다.
    FullCoolTime = 8, // 필살기 쿨타임 full
    ResetCoolTime = 9, // 필살기 쿨타임 reset (release)
    Resurrection = 10, // reset
    DamageProportionateAttack = 11, // 공격력에 비례한 절대수치 데미지 : magnitude (value + value2) * magnitudeScale
    DamageProportionateDefense = 12, // 방어력에 비례한 절대수치 데미지 : magnitude (value + value2) * magnitudeScale
    DamageProportionateMaxHp = 13, // 생명력에 비례한 절대수치 데미지 : magnitude (value + value2) * magnitudeScale
    DamageProportionateAttackSpeed = 14, // 공격속도에 비례한 절대수치 데미지 : magnitude (value + value2) * magnitudeScale
    RecoveryProportionateAttack = 15, // 공격력에 비례한 절대수치 회복 : magnitude (value + value2) * magnitudeScale
    RecoveryProportionateDefense = 16, // 방어력에 비례한 절대수치 회복 : magnitude (value + value2) * magnitudeScale
    RecoveryProportionateMaxHp = 17, // 생명력에 비례한 절대수치 회복 : magnitude (value + value2) * magnitudeScale
    RecoveryProportionateAttackSpeed = 18, // 공격속도에 비례한 절대수치 회복 : magnitude (value + value2) * magnitudeScale
    DamageProportionateTargetMaxHp = 19, // 대상의 최대수치에 비례한 절대수치 데미지 : magnitude (value + value2) * magnitudeScale
    /// <summary>
    /// Values run without gaps from 0 to 40. New kinds are appended after 40.
    /// </summary>
    PincerAttack = 20, // 협공
    ReAttack = 21, // 연타
    AddTurn = 22, // 턴경과수 조정, magnitude(비률)
    ReduceHpPercent = 23, // 대상의 HP감소, magnitude(비률)
    RecoveryPercent = 24, // 대상의 HP회복, magnitude(비률)
    /// <summary>
    /// StealBuff skips any buff with a remaining duration of 1 or less.
    /// </summary>
    StealBuff = 25, // 대상의 버프 가져오기, 단 지속시간 1이하는 버프는 가져오지 못함.
    ChangeBuffToContiDmgDebuff = 26, // 버프를 DebuffAtDmgContinue 로 치환, magnitude(ReBirth Turn)
    ForceExecuteContiDmgDebuff = 27, // DebuffAtDmgContinue의 지속효과 강제 실행(파라미터 사용안함)
    AddRandomBuff = 28, // 대상의 RandomBuff중 랜덤한 Buff 추가, value(추가될 BuffID)
    RemoveDebuff = 29, // 일부 DeBuff를 제거한다, value(제거될 BuffID)
    RemoveBuff = 30, // 일부 Buff를 제거한다, value(제거될 BuffID)
    /// <summary>
    /// Position 0 selects the caster and 1 selects the target.
    /// </summary>
    AddBuffNoSkillLevel = 31, // 스킬 레벨을 사용하지 않는 Buff 추가, value(추가될BuffID), Position(시전자:0, 대상자:1)
    AddBuffIfTargetHasBuff = 32, // 대상이 지정되 Buff를 가지고있는 경우 해당 Buff 효과 추가, value(시전자의 Buff), value2(추가될 BuffID), Position(시전자:0, 대상자:1)
    UseSkill = 33, // 다른스킬 사용.
    CreateTargetHpPercentShield = 34, // 타겟의 HP퍼센트 기준으로 보호막 생성
    ReduceRemainHpPercent = 35, // 대상의 남은 HP에서 % 감소
    ResetCoolTimeIfKillEnemy = 36, // 적 캐릭터가 죽었을때 C.T 초기화
    HpSetTo1 = 37, // 체력을 1로 만듬
    MakeCantResurrect = 38, // 부활을 못하게 만듬
    ReduceCoolTime = 39, // 필살기 쿨타임 감소
    ResurrectionBalanceHpRatio = 40, // 부활시 HP 설정
}

/// Skill.xlsm 의 SkillType 과 일치시켜 주어야 함.
public enum EffectTargetType : int
{
    /// <summary>
    /// These numbers must match the spreadsheet columns, so existing values must not be reordered
    /// or reused.
    /// </summary>
    None = 0,
    Single = 1,  // 단일 공격
    Actor = 2,  // 시전자
    Owner = 3,  // 시전자의 파티 전체
    AllyAll = 4,  // 아군 전체
    EnemyAll = 5,  // 적군 전체
    AllyCorpseAll = 6,  // (아군) 사망한 적군 전체
    EnemyCorpseAll = 7,  // (적군/보스) 사망한 적군 전체
    AllyRandom = 8,  // (아군) 대상이 되는 아군(몬스터) 중 무작위로 선정
    EnemyRandom = 9,  // (적군/보스) 대상이 되는 적군(몬스터) 중 무작위로 선정
    BossAll = 10,  // (적군) Boss(몬스터) 전체
    ActorAllyAll = 11,  // (시전자) 자신의 아군 전체 : 소환수 등 시전자(몬스터)의 아군을 대상으로 버프 효과 등 어떠한 스킬효과를 넣어 주고 싶을 때 사용.
    ActorEnemyAll = 12,  // (시전자) 자신의 적군 전체 : 소환수 등 시전자(몬스터)의 적군을 대상으로 버프 효과 등 어떠한 스킬효과를 넣어 주고 싶을 때 사용.
    TargetAllyAll = 13,  // (대상) 대상이 되는 몬스터의 아군 전체 : Type==TargetType인 동료에게 버프 효과 등 어떠한 스킬효과를 넣어 주고 싶을 때 사용.  
    TargetEnemyAll = 14,  // (대상) 대상이 되는 몬스터의 적군 전체 : Type==TargetType인 적에게 버프 효과 등 어떠한 스킬효과를 넣어 주고 싶을 때 사용.
}

public enum EffectReasonType : int
{
    None = 0,
    Skill = 1,
    Buff = 2,
    Duration = 3,
}

/// <summary>
/// Light = 4 and Dark = 5. Tables that list Dark before Light, such as the floor rewards, do not
/// follow this order.
/// </summary>
public enum ElementalType : int
{
    None = 0,
    Fire = 1,
    Water = 2,
    Wind = 3,
    Light = 4,
    Dark = 5
}


public enum EquipType : int
{
    /// <summary>
    /// None = 0 is the default of an unset EquipType field.
    /// </summary>
    None = 0,
    Weapon = 1,
    Armor = 2,
    Helm = 3,
    Ring = 4,
    Shoes = 5,
    Necklace = 6,
}

public enum EnchantType : int
{
    /// <summary>
    /// No member has the value 0, so default(EnchantType) is not a named value. Each value n is the
    /// step from level n-1 to level n. For example, 15 is the step from 14 to 15.
    /// </summary>
    Enchant0to1 = 1,
    Enchant1to2 = 2,
    Enchant2to3 = 3,
    Enchant3to4 = 4,
    Enchant4to5 = 5,
    Enchant5to6 = 6,
    Enchant6to7 = 7,
    Enchant7to8 = 8,
    Enchant8to9 = 9,
    Enchant9to10 = 10,
    Enchant10to11 = 11,
    Enchant11to12 = 12,
    Enchant12to13 = 13,
    Enchant13to14 = 14,
    Enchant14to15 = 15,
}
