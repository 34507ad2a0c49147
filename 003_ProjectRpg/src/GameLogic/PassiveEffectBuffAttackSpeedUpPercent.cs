/*
 * Adds the level-scaled parameter, truncated to int, to AttackSpeedPercent on attr each time
 * OnPassiveEffect runs.
 */
namespace GameLogic
{
    public class PassiveEffectBuffAttackSpeedUpPercent : PassiveEffect
    {
        public PassiveEffectBuffAttackSpeedUpPercent()
        {
        }

        public override void OnPassiveEffect(DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO, PassiveEffectAttribute attr)
        {
            attr.AttackSpeedPercent += (int)GetParamWithLevel();
        }
    }
}
