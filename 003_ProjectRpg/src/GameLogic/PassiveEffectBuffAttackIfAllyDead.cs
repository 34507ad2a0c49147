/*
 * When a non-ally defeats an ally of the owner, the owner answers by using its skill at index 0
 * against that attacker.
 */
using UnityEngine;

namespace GameLogic
{
    public class PassiveEffectBuffAttackIfAllyDead : PassiveEffect
    {
        public PassiveEffectBuffAttackIfAllyDead()
        {

        }

        public override void OnDefeat(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target)
        {
            GocTeamAttribute goBuffOwner = ownerGO.GetComponent<GocTeamAttribute>();

            // Both checks use the owner's team view, so defeats among enemies, or defeats caused
            // by allies, trigger nothing.
            if (goBuffOwner.IsAlly(attacker) == false && goBuffOwner.IsAlly(target))
            {
                BattleProcessor.GetDungeonAccessor().GetLazyBehaviour().UseSkill(ownerGO, attacker, 0);     // 첫 번째 스킬을 사용한다.
            }

        }
    }
}
