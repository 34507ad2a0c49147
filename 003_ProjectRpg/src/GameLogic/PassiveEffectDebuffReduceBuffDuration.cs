/*
 * Sets IsReduceDuration for each non-debuff buff being added to the bearer and leaves debuffs
 * alone. No parameter is read.
 */
namespace GameLogic
{
    public class PassiveEffectDebuffReduceBuffDuration : PassiveEffect
    {
        public PassiveEffectDebuffReduceBuffDuration()
        {
        }

        public override void OnAddBuffTarget(DAGameObject ownerGO, DAGameObject creator, DAGameObject target, PassiveEffectAttributeOnAddBuff attr)
        {
            if (!attr.BuffData.IsDebuff)
            {
                attr.IsReduceDuration = true;
            }
        }
    }
}
