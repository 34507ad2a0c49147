/*
 * Unless the resistance check reports a resist, clears the target's buffs through RemoveBuffs with
 * false as the first argument and raises a remove-buff event.
 */
using UnityEngine;

namespace GameLogic
{
    public class EffectRemoveAllBuff : Effect
    {
        public EffectRemoveAllBuff()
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
            // The debuff variant passes true here and skips the resistance check.
            status.RemoveBuffs(false, true);
            BattleProcessor.GetReceiver().OnEvent(target.GetHandle(), BattleProcessorEvent.RemoveBuff, 0);
        }
    }
}
