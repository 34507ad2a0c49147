/*
 * Raises an attack's damagePercent by the level-scaled parameter once per debuff on the target, so
 * 10 with 3 debuffs adds 30.
 */
using UnityEngine;

namespace GameLogic
{
    public class PassiveEffectBuffIncreaseDealDamagePerDebuff : PassiveEffect
    {
        public PassiveEffectBuffIncreaseDealDamagePerDebuff()
        {

        }

        public override void OnPreDamagedAttack(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {
            var statusTarget = target.GetComponent<GocStatus>();

            int debuffCount = statusTarget.GetDebuffCount();

            attr.damagePercent += (int)GetParamWithLevel() * debuffCount;
        }
    }
}
