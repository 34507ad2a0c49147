/*
 * Checks that a character carries up to two required buffs, where an ID of zero means that slot
 * sets no requirement.
 */
using UnityEngine;

namespace GameLogic
{
    public class ConditionEffectUtil
    {
        public static bool IsHasBuff(DAGameObject character, BuffID buffID1, BuffID buffID2)
        {
            GocStatus status = character.GetComponent<GocStatus>();

            if ((int)buffID1 != 0 && !status.IsHasBuff(buffID1))
            {
                return false;
            }

            if ((int)buffID2 != 0 && !status.IsHasBuff(buffID2))
            {
                return false;
            }

            // Reached when each non-zero ID is present, so two zero IDs also return true.
            return true;
        }
    }
}
