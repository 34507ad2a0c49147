/*
 * At turn end, may set IsGatheringTurn on the target, with a chance that shrinks by the Param4
 * rate for each turn already counted in GatheringTurnCount.
 */
using UnityEngine;

namespace GameLogic
{
    public class PassiveEffectBuffExtraTurn : PassiveEffect
    {
        public PassiveEffectBuffExtraTurn()
        {
        }

        public override void OnTurnEnd(DAGameObject ownerGO, DAGameObject target, EffectReason effectReason)
        {
            float gatheringTurnChance = GetParamWithLevel();
            float reduceChanceRate = (float)m_Param.Param4;
            GocAttribute goAttribute = target.GetComponent<GocAttribute>();
            if (reduceChanceRate > 0.0f && (int)goAttribute.GatheringTurnCount > 0)
            {
                // For example, chance 50, Param4 0.5 and count 2 give 0.5^2 = 0.25, so 12.5
                // truncates to a 12 chance.
                reduceChanceRate = Mathf.Pow(1.0f - reduceChanceRate, (float)(int)goAttribute.GatheringTurnCount);
                gatheringTurnChance = (int)(gatheringTurnChance * reduceChanceRate);
            }

            if (EffectUtil.CheckChance((int)gatheringTurnChance))
                goAttribute.IsGatheringTurn = true;
        }
    }
}
