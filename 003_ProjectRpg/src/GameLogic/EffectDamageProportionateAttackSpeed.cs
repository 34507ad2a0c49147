/*
 * Deals damage through the shared attack routine with attack speed as the scaling stat, forwarding
 * its parameters and its condition and passive operators.
 */
using UnityEngine;

namespace GameLogic
{
    public class EffectDamageProportionateAttackSpeed : Effect
    {
        public EffectDamageProportionateAttackSpeed()
        {
        }

        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {
            EffectUtil.ProcessAttack(actor, target, attr, m_param, effectReason, data, ProportionateType.AttackSpeed, m_conditionEffectOperator, m_passiveEffectOperator);
        }
    }
}
