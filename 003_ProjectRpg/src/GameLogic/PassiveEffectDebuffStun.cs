/*
 * Sets IsStun on the bearer's passive attributes whenever OnPassiveEffect runs. No parameter is
 * read.
 */
namespace GameLogic
{
    public class PassiveEffectDebuffStun : PassiveEffect
    {
        public PassiveEffectDebuffStun()
        {

        }

        public override void OnPassiveEffect(DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO, PassiveEffectAttribute attr)
        {
            attr.IsStun = true;
        }
    }
}
