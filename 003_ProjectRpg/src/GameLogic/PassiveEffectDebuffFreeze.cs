/*
 * Sets IsFreeze on the bearer's passive attributes whenever OnPassiveEffect runs. No parameter is
 * read.
 */
namespace GameLogic
{
    public class PassiveEffectDebuffFreeze : PassiveEffect
    {
        public PassiveEffectDebuffFreeze()
        {
        }

        public override void OnPassiveEffect(DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO, PassiveEffectAttribute attr)
        {
            attr.IsFreeze = true;
        }
    }
}
