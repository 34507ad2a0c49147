/*
 * Sets IsSleep on the bearer's passive attributes. The post-defense step of each hit that reaches
 * this hook marks the effect for removal and runs expiry on the target's status.
 */
using UnityEngine;

namespace GameLogic
{
    public class PassiveEffectDebuffSleep : PassiveEffect
    {
        public PassiveEffectDebuffSleep()
        {
        }

        public override void OnPassiveEffect(DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO, PassiveEffectAttribute attr)
        {
            attr.IsSleep = true;
        }

        public override void OnPostDamagedDefense(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {
            IsDestory = true;
            target.GetComponent<GocStatus>().ProcessExpireBuff();
        }
    }
}
