/*
 * Adds the level-scaled parameter, truncated to int, to DefenseRatingPercent on attr whenever
 * OnPassiveEffect runs.
 */
namespace GameLogic
{
    public class PassiveEffectBuffDefenseRatingUpPercent : PassiveEffect
    {
        public PassiveEffectBuffDefenseRatingUpPercent()
        {
        }

        public override void OnPassiveEffect(DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO, PassiveEffectAttribute attr)
        {
            attr.DefenseRatingPercent += (int)GetParamWithLevel();
        }
    }
}
