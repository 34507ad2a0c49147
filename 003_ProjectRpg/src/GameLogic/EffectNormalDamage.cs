/*
 * Deals damage exactly as the attack-power proportional effect does: the same shared attack call
 * with attack power scaling and the same forwarded operators.
 */
using UnityEngine;

namespace GameLogic
{
    public class EffectNormalDamage : Effect
    {
        public EffectNormalDamage()
        {
        }

        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {
            EffectUtil.ProcessAttack(actor, target, attr, m_param, effectReason, data, ProportionateType.AttackPower, m_conditionEffectOperator, m_passiveEffectOperator);           
        }
    }
}
