/*
 * Before the defender takes a hit, deals the attacker a separate hit worth a level-scaled
 * percentage of the defender's MaxHp. The incoming attr is left untouched.
 */
namespace GameLogic
{
    public class PassiveEffectBuffDamagePerMaxHpReflection : PassiveEffect
    {
        public PassiveEffectBuffDamagePerMaxHpReflection()
        {

        }

        public override void OnPreDamagedDefense(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {
            SecureInteger maxHp = target.GetComponent<GocAttribute>().MaxHp;
            int damagePercent = (int)GetParamWithLevel();
            int newDamage = EffectUtil.CalcPercent((int)maxHp, damagePercent);

			var attribute = new PassiveEffectAttributeOnAttack();
			attribute.damage = newDamage;

			GocStatus goStatus = attacker.GetComponent<GocStatus>();

			// The roles are swapped here: the attacker's own status runs both defense events with
			// the target as the source, so the attacker's defensive hooks can change the reflected
			// damage.
			goStatus.OnTriggerEvent(EventTriggerType.OnPreCalcDefenseAttribute, target, attacker, attribute);
			goStatus.OnTriggerEvent(EventTriggerType.OnPostCalcDefenseBuff, target, attacker, attribute);

			// An undamaged result zeroes the reflection before ReceiveDamage applies it, with the
			// target recorded as the source.
			if (attribute.IsUndamaged)
			{
				attribute.damage = 0;
			}

			attacker.GetComponent<GocBehaviour>().ReceiveDamage(target, attribute.damage, false, false, false, false, true, effectReason);

		}
    }
}
