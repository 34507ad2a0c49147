/*
 * Picks one buff at random from a configured buff group and applies it to the target through the
 * same routine as the single-buff effect, using Param1 as chance, Param2 as turns and Param3 as
 * amount.
 */
using UnityEngine;

namespace GameLogic
{
    public class EffectAddRandomBuff : Effect
    {
        public EffectAddRandomBuff()
        {
        }

        /// <summary>
        /// 其中
        /// 1、Param1：概率
        /// 2、Param2：持续时间
        /// 3、Param3：效果量
        /// 4、Persist1：BuffGroupId
        /// </summary>
        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {
            int effectValue = (int)(float)m_param.Param3;
            int turn = (int)(float)m_param.Param2;
            int chance = (int)(float)m_param.Param1;
            BuffGroupID idGroup = (BuffGroupID)m_param.BuffGroupId;

            BuffID[] arrayBuffId = EffectUtil.GetBuffsInGroup(idGroup);
            // A group with no buff list stops the effect before any random draw.
            if (arrayBuffId == null)
            {
                return;
            }

            // The drawn value indexes the array directly, so the range from 0 to Length must stay
            // inside the array's bounds.
            int index = RandomGenerator.Random(RandomType.Basic, 0, arrayBuffId.Length);
            BuffID buffId = arrayBuffId[index];
            BuffData buffData = Singleton<GameData>.Instance.GetBuffData(buffId);
            if (null == buffData)
            {
                return;
            }

            // As in the single-buff effect, a Param4 of exactly 1 passes zero resistance.
            bool ignoreResistenceChance = 1 == (int)(float)m_param.Param4;

            int targetResistence = (int)target.GetComponent<GocAttribute>().Resistence;
            if (ignoreResistenceChance)
            {
                targetResistence = 0;
            }

            EffectUtil.ProcessAddBuffEffect(owner, target, buffData, chance, effectValue, turn, attr.Accuracy, targetResistence, data, true, effectReason);
        }
    }
}
