/*
 * Puts the target's skills onto a full cooldown and reports it, unless the target is immune or the
 * resistance check, given Param4, reports a resist.
 */
using UnityEngine;

namespace GameLogic
{
    public class EffectFullCoolTime : Effect
    {
        public EffectFullCoolTime()
        {
        }

        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {
            GocAttribute attr_target = target.GetComponent<GocAttribute>();
            // Immune targets get an immune event and skip the resistance check entirely.
            if ((bool)attr_target.IsImmune)
            {
                BattleProcessor.GetReceiver().OnEvent(target.GetHandle(), BattleProcessorEvent.Immun, 0);
                return;
            }

            bool isStop = EffectUtil.CheckResistenceChance(attr.Accuracy, (int)attr_target.Resistence, target.GetHandle(), (int)(float)m_param.Param4);
            if (isStop)
            {
                return;
            }

            // The event is raised only after the cooldown has started.
            target.GetComponent<GocSkill>().BeginCoolTime();
            BattleProcessor.GetReceiver().OnEvent(target.GetHandle(), BattleProcessorEvent.FullCoolTime, 0);
        }
    }
}
