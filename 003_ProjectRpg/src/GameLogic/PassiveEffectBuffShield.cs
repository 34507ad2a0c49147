/*
 * Absorbs incoming damage from a pool fixed when the effect starts, and marks itself for removal
 * once the pool is empty.
 */
using UnityEngine;

namespace GameLogic
{
    public class PassiveEffectBuffShield : PassiveEffect
    {
        private int m_shieldAmount;

        public PassiveEffectBuffShield()
        {
        }

        public override void OnEnterPassiveEffect(DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO)
        {
            int shieldAmount = (int)GetParamWithLevel();
            // Amounts of 100 or less become a percentage of the creator's MaxHp when Param4 is 1,
            // or of the target's MaxHp when it is 2. Larger amounts, or other Param4 values, stay
            // flat.
            if (shieldAmount <= 100)
            {
                if (m_Param.Param4 == (SecureFloat)1.0f)
                {
                    shieldAmount = EffectUtil.CalcPercent((int)creatorGO.GetComponent<GocAttribute>().MaxHp, shieldAmount);
                }
                else if(m_Param.Param4 == (SecureFloat)2.0f)
                {
                    shieldAmount = EffectUtil.CalcPercent((int)targetGO.GetComponent<GocAttribute>().MaxHp, shieldAmount);
                }
            }

            m_shieldAmount = shieldAmount;
        }

        public override void OnPostCalcDefenseBuff(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {
            // For example, pool 300 and damage 120 leave a pool of 180 and damage 0. Pool 100 and
            // damage 250 leave damage 150 and an empty pool.
            int newDamage = Mathf.Max((int)m_shieldAmount - (int)attr.damage, 0);
            int reducedDamage = (int)m_shieldAmount - newDamage;

            m_shieldAmount = newDamage;
            attr.damage -= reducedDamage;
            attr.IsReduceDamageByShield = true;

            if (m_shieldAmount <= 0)
            {
                IsDestory = true;
            }

            // The Shield event is sent on every absorbed hit, including the one that empties the
            // pool.
            BattleProcessor.GetReceiver().OnEvent(ownerGO.GetHandle(), BattleProcessorEvent.Shield);
        }
    }
}
