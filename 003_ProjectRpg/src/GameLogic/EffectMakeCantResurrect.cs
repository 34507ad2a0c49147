/*
 * Marks the target as unable to be resurrected and tells the battle receiver.
 */
namespace GameLogic
{
    public class EffectMakeCantResurrect : Effect
    {
        public EffectMakeCantResurrect()
        {

        }

        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {
            var attribute = target.GetComponent<GocAttribute>();

            // The event is sent only when the flag changes from false to true, so reapplying this
            // to a marked target sends nothing.
            if (attribute.IsCantResurrection == (SecureBool)false)
            {
                target.GetComponent<GocAttribute>().IsCantResurrection = true;
                BattleProcessor.GetReceiver().OnEvent(target.GetHandle(), BattleProcessorEvent.CantResurrection);
            }
        }
    }
}
