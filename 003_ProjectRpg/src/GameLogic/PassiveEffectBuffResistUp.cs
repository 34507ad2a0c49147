/*
 * Adds the level-scaled parameter, truncated to int, to Resistence on attr whenever
 * OnPassiveEffect runs.
 */
namespace GameLogic
{
    public class PassiveEffectBuffResistUp : PassiveEffect
    {
        public PassiveEffectBuffResistUp()
        {

        }

        public override void OnPassiveEffect(DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO, PassiveEffectAttribute attr)
        {
            attr.Resistence += (int)GetParamWithLevel();
        }
    }
}
