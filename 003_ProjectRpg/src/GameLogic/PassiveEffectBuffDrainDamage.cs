/*
 * Adds the level-scaled parameter, truncated to int, to DrainDamagePercent on attr in the
 * post-defense step of a hit.
 */
namespace GameLogic
{
    public class PassiveEffectBuffDrainDamage : PassiveEffect
    {
        public PassiveEffectBuffDrainDamage()
        {

        }

        public override void OnPostDamagedDefense(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {
            attr.DrainDamagePercent += (int)GetParamWithLevel();
        }
    }
}
