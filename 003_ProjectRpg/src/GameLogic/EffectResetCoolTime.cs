/*
 * Resets the target's skill cooldowns and raises the matching event, with no immunity, resistance
 * or chance check, unlike the full-cooldown effect.
 */
using UnityEngine;

namespace GameLogic
{
    public class EffectResetCoolTime : Effect
    {
        public EffectResetCoolTime()
        {
        }

        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {
            target.GetComponent<GocSkill>().ResetCoolTime(true);
            BattleProcessor.GetReceiver().OnEvent(target.GetHandle(), BattleProcessorEvent.ResetCoolTime, 0);
        }
    }
}
