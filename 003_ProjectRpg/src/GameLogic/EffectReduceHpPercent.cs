/*
 * Removes a fixed percent of the target's maximum HP, bypassing the shared attack routine but
 * still letting the target's status triggers cancel or shield the damage.
 */
namespace GameLogic
{
    public class EffectReduceHpPercent : Effect
    {
        public EffectReduceHpPercent()
        {
        }

        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {
            //掉血百分比
            int percent = (int)(float)m_param.Param1;
            // Bosses use Param2 instead of Param1, so one effect can hit normal units and bosses
            // at different rates.
            if ((bool)target.GetComponent<GocAttribute>().IsBoss)
            {
                percent = (int)(float)m_param.Param2;
            }
            int hurt = EffectUtil.CalcPercent((int)target.GetComponent<GocAttribute>().MaxHp, percent);

            PassiveEffectAttributeOnAttack attribute = new PassiveEffectAttributeOnAttack();
            attribute.damage = hurt;
            bool isUndamaged = false;
            GocStatus status = target.GetComponent<GocStatus>();
            // Without a status component the raw percent damage is applied unchanged.
            if (null != status)
            {
                status.OnTriggerEvent(EventTriggerType.OnPreCalcDefenseAttribute, actor, target, attribute, null, null);
                // The pre-defense trigger can mark the hit undamaged, which zeroes the damage
                // before the shield stage runs.
                if (attribute.IsUndamaged)
                {
                    isUndamaged = true;
                    attribute.damage = 0;
                }

                status.OnTriggerEvent(EventTriggerType.OnPostCalcDefenseBuff, actor, target, attribute, null, null);
                // Damage fully absorbed by a shield also counts as undamaged.
                if (attribute.IsReduceDamageByShield && attribute.damage == 0)
                {
                    isUndamaged = true;
                }
            }
            target.GetComponent<GocBehaviour>().ReceiveDamage(actor, attribute.damage, false, false, false, false, isUndamaged);
        }
    }
}
