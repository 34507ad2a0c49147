/*
 * Heals the target through the shared recovery routine using the MaxHp proportion type, forwarding
 * this effect's parameters, reason and data.
 */
using UnityEngine;

namespace GameLogic
{
    public class EffectRecoveryProportionateMaxHp : Effect
    {
        public EffectRecoveryProportionateMaxHp()
        {
        }

        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {
            EffectUtil.ProcessRecovery(actor, target, attr, m_param, effectReason, data, ProportionateType.MaxHp);
        }
    }
}
