/*
 * After a resistance check, strips the target's buffs and replaces each one with a
 * damage-over-time debuff created by the actor, lasting Param2 turns with Param1 as its amount.
 */
using UnityEngine;

namespace GameLogic
{
    /// <summary>
    /// 吸收对方buff做成新的buff（中毒）
    /// </summary>
    public class EffectChangeBuffToContiDmgDebuff : Effect
    {
        public EffectChangeBuffToContiDmgDebuff()
        {
        }

        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {
            bool isStop = EffectUtil.CheckResistenceChance(attr.Accuracy, (int)target.GetComponent<GocAttribute>().Resistence, target.GetHandle(), (int)(float)m_param.Param4);
            if (isStop)
            {
                return;
            }
            
            //回合数 Persist2 效果量 Persist1
            int hurtAmount = (int)(float)m_param.Param1;
            int turn = (int)(float)m_param.Param2;

            GocStatus status = target.GetComponent<GocStatus>();
            // The count is read before RemoveBuffs runs, so it reflects the buffs the target had;
            // three buffs yield three new debuffs.
            int count = status.GetBuffCount();
            status.RemoveBuffs(false, true);

            BuffData buffData = Singleton<GameData>.Instance.GetBuffData(BuffID.ContiDam);

            // With a count of zero the loop adds nothing.
            for (int i = 0; i < count; ++i)
            {
                Buff buff = SkillFactory.CreateBuff(buffData, turn, hurtAmount, false);

                // Setting the creator marks the actor as the source of each new debuff.
                buff.SetCreator(actor);
                status.AddBuff(buff, effectReason);
            }
        }
    }
}
