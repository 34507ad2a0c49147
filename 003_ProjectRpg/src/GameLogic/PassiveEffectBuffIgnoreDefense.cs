/*
 * Sets IsIgnoreDefense on attr while attack attributes are pre-calculated. No parameter or level
 * is read.
 */
namespace GameLogic
{
    public class PassiveEffectBuffIgnoreDefense : PassiveEffect
    {
        public PassiveEffectBuffIgnoreDefense()
        {

        }

        public override void OnPreCalcAttackAttribute(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {
            attr.IsIgnoreDefense = true;
        }
    }
}
