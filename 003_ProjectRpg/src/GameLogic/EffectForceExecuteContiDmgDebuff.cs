/*
 * After a resistance check, consumes every damage-over-time stack on the target and deals one
 * burst of damage sized from the target's maximum HP and the stack count.
 */
using UnityEngine;

namespace GameLogic
{
    /// <summary>
    /// 中毒引爆 
    /// </summary>
    public class EffectForceExecuteContiDmgDebuff : Effect
    {
        public EffectForceExecuteContiDmgDebuff()
        {
        }

        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {
            bool isStop = EffectUtil.CheckResistenceChance(attr.Accuracy, (int)target.GetComponent<GocAttribute>().Resistence, target.GetHandle(), (int)(float)m_param.Param4);
            if (isStop)
            {
                return;
            }

            int hurtPercent = (int)(float)m_param.Param1;

            GocStatus status = target.GetComponent<GocStatus>();
            // Stacks are counted before removal so the burst reflects how many there were.
            int count = status.GetBuffCount(BuffID.ContiDam);
            status.RemoveBuffs(BuffID.ContiDam, true);

            // The percent is Param1 times the stack count, so a Param1 of 5 with three stacks
            // calls CalcPercent(MaxHp, 15); with no stacks the percent is zero.
            int hurt = EffectUtil.CalcPercent((int)target.GetComponent<GocAttribute>().MaxHp, hurtPercent * count);
            if (hurt > 0)
            {
                target.GetComponent<GocBehaviour>().ReceiveDamage(actor, hurt, false, false, false, false, true);
            }
                
        }
    }
}
