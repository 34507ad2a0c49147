/*
 * Heals the target through the shared recovery routine with attack speed as the scaling stat,
 * forwarding this effect's parameters, reason and data.
 */
using UnityEngine;

namespace GameLogic
{
    public class EffectRecoveryProportionateAttackSpeed : Effect
    {
        public EffectRecoveryProportionateAttackSpeed()
        {
        }

        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {
            EffectUtil.ProcessRecovery(actor, target, attr, m_param, effectReason, data, ProportionateType.AttackSpeed);
        }
    }
}
