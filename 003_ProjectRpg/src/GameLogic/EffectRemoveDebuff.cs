/*
 * Removes a debuff through the singular RemoveBuff with true first and raises a remove-debuff
 * event, with no immunity or resistance check.
 */
using UnityEngine;

namespace GameLogic
{
    public class EffectRemoveDebuff : Effect
    {
        public EffectRemoveDebuff()
        {
        }

        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {
            GocStatus status = target.GetComponent<GocStatus>();
            status.RemoveBuff(true, true);
            BattleProcessor.GetReceiver().OnEvent(target.GetHandle(), BattleProcessorEvent.RemoveDebuff, 0);
        }
    }
}
