/*
 * Adds the level-scaled parameter, truncated to int, to AttackPowerPercent on attr each time
 * OnPassiveEffect runs.
 */
namespace GameLogic
{
    public class PassiveEffectBuffAttackPowerUpPercent : PassiveEffect
    {
        public PassiveEffectBuffAttackPowerUpPercent()
        {
        }

        public override void OnPassiveEffect(DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO, PassiveEffectAttribute attr)
        {
            attr.AttackPowerPercent += (int)GetParamWithLevel();
        }
    }
}
