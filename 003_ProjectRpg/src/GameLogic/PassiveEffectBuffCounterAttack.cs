/*
 * After the defense step of a hit, the damaged target strikes back at its attacker through the
 * lazy behaviour's CounterAttack.
 */
namespace GameLogic
{
    public class PassiveEffectBuffCounterAttack : PassiveEffect
    {
        public PassiveEffectBuffCounterAttack()
        {
        }

        public override void OnPostDamagedDefense(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {
            var attribute = target.GetComponent<GocAttribute>();

            // No counter happens if the hit left the target dead or unable to act.
            if (attribute.IsAlive == true && attribute.IsCanAction())
            {
                BattleProcessor.GetDungeonAccessor().GetLazyBehaviour().CounterAttack(target, attacker);
            }
        }
    }
}
