
/*
 * Three debuff effects: one marks its owner as unable to resurrect on defeat, one sets the flag
 * that ignores passive skills, and one adds to the recovery-reduction ratio.
 */
namespace GameLogic
{
    public class PassiveEffectDebuffCantResurrection : PassiveEffect
    {
        public override void OnDefeat(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target)
        {
            // Only the owner's own defeat counts, and the already-set check makes the
            // CantResurrection event fire once.
            if (ownerGO.GetHandle() == target.GetHandle() && target.GetComponent<GocAttribute>().IsCantResurrection == false)
            {
                target.GetComponent<GocAttribute>().IsCantResurrection = true;
                BattleProcessor.GetReceiver().OnEvent(target.GetHandle(), BattleProcessorEvent.CantResurrection);
            }
        }
    }
    public class PassiveEffectDebuffIgnorePassiveSkill: PassiveEffect
    {
        public override void OnPassiveEffect(DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO, PassiveEffectAttribute attr)
        {
            attr.IsIgnorePassiveSkill = true;
        }
    }

    public class PassiveEffectDebuffReduceRecovery : PassiveEffect
    {
        public override void OnPassiveEffect(DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO, PassiveEffectAttribute attr)
        {
            // Adds rather than overwrites, so stacked effects sum, and the cast truncates, turning
            // 2.7 into 2.
            attr.ReduceRecoveryRatio += (int)GetParamWithLevel();
        }
    }
}
