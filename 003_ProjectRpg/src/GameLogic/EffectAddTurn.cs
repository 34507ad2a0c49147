/*
 * Rolls the Param1 percent chance and, on success, flags the target as gathering a turn; no
 * resistance check or battle event is involved.
 */
using UnityEngine;

namespace GameLogic
{
    public class EffectAddTurn : Effect
    {
        public EffectAddTurn()
        {
        }

        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {
            int chance = (int)(float)m_param.Param1;
            if (EffectUtil.CheckChance(chance))
            {
                target.GetComponent<GocAttribute>().IsGatheringTurn = true;
            }
        }
    }
}
