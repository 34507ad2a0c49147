/*
 * When leaving the hurt state, clears the stun animator parameter if the character is dead. Does
 * nothing without a battle component.
 */
using UnityEngine;

namespace ProjectRpg
{
    public class CharacterBehaviourHurt : CharacterBehaviour
    {
        override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (BattleComp == null)
            {
                return;
            }

            if (BattleComp.IsDead)
            {
                animator.SetBool(GameConstant.Parameter.StunHashID, false);
            }
        }
    }
}
