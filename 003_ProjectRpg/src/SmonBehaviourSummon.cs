using UnityEngine;

public class SmonBehaviourSummon : SmonBehaviour
{
    /// <summary>
    /// The behaviour instance survives state re-entry, so this flag must be reset through Init
    /// before each summon.
    /// </summary>
    private bool m_isStateEntered;

    override public void Init()
    {
        m_isStateEntered = false;
    }

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (SmonComp == null)
        {
            return;
        }

        DalnoTix.Log(Time.time + ". SmonBehaviourSummon OnStateEnter : normalizedTime(" + stateInfo.normalizedTime + ") : m_isStateEntered(" + m_isStateEntered + ")");

        // 최초 상태 진입할 때만 이벤트 넘겨줌.
        if (!m_isStateEntered)
        {
            m_isStateEntered = true;
            SmonComp.OnSkillStateEnter();
        }
    }

    // OnStateUpdate is called at end of frame while the state is active
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (SmonComp == null)
        {
            return;
        }

        SmonComp.OnSkillStateUpdate(animator, stateInfo);
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (SmonComp == null)
        {
            return;
        }

        DalnoTix.Log(Time.time + ". SmonBehaviourSummon OnStateExit : normalizedTime(" + stateInfo.normalizedTime + ")");

        // 재생이 완전히 종료되었을 때만 이벤트 넘겨줌
        if (stateInfo.normalizedTime < 1f)
        {
            return;
        }

        SmonComp.OnSkillStateExit();
    }
}
