/*
 * Sets IsDontMiss on attr while attack attributes are pre-calculated. No parameter is read.
 */
namespace GameLogic
{
    public class PassiveEffectBuffDontMiss : PassiveEffect
    {
        public PassiveEffectBuffDontMiss()
        {
        }

        public override void OnPreCalcAttackAttribute(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {
            attr.IsDontMiss = true;
        }
    }
}
