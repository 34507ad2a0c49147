/*
 * When the animator leaves this state, tells the battle component that the event action state
 * ended. Does nothing without a component.
 */
using UnityEngine;

namespace ProjectRpg
{
    public class CharacterBehaviourEventAction : CharacterBehaviour
    {
        override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (BattleComp == null)
            {
                return;
            }

            BattleComp.OnEventActionStateExist();
        }
    }
}
