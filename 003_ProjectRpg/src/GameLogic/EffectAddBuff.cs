/*
 * Applies one configured buff to the target through the shared buff-adding routine, with Param1 as
 * chance, Param2 as duration in turns, Param3 as amount and the BuffID field selecting the buff.
 */
using UnityEngine;

namespace GameLogic
{
    public class EffectAddBuff : Effect
    {
        public EffectAddBuff()
        {
        }

        /// <summary>
        /// 其中
        /// 1、Param1：概率
        /// 2、Param2：持续时间
        /// 3、Param3：效果量
        /// 4、Persist1：BuffId
        /// </summary>
        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {
            int effectValue = (int)(float)m_param.Param3;
            int turn = (int)(float)m_param.Param2;
            int chance = (int)(float)m_param.Param1;
            // A Param4 of exactly 1 makes the call below pass zero resistance instead of the
            // target's own value.
            bool ignoreResistenceChance = 1 == (int)(float)m_param.Param4;
            BuffData buffData = Singleton<GameData>.Instance.GetBuffData((BuffID)m_param.BuffID);
            // An unknown buff ID yields no buff data, and the effect then does nothing.
            if (null == buffData)
            {
                return;
            }

            int targetResistence = (int)target.GetComponent<GocAttribute>().Resistence;
            if (ignoreResistenceChance)
            {
                targetResistence = 0;
            }

            EffectUtil.ProcessAddBuffEffect(owner, target, buffData, chance, effectValue, turn, attr.Accuracy, targetResistence, data, true, effectReason);
        }
    }
}
