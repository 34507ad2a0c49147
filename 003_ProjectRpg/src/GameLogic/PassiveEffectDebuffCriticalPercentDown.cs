/*
 * Subtracts the level-scaled parameter, truncated to int, from CriticalPercent on attr whenever
 * OnPassiveEffect runs.
 */
namespace GameLogic
{
    public class PassiveEffectDebuffCriticalPercentDown : PassiveEffect
    {
        public PassiveEffectDebuffCriticalPercentDown()
        {

        }

        public override void OnPassiveEffect(DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO, PassiveEffectAttribute attr)
        {
            attr.CriticalPercent -= (int)GetParamWithLevel();
        }
    }
}
