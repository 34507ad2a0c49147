/*
 * Declares no overrides, so it behaves exactly like its ConditionEffect base.
 */
using UnityEngine;

namespace GameLogic
{
    public class ConditionEffectPincerOnceKillEnemy : ConditionEffect
    {
        public ConditionEffectPincerOnceKillEnemy()
        {
        }
    }
}
