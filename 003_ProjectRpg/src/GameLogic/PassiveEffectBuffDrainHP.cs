/*
 * Adds the level-scaled parameter, truncated to int, to DrainHpPercent on attr in the post-attack
 * step of a hit.
 */
namespace GameLogic
{
    public class PassiveEffectBuffDrainHP : PassiveEffect
    {
        public PassiveEffectBuffDrainHP()
        {
        }

        public override void OnPostDamagedAttack(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {
            attr.DrainHpPercent += (int)GetParamWithLevel();
        }
    }
}
