/*
 * Unless the resistance check reports a resist, takes one buff out of the target and adds that
 * same buff object to the actor; when no buff comes out, nothing changes.
 */
using UnityEngine;

namespace GameLogic
{
    public class EffectStealBuff : Effect
    {
        public EffectStealBuff()
        {
        }

        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {
            if (EffectUtil.CheckResistenceChance(attr.Accuracy, (int)target.GetComponent<GocAttribute>().Resistence, target.GetHandle(), (int)(float)m_param.Param4))
            {
                return;
            }

            Buff buff = target.GetComponent<GocStatus>().TakeOutBuff();
            if (null != buff)
            {
                actor.GetComponent<GocStatus>().AddBuff(buff, null);
            }
        }
    }
}
