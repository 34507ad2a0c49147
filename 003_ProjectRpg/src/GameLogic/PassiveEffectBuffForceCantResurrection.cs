/*
 * After an attack deals its damage, a target left at 0 Hp or below is marked as unable to be
 * resurrected and the receiver is told.
 */
namespace GameLogic
{
    public class PassiveEffectBuffForceCantResurrection : PassiveEffect
    {
        public PassiveEffectBuffForceCantResurrection()
        {

        }

        public override void OnPostDamagedAttack(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {
            var attribute = target.GetComponent<GocAttribute>();
            LazyBehaviour lazyBehaviour = BattleProcessor.GetDungeonAccessor().GetLazyBehaviour();

            // The flag check ensures the CantResurrection event is sent once per target, even when
            // several such hits land.
            if ((int)attribute.Hp <= 0 && target.GetComponent<GocAttribute>().IsCantResurrection == (SecureBool)false)
            {
                target.GetComponent<GocAttribute>().IsCantResurrection = true;
                BattleProcessor.GetReceiver().OnEvent(target.GetHandle(), BattleProcessorEvent.CantResurrection);
            }
        }
    }
}
