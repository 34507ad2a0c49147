/*
 * Adds the configured buff to the target using the raw parameters for chance, effect ID and turn
 * count. The target's resistance is passed on unless Param4 requests that the buff always be cast.
 */
using UnityEngine;

namespace GameLogic
{
    public class EffectAddBuffNoSkillLevel : Effect
    {
        public EffectAddBuffNoSkillLevel()
        {
        }

        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {
            int turn = (int)m_param.Param3;
            int effectID = (int)m_param.Param2;

            int chance = (int)m_param.Param1;

            BuffData buffData = Singleton<GameData>.Instance.GetBuffData((BuffID)m_param.BuffID);
            if (buffData == null)
                return;

            // Param4 is truncated to int before the comparison, so both 1.0 and 1.9 count as 1 and
            // set the resistance passed on to 0.
            bool bAlwaysCast = (int)m_param.Param4 == 1;

            SecureInteger targetResult = target.GetComponent<GocAttribute>().Resistence;
            if (bAlwaysCast)
            {
                targetResult = (SecureInteger)0;
            }

            EffectUtil.ProcessAddBuffEffect(owner, target, buffData, chance, turn, effectID, attr.Accuracy, (int)targetResult, data, false, effectReason);
        }
    }
}
