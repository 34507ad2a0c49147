/*
 * Sets IsSlience on the bearer's passive attributes whenever OnPassiveEffect runs. No parameter is
 * read.
 */
namespace GameLogic
{
    public class PassiveEffectDebuffSlience : PassiveEffect
    {
        public PassiveEffectDebuffSlience()
        {
        }

        public override void OnPassiveEffect(DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO, PassiveEffectAttribute attr)
        {
            attr.IsSlience = true;
        }
    }
}
