/*
 * Adds the level-scaled parameter, truncated to int, to CriticalPercent on attr whenever
 * OnPassiveEffect runs.
 */
namespace GameLogic
{
    public class PassiveEffectBuffCriticalPercentUp : PassiveEffect
    {
        public PassiveEffectBuffCriticalPercentUp()
        {

        }

        public override void OnPassiveEffect(DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO, PassiveEffectAttribute attr)
        {
            attr.CriticalPercent += (int)GetParamWithLevel();
        }
    }
}
