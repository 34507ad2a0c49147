/*
 * Subtracts the level-scaled parameter, truncated to int, from AttackPowerPercent on attr whenever
 * OnPassiveEffect runs.
 */
namespace GameLogic
{
    public class PassiveEffectDebuffAttackPowerDownPercent : PassiveEffect
    {
        public PassiveEffectDebuffAttackPowerDownPercent()
        {
        }

        public override void OnPassiveEffect(DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO, PassiveEffectAttribute attr)
        {
            attr.AttackPowerPercent -= (int)GetParamWithLevel();
        }
    }
}
