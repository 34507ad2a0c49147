/*
 * Unless the resistance check reports a resist, removes a buff through the singular RemoveBuff
 * with false first and raises a remove-buff event.
 */
using UnityEngine;

namespace GameLogic
{
    public class EffectRemoveBuff : Effect
    {
        public EffectRemoveBuff()
        {
        }

        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {
            bool isStop = EffectUtil.CheckResistenceChance(attr.Accuracy, (int)target.GetComponent<GocAttribute>().Resistence, target.GetHandle(), (int)(float)m_param.Param4);
            if (isStop)
            {
                return;
            }

            GocStatus status = target.GetComponent<GocStatus>();
            // This differs from the remove-all effect only in calling RemoveBuff rather than
            // RemoveBuffs.
            status.RemoveBuff(false, true);
            BattleProcessor.GetReceiver().OnEvent(target.GetHandle(), BattleProcessorEvent.RemoveBuff, 0);
        }
    }
}
