/*
 * Forwards the skill state's enter, update and exit callbacks to the battle component. Each
 * callback is skipped when no component is set.
 */
using UnityEngine;

namespace ProjectRpg
{
    public class CharacterBehaviourSkill : CharacterBehaviour
    {
        private Vector3 m_position;

        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (BattleComp == null)
            {
                return;
            }

            BattleComp.OnSkillStateEnter();
        }

        override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (BattleComp == null)
            {
                return;
            }

            // Passes the animator and the state info, so the component can read values such as
            // normalized time each frame.
            BattleComp.OnSkillStateUpdate(animator, stateInfo);
        }

        override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (BattleComp == null)
            {
                return;
            }

            BattleComp.OnSkillStateExit();
        }
    }
}
