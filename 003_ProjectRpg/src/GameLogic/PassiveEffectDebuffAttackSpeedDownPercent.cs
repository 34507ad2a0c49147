/*
 * Subtracts the level-scaled parameter, truncated to int, from AttackSpeedPercent on attr whenever
 * OnPassiveEffect runs.
 */
namespace GameLogic
{
    public class PassiveEffectDebuffAttackSpeedDownPercent : PassiveEffect
    {
        public PassiveEffectDebuffAttackSpeedDownPercent()
        {
        }

        public override void OnPassiveEffect(DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO, PassiveEffectAttribute attr)
        {
            attr.AttackSpeedPercent -= (int)GetParamWithLevel();
        }
    }
}
