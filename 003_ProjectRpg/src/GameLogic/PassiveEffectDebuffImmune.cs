/*
 * Refuses every buff added to the bearer that is not a debuff, and lets debuffs through. The
 * CantAddBuff event is sent only if no other effect has already blocked that add.
 */
namespace GameLogic
{
    public class PassiveEffectDebuffImmune : PassiveEffect
    {
        public PassiveEffectDebuffImmune()
        {
        }

        public override void OnAddBuffTarget(DAGameObject ownerGO, DAGameObject creator, DAGameObject target, PassiveEffectAttributeOnAddBuff attr)
        {
            if (attr.BuffData.IsDebuff)
                return;

            if (!attr.IsCantAddBuff)
            {
                attr.IsCantAddBuff = true;
                BattleProcessor.GetReceiver().OnEvent(ownerGO.GetHandle(), BattleProcessorEvent.CantAddBuff);
            }
        }
    }
}
