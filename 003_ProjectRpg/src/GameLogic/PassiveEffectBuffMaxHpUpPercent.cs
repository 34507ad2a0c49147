/*
 * Adds the level-scaled parameter, truncated to int, to MaxHpPercent on attr whenever
 * OnPassiveEffect runs.
 */
namespace GameLogic
{
    public class PassiveEffectBuffMaxHpUpPercent : PassiveEffect
    {
        public PassiveEffectBuffMaxHpUpPercent()
        {
        }

        public override void OnPassiveEffect(DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO, PassiveEffectAttribute attr)
        {
            attr.MaxHpPercent += (int)GetParamWithLevel();
        }
    }
}
