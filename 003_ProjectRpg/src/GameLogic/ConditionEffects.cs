/*
 * Defines the individual checks that a ConditionEffectOperator combines. ConditionEffect offers
 * one hook per battle moment, and each hook returns false by default. Every subclass here
 * overrides a single hook, so it can only be met at that moment. The operator stores each result
 * in the condition's IsHitCondition, and ConditionEffectOperator.CheckApplyCondition calls
 * OnPreAttack and OnPreDefense with the skill bonus data. Parameters come from a
 * ConditionEffectParam set through SetParam, which must be called before any hook that reads
 * m_Param.
 */
using UnityEngine;

namespace GameLogic
{
    [SerializeField]
    abstract public class ConditionEffect
    {
        /// <summary>
        /// Holds the result of the last check as stored by ConditionEffectOperator. It latches
        /// across triggers in that class's OnTriggerEvent, is overwritten by its
        /// CheckApplyCondition and is cleared by ResetCondition.
        /// </summary>
        [SerializeField]
        public bool IsHitCondition { get; set; }
        [SerializeField]
        protected ConditionEffectParam m_Param;

        /// <summary>
        /// FullPhaseTimeLineで取り出す前
        /// </summary>
        public void SetParam(ConditionEffectParam param)
        {
            m_Param = param;
        }


        /// <summary>
        /// ダメージを与える前とまだ追加効果が発生していない
        /// </summary>
        /// <returns>亊前条件を満たしたらＴｒｕｅを返す</returns>
        virtual public bool OnPreAttack(DAGameObject attacker, DAGameObject target, AdditionalSkillEffectData data)
        {
            // The default for every hook is that the condition is not met.
            return false;
        }

        /// <summary>
        /// ダメージを受ける前とまだ追加効果が発生していない
        /// </summary>
        /// <returns>亊前条件を満たしたらＴｒｕｅを返す</returns>
        virtual public bool OnPreDefense(DAGameObject attacker, DAGameObject target, AdditionalSkillEffectData data)
        {
            return false;
        }

