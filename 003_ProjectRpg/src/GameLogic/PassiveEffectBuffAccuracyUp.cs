/*
 * Adds the level-scaled parameter, truncated to int, to Accuracy on attr each time OnPassiveEffect
 * runs.
 */
namespace GameLogic
{
    public class PassiveEffectBuffAccuracyUp : PassiveEffect
    {
        public PassiveEffectBuffAccuracyUp()
        {
        }

        public override void OnPassiveEffect(DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO, PassiveEffectAttribute attr)
        {
            attr.Accuracy += (int)GetParamWithLevel();
        }
    }
}
