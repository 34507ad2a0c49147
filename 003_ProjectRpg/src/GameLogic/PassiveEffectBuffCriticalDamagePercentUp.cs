/*
 * Adds the level-scaled parameter, truncated to int, to CriticalDamage on attr each time
 * OnPassiveEffect runs.
 */
namespace GameLogic
{
    public class PassiveEffectBuffCriticalDamagePercentUp : PassiveEffect
    {
        public PassiveEffectBuffCriticalDamagePercentUp()
        {
        }

        public override void OnPassiveEffect(DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO, PassiveEffectAttribute attr)
        {
            attr.CriticalDamage += (int)GetParamWithLevel();
        }
    }
}
