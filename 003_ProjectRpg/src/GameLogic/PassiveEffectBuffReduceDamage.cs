/*
 * Before the defender takes a hit, lowers damagePercent by the level-scaled parameter and sends
 * the ReduceDamage event on every such hit.
 */
namespace GameLogic
{
    public class PassiveEffectBuffReduceDamage : PassiveEffect
    {
        public PassiveEffectBuffReduceDamage()
        {

        }

        public override void OnPreDamagedDefense(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {
            attr.damagePercent -= (int)GetParamWithLevel();
            BattleProcessor.GetReceiver().OnEvent(ownerGO.GetHandle(), BattleProcessorEvent.ReduceDamage);
        }
    }
}
