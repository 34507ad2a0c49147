/*
 * While a hit's defense attributes are pre-calculated, lowers CriticialPercent on attr by the
 * level-scaled parameter, truncated to int.
 */
using UnityEngine;

namespace GameLogic
{
    public class PassiveEffectBuffCriticalPercentDownOfAttacker : PassiveEffect
    {
        public PassiveEffectBuffCriticalPercentDownOfAttacker()
        {

        }

        public override void OnPreCalcDefenseAttribute(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target, PassiveEffectAttributeOnAttack attr, EffectReason effectReason)
        {
            attr.CriticialPercent -= (int)GetParamWithLevel();
        }
    }
}
