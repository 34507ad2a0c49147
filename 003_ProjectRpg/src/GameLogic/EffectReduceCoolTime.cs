/*
 * Lowers the target's skill cooldowns through GocSkill.ReduceCooltime by a fixed 1, then sends the
 * ReduceCooltime event for the target.
 */
namespace GameLogic
{
    public class EffectReduceCoolTime : Effect
    {
        public EffectReduceCoolTime()
        {

        }

        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {
            target.GetComponent<GocSkill>().ReduceCooltime(1, true);
            BattleProcessor.GetReceiver().OnEvent(target.GetHandle(), BattleProcessorEvent.ReduceCooltime);
        }
    }
}
