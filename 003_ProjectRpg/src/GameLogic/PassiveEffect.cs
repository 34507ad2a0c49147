/*
 * Defines the data that passive effects receive and the base class they extend.
 * PassiveEffectAttribute gathers stat bonuses and status flags written by OnPassiveEffect
 * overrides. PassiveEffectAttributeOnAttack is the record of one hit that the combat helpers hand
 * from hook to hook, and PassiveEffectAttributeOnAddBuff lets hooks refuse or shorten an incoming
 * buff. Every PassiveEffect hook is empty by default, so a subclass reacts only to the events it
 * overrides, and GetParamWithLevel picks a parameter by Level.
 */
using System;
using UnityEngine;

namespace GameLogic
{
    [Serializable]
    public class PassiveEffectAttribute
    {
        /// <summary>
        /// One instance can pass through several effects' OnPassiveEffect; the debuffs shown add to
        /// ReduceRecoveryRatio and only ever set flags to true.
        /// </summary>
        public int MaxHp;
        public int MaxHpPercent;
        public int AttackSpeed;
        public int AttackSpeedPercent;
        public int AttackPower;
        public int AttackPowerPercent;
        public int DefenseRating;
        public int DefenseRatingPercent;
        public int CriticalPercent;
        public int CriticalDamage;
        public int Accuracy;
        public int Resistence;
        public int MissPercent;
        public int SkillHitRating;
        public int SkillResistRating;
        public bool IsStun = false;
        public bool IsSleep = false;
        public bool IsFreeze = false;
        public bool IsSlience = false;
        public DAGameObject AggroOwner = null;
        public bool IsCantRecovery = false;
        public bool IsImmune = false;

        public bool IsIgnorePassiveSkill = false;
        public int ReduceRecoveryRatio;
    }

    [Serializable]
    public class PassiveEffectAttributeOnAttack
    {
        /// <summary>
        /// Set by the miss, critical and fatal-blow steps or by trigger hooks; EffectUtil reads
        /// IsUndamaged, IsReduceDamageByShield, IsDontMiss and IsIgnoreDefense to steer its damage
        /// steps.
        /// </summary>
        public bool IsCritical;
        public bool IsMiss;
        public bool IsFatalBlow;
        public bool IsReduceDamageByShield;
        public bool IsUndamaged;
        public bool IsDontMiss;
        public bool IsIgnoreDefense;
        /// <summary>
        /// Running damage for one hit, rewritten by each step; damagePercent and the two drain
        /// percents are shares of it applied near the end.
        /// </summary>
        public int damage = 0;
        public int damagePercent; 
        public int DrainHpPercent = 0;
        public int DrainDamagePercent = 0;
        /// <summary>
        /// Added to the attacker's critical rate before the critical roll.
        /// </summary>
        public int CriticialPercent = 0;
        /// <summary>
        /// Remains Equivalent until the character attack sets it, which happens after the pre-calc
        /// triggers.
        /// </summary>
        public CorrelationType Correlation = CorrelationType.Equivalent;
    }

    [Serializable]
    public class PassiveEffectAttributeOnAddBuff
    {
        /// <summary>
        /// Fixed at construction; EffectUtil checks both flags after the OnAddBuffTarget trigger,
        /// refusing the buff or cutting one turn from it.
        /// </summary>
        public readonly BuffData BuffData;
        public bool IsCantAddBuff;
        public bool IsReduceDuration;

        public PassiveEffectAttributeOnAddBuff(BuffData buffdata)
        {
            this.BuffData = buffdata;
            this.IsCantAddBuff = false;
            this.IsReduceDuration = false;
        }
    }



    /// <summary>
    /// Five values, but GetParamWithLevel only returns Param1 to Param3.
    /// </summary>
    public class PassiveEffectParam
    {
        public SecureFloat Param1;
        public SecureFloat Param2;
        public SecureFloat Param3;
        public SecureFloat Param4;
        public SecureFloat Param5;
    }

    [Serializable]
    public abstract class PassiveEffect
    {
        [SerializeField]
        protected PassiveEffectParam m_Param;

        public bool IsDestory;

        /// <summary>
        /// Buffにより付与されていた場合のPE.Paramの参照Index
        /// 1~3 1なら PE.Param1.
        /// </summary>
        public SecureInteger Level = 0;

        /// <summary>
        /// Every hook here is empty, so a subclass reacts only to the events it overrides.
        /// </summary>
        public virtual void OnEnterPassiveEffect(DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO)
        {

        }

        public virtual void OnPassiveEffect(DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO, PassiveEffectAttribute attr)
        {

        }

        public virtual void OnLeavePassiveEffect(DAGameObject ownerGO, DAGameObject targetGO)
        {

        }

        public virtual void OnPreUpdate(DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO, EffectReason effectReason)
        {

        }

        public virtual void OnUpdate(DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO, EffectReason effectReason)
        {

        }

        public virtual void OnPreCalcAttackAttribute(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {

        }

        public virtual void OnPreCalcDefenseAttribute(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {

        }

        public virtual void OnPostCalcAttackAttribute(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {

        }

        public virtual void OnPostCalcDefenseAttribute(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {

        }

        public virtual void OnPostCalcAttackBuff(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {

        }

        public virtual void OnPostCalcDefenseBuff(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {

        }

        public virtual void OnPreDamagedAttack(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {

        }

        public virtual void OnPreDamagedDefense(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {

        }

        public virtual void OnPostDamagedAttack(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {

        }

        public virtual void OnPostDamagedDefense(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {

        }

        public virtual void OnAddBuffTarget(DAGameObject ownerGO, DAGameObject creator, DAGameObject target, PassiveEffectAttributeOnAddBuff attr)
        {

        }

        public virtual void OnDefeat(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target)
        {

        }

        public virtual void OnTurnEnd(DAGameObject ownerGO, DAGameObject target, EffectReason effectReason)
        {
        }

        public void SetParam(PassiveEffectParam param)
        {
            this.m_Param = param;
        }

        protected float GetParamWithLevel()
        {
            // Level 0, the default, and any value above 3 fall back to Param1, so Level 7 reads
            // Param1.
            switch (Level)
            {
                case 1:
                    return m_Param.Param1;
                case 2:
                    return m_Param.Param2;
                case 3:
                    return m_Param.Param3;
            }

            return m_Param.Param1;
        }
    }
}
