/*
 * Heals the target through the shared recovery routine with attack power scaling, the same call as
 * the attack-proportional recovery effect.
 */
namespace GameLogic
{
    public class EffectRecovery : Effect
    {
        public EffectRecovery()
        {
        }

        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {
            EffectUtil.ProcessRecovery(actor, target, attr, m_param, effectReason, data, ProportionateType.AttackPower);
        }
    }
}
