/// <summary>
/// Lists passive effect kinds split by value: buffs hold 1–26 and debuffs start at 100, so any
/// value of 100 or more falls in the debuff band.
/// </summary>
public enum PassiveEffectType
{
    None = 0,

	// 버프
    BuffMaxHpUpPercent = 1,
    BuffAttackSpeedUpPercent = 2,
    BuffAttackPowerUpPercent = 3,
    BuffDefenseRatingUpPercent = 4,
    BuffCriticalPercentUp = 5,
    BuffUndamaged = 6,
    BuffImmune = 7,
    BuffShield = 8,
    BuffDamageReflection = 9,
    BuffReduceDamage = 10,
    BuffCounterAttack = 11,
    BuffExtraTurn = 12,
    BuffForceCantResurrection = 13,
    BuffResurrection = 14,
    BuffDontMiss = 15,
    BuffIgnoreDefense = 16,
    BuffDrainHP = 17,
    BuffAccuracyUp = 18,
    BuffResistUp = 19,
    BuffIncreaseDealDamagePerDebuff = 20,
    BuffCriticalPercentDownOfAttacker = 21,
    BuffAttackIfAllyDead = 22,
    BuffDamagePerMaxHpReflection = 23,
    BuffIncreaseAttributePerTurn = 24,
    BuffCriticalDamagePercentUp = 25,
    BuffDrainDamage = 26,
	
	// 디버프
    DebuffAttackSpeedDownPercent = 100,
    DebuffAttackPowerDownPercent = 101,
    DebuffDefenseRatingDownPercent = 102,
    DebuffMissUpPercent = 103,
    DebuffFreeze = 104,
    DebuffStun = 105,
    DebuffCantRecovery = 106,
    DebuffProvoke = 107,
    DebuffImmune = 108,
    DebuffSleep = 109,
    DebuffIncreaseDamage = 110,
    DebuffCriticalPercentDown = 111,
    DebuffSlience = 112,
    DebuffReduceBuffDuration = 113,
    DebuffIgnorePassiveSkill = 114,
    DebuffCantResurrection = 115,
    DebuffReduceRecovery = 116,
}
