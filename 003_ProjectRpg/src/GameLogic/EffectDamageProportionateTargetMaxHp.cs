/*
 * Deals damage through the shared attack routine using the TargetMaxHp proportion type, forwarding
 * its parameters and its condition and passive operators.
 */
using UnityEngine;

namespace GameLogic
{
    public class EffectDamageProportionateTargetMaxHp : Effect
    {
        public EffectDamageProportionateTargetMaxHp()
        {
        }

        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {
            EffectUtil.ProcessAttack(actor, target, attr, m_param, effectReason, data, ProportionateType.TargetMaxHp, m_conditionEffectOperator, m_passiveEffectOperator);
        }
    }
}
