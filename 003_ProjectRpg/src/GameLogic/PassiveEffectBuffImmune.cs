/*
 * Sets IsImmune on its bearer's passive attributes, and refuses debuffs added to the bearer while
 * letting other buffs through.
 */
namespace GameLogic
{
    public class PassiveEffectBuffImmune : PassiveEffect
    {
        public PassiveEffectBuffImmune()
        {

        }

        public override void OnPassiveEffect(DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO, PassiveEffectAttribute attr)
        {
            attr.IsImmune = true;
        }

        public override void OnAddBuffTarget(DAGameObject ownerGO, DAGameObject creator, DAGameObject target, PassiveEffectAttributeOnAddBuff attr)
        {
            if (!attr.BuffData.IsDebuff)
                return;

            // Only the first effect to block a given add sends the Immun event, so stacked
            // blockers report once.
            if (!attr.IsCantAddBuff)
            {
                attr.IsCantAddBuff = true;
                BattleProcessor.GetReceiver().OnEvent(ownerGO.GetHandle(), BattleProcessorEvent.Immun);
            }
        }
    }
}
