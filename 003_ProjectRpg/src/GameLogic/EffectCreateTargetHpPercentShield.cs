/*
 * Delegates shield creation to EffectUtil.ProcessCreateTargetHpPercentShield, passing the owner,
 * the target, Param1 and Param2 truncated to int, the data and the reason.
 */
using UnityEngine;

namespace GameLogic
{
    public class EffectCreateTargetHpPercentShield : Effect
    {

        public EffectCreateTargetHpPercentShield()
        {

        }

        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {
            EffectUtil.ProcessCreateTargetHpPercentShield(owner, target, (int)m_param.Param1, (int)m_param.Param2, data, false, effectReason);
        }
    }
}
