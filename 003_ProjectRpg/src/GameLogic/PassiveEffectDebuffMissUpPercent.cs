/*
 * Adds the level-scaled parameter, truncated to int, to MissPercent on attr whenever
 * OnPassiveEffect runs.
 */
namespace GameLogic
{
    public class PassiveEffectDebuffMissUpPercent : PassiveEffect
    {
        public PassiveEffectDebuffMissUpPercent()
        {

        }

        public override void OnPassiveEffect(DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO, PassiveEffectAttribute attr)
        {
            attr.MissPercent += (int)GetParamWithLevel();
        }
    }
}
