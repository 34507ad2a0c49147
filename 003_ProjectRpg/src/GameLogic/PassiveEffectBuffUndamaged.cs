/*
 * Sets IsUndamaged on attr during the defense pre-calculation. Only the first effect to set the
 * flag for a hit sends the Undamaged event.
 */
namespace GameLogic
{
    public class PassiveEffectBuffUndamaged : PassiveEffect
    {
        public PassiveEffectBuffUndamaged()
        {
        }

        public override void OnPreCalcDefenseAttribute(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {
            if (!attr.IsUndamaged)
            {
                attr.IsUndamaged = true;
                BattleProcessor.GetReceiver().OnEvent(ownerGO.GetHandle(), BattleProcessorEvent.Undamaged);
            }
        }
    }
}
