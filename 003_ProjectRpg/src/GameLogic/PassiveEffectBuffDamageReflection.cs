/*
 * Before the defender takes a hit, sends a level-scaled percentage of the incoming damage back at
 * the attacker as a separate hit. The original damage on attr is left unchanged.
 */
using UnityEngine;

namespace GameLogic
{
    public class PassiveEffectBuffDamageReflection : PassiveEffect
    {
        public PassiveEffectBuffDamageReflection()
        {

        }

        public override void OnPreDamagedDefense(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {
            int damagePercent = (int)GetParamWithLevel();
            // The percentage is taken from attr.damage as it stands when this hook runs.
            int newDamage = EffectUtil.CalcPercent(attr.damage, damagePercent);

            var attribute = new PassiveEffectAttributeOnAttack();
            attribute.damage = newDamage;

            GocStatus goStatus = attacker.GetComponent<GocStatus>();

            // The attacker's status runs both defense events with the roles swapped. An undamaged
            // result then zeroes the reflection before ReceiveDamage applies it from the target.
            goStatus.OnTriggerEvent(EventTriggerType.OnPreCalcDefenseAttribute, target, attacker, attribute);
            goStatus.OnTriggerEvent(EventTriggerType.OnPostCalcDefenseBuff, target, attacker, attribute);

            if (attribute.IsUndamaged)
            {
                attribute.damage = 0;
            }

            attacker.GetComponent<GocBehaviour>().ReceiveDamage(target, attribute.damage, false, false, false, false, true, effectReason);
        }
    }
}
