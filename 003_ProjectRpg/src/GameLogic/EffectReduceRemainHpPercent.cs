/*
 * Deals damage equal to Param1 percent of the target's current Hp, computed through CalcPercent.
 * The target's own defense triggers can adjust that damage before it is applied.
 */
namespace GameLogic
{
    public class EffectReduceRemainHpPercent : Effect
    {
        public EffectReduceRemainHpPercent()
        {

        }

        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {
            int damage = EffectUtil.CalcPercent((int)target.GetComponent<GocAttribute>().Hp, (int)m_param.Param1);

            // A fresh attribute carries the damage. It passes through the target's pre-calc and
            // then post-calc defense events, whose names match the passive overrides
            // OnPreCalcDefenseAttribute and OnPostCalcDefenseBuff.
            var attribute = new PassiveEffectAttributeOnAttack();
            attribute.damage = damage;

            GocStatus goStatus = target.GetComponent<GocStatus>();

            goStatus.OnTriggerEvent(EventTriggerType.OnPreCalcDefenseAttribute, actor, target, attribute);
            goStatus.OnTriggerEvent(EventTriggerType.OnPostCalcDefenseBuff, actor, target, attribute);

            // If those events set the undamaged flag, the remaining damage is forced to 0.
            if(attribute.IsUndamaged)
            {
                attribute.damage = 0;
            }

            target.GetComponent<GocBehaviour>().ReceiveDamage(actor, attribute.damage, false, false, false, false, attribute.IsUndamaged);
        }
    }
}
