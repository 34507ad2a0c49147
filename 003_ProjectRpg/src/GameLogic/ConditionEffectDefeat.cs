/*
 * Decides whether a defeat satisfies this condition, with Param1 choosing the rule: 0 passes any
 * defeat, 1 needs the target to be allied with the owner, 2 needs it not allied, 3 needs the
 * target to be the owner itself.
 */
using UnityEngine;

namespace GameLogic
{
    public class ConditionEffectDefeat : ConditionEffect
    {
        public ConditionEffectDefeat()
        {
        }

        public override bool OnDefeat(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target)
        {
            if (m_Param.Param1 == 0)
            {
                return true;
            }
            else if (m_Param.Param1 == 1)
            {
                return ownerGO.GetComponent<GocTeamAttribute>().IsAlly(target);
            }
            else if (m_Param.Param1 == 2)
            {
                return !(ownerGO.GetComponent<GocTeamAttribute>().IsAlly(target));
            }
            else if (m_Param.Param1 == 3)
            {
                return (ownerGO.GetHandle() == target.GetHandle());
            }

            // Any other Param1 value never passes.
            return false;
        }
    }
}