        /// <summary>
        /// Attack時に値が渡されてくるので直後に使用して値チェックが必要な場合に使用する
        /// </summary>
        virtual public bool OnPreCalcAttackAttribute(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target , PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {
            return false;
        }

        /// <summary>
        /// Defense時に値が渡されてくるので直後に使用して値チェックが必要な場合に使用する
        /// </summary>
        virtual public bool OnPreCalcDefenseAttribute(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {
            return false;
        }

        /// <summary>
        /// ダメージ計算終了後　Attack側
        /// </summary>
        virtual public bool OnPostCalcAttackAttribute(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {
            return false;
        }

        /// <summary>
        /// ダメージ計算終了後　Defense側
        /// </summary>
        virtual public bool OnPostCalcDefenseAttribute(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {
            return false;
        }

        virtual public bool OnPostCalcAttackBuff(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {
            return false;
        }

        virtual public bool OnPostCalcDefenseBuff(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {
            return false;
        }

        virtual public bool OnPreDamagedAttack(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {
            return false;
        }

        virtual public bool OnPreDamagedDefense(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {
            return false;
        }

        virtual public bool OnPostDamagedAttack(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {
            return false;
        }

        virtual public bool OnPostDamagedDefense(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {
            return false;
        }

        virtual public bool OnDefeat(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target)
        {
            return false;
        }

        virtual public bool OnTurnEnd(DAGameObject ownerGO, DAGameObject target, EffectReason effectReason)
        {
            return false;
        }
    }

    public class ConditionEffectParam
    {
        public SecureEnum<ElementalType> ElementalType;
        public SecureEnum<BuffID> BuffID1;
        public SecureEnum<BuffID> BuffID2;
        public SecureFloat Param1;
        public SecureFloat Param2;
        public SecureFloat Param3;
    }

    public class ConditionEffectCriticalAttack : ConditionEffect
    {
        public override bool OnPostCalcAttackAttribute(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {
            // Met on the attacking side when attr marks the hit as critical.
            return attr.IsCritical;
        }
    }

    public class ConditionEffectCriticalHurt : ConditionEffect
    {
        public override bool OnPostCalcDefenseAttribute(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {
            // Defense-side counterpart, met when the incoming hit recorded in attr is critical.
            return attr.IsCritical;
        }
    }

    public class ConditionEffectAttack : ConditionEffect
    {
        public override bool OnPostCalcAttackAttribute(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {
            // Any attack that did not miss counts, whether critical or not.
            return !attr.IsMiss;
        }
    }

    public class ConditionEffectHurt : ConditionEffect
    {
        public override bool OnPostCalcDefenseAttribute(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {
            // Logs the owner's name and the result on every defense check before returning it.
            UnityEngine.Debug.LogFormat("{0} Hurt Condition = {1}", ownerGO.GetName(), !attr.IsMiss);
            return !attr.IsMiss;
        }
    }

    public class ConditionEffectTargetElemental : ConditionEffect
    {
        public override bool OnPreAttack(DAGameObject attacker, DAGameObject target, AdditionalSkillEffectData data)
        {
            // A param of ElementalType.None matches every target; any other value must equal the
            // element on the target's GocAttribute exactly.
            if (m_Param.ElementalType == ElementalType.None)
            {
                return true;
            }
            return target.GetComponent<GocAttribute>().Elemental == m_Param.ElementalType;
        }
    }

    public class ConditionEffectKillEnemy : ConditionEffect
    {
        public override bool OnPostDamagedAttack(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {
            var targetAttr = target.GetComponent<GocAttribute>();
            var lazyBehaviour = BattleProcessor.GetDungeonAccessor().GetLazyBehaviour();
            // Checked after damage, so Hp at or below zero means this attack finished the target,
            // and the kill is also recorded on the dungeon's lazy behaviour.
            if (targetAttr.Hp <= 0)
            {
                lazyBehaviour.SetKillEnemy();
                return true;
            }
            return false;
        }
    }

    public class ConditionEffectOnceKillEnemy : ConditionEffect
    {
        public override bool OnPostDamagedAttack(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {
            var targetAttr = target.GetComponent<GocAttribute>();
            var lazyBehaviour = BattleProcessor.GetDungeonAccessor().GetLazyBehaviour();
            // Works like ConditionEffectKillEnemy but also requires
            // lazyBehaviour.IsKillEnemyInTurn to be false; both classes call SetKillEnemy when
            // they are met.
            if (targetAttr.Hp <= 0 && !lazyBehaviour.IsKillEnemyInTurn)
            {
                lazyBehaviour.SetKillEnemy();
                return true;
            }
            return false;
        }
    }

    public class ConditionEffectReceiveDamageMoreThanMaxHpPercent : ConditionEffect
    {
        public override bool OnPreDamagedDefense(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {
            var targetAttr = target.GetComponent<GocAttribute>();
            SecureInteger maxHp = targetAttr.MaxHp;
            // The threshold is EffectUtil.CalcPercent of the target's MaxHp, with Param1 as the
            // percentage argument, and is taken before damage is applied.
            int param1 = EffectUtil.CalcPercent(maxHp, (int)m_Param.Param1);
            // Inclusive comparison: damage equal to the threshold counts here, while the Less
            // variant below is strict, so for the same Param1 exactly one of the two holds.
            return attr.damage >= param1;
        }
    }

    public class ConditionEffectReceiveDamageLessThanMaxHpPercent : ConditionEffect
    {
        public override bool OnPreDamagedDefense(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {
            var targetAttr = target.GetComponent<GocAttribute>();
            SecureInteger maxHp = targetAttr.MaxHp;
            int param1 = EffectUtil.CalcPercent(maxHp, (int)m_Param.Param1);
            return attr.damage < param1;
        }
    }

    public class ConditionEffectActorHasBuff : ConditionEffect
    {
        public override bool OnPreAttack(DAGameObject attacker, DAGameObject target, AdditionalSkillEffectData data)
        {
            // Tests the attacker for the buffs named by BuffID1 and BuffID2, and
            // ConditionEffectUtil.IsHasBuff decides how the two ids combine.
            return ConditionEffectUtil.IsHasBuff(attacker, m_Param.BuffID1, m_Param.BuffID2);
        }
    }

    public class ConditionEffectTargetHasBuff : ConditionEffect
    {
        public override bool OnPreAttack(DAGameObject attacker, DAGameObject target, AdditionalSkillEffectData data)
        {
            // Same test applied to the target instead of the attacker.
            return ConditionEffectUtil.IsHasBuff(target, m_Param.BuffID1, m_Param.BuffID2);
        }
    }

    public class ConditionEffectChance : ConditionEffect
    {
        public override bool OnPreAttack(DAGameObject attacker, DAGameObject target, AdditionalSkillEffectData data)
        {
            // Base chance from Param1 plus the skill's level bonus, so Param1 30 with
            // IncreaseAddDebuffChance 10 passes 40 to EffectUtil.CheckChance. Each call rolls
            // anew, so repeated CheckApplyCondition calls can give different results.
            var chance = (int)m_Param.Param1;

            chance += (int)data.IncreaseAddDebuffChance;

            return EffectUtil.CheckChance(chance);
        }
    }

    public class ConditionEffectDefenseChance : ConditionEffect
    {
        public override bool OnPreDefense(DAGameObject attacker, DAGameObject target, AdditionalSkillEffectData data)
        {
            // Defense-side roll with the same formula, using the bonus data passed in for the
            // incoming attack.
            var chance = (int)m_Param.Param1;

            chance += (int)data.IncreaseAddDebuffChance;

            return EffectUtil.CheckChance(chance);
        }
    }

}
