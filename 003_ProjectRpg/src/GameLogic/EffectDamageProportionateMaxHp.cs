/*
 * Deals damage through the shared attack routine using the MaxHp proportion type, forwarding its
 * parameters and its condition and passive operators.
 */
using UnityEngine;

namespace GameLogic
{
    public class EffectDamageProportionateMaxHp : Effect
    {
        public EffectDamageProportionateMaxHp()
        {
        }

        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {
            EffectUtil.ProcessAttack(actor, target, attr, m_param, effectReason, data, ProportionateType.MaxHp, m_conditionEffectOperator, m_passiveEffectOperator);
        }
    }
}
