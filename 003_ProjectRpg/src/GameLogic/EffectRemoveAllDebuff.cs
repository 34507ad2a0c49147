/*
 * Clears the target's debuffs by calling RemoveBuffs with true first and raises a remove-debuff
 * event, with no immunity or resistance check.
 */
using UnityEngine;

namespace GameLogic
{
    public class EffectRemoveAllDebuff : Effect
    {
        public EffectRemoveAllDebuff()
        {
        }

        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {
            GocStatus status = target.GetComponent<GocStatus>();
            status.RemoveBuffs(true, true);
            BattleProcessor.GetReceiver().OnEvent(target.GetHandle(), BattleProcessorEvent.RemoveDebuff, 0);
        }
    }
}
