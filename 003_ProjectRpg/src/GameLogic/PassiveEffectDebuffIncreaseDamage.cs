/*
 * Before the defender takes a hit, adds the level-scaled parameter, truncated to int, to
 * damagePercent on attr.
 */
namespace GameLogic
{
    public class PassiveEffectDebuffIncreaseDamage : PassiveEffect
    {
        public PassiveEffectDebuffIncreaseDamage()
        {

        }

        public override void OnPreDamagedDefense(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {
            attr.damagePercent += (int)GetParamWithLevel();
        }
    }
}
