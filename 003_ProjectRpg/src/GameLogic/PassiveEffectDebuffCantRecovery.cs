/*
 * Sets IsCantRecovery on the bearer's passive attributes whenever OnPassiveEffect runs. No
 * parameter is read.
 */
namespace GameLogic
{
    public class PassiveEffectDebuffCantRecovery : PassiveEffect
    {
        public PassiveEffectDebuffCantRecovery()
        {
        }

        public override void OnPassiveEffect(DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO, PassiveEffectAttribute attr)
        {
            attr.IsCantRecovery = true;
        }
    }
}
