/*
 * Starts the death process from the idle state once the battle component reports the character
 * dead. OnStateEnter only checks for a missing component.
 */
using UnityEngine;

namespace ProjectRpg
{
    public class CharacterBehaviourIdle : CharacterBehaviour
    {
        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (BattleComp == null)
            {
                return;
            }
        }

        override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (BattleComp == null)
            {
                return;
            }

            // Checked every frame the state is active. IsStartDeathProcess keeps StartDeathProcess
            // from being called again once it has begun.
            if (BattleComp.IsDead && !BattleComp.IsStartDeathProcess)
            {
                BattleComp.StartDeathProcess();
            }
        }
    }
}
