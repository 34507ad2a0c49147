/*
 * Makes a village hero wander between patrol positions with a NavMeshAgent. Initialize configures
 * or adds the agent, warps it to the first defence position from the patrol manager, resets the
 * animator, and schedules GoToNextPos after 3 to 5 seconds. GoToNextPos asks the manager for the
 * next position and sets the destination and the Move trigger. Update detects arrival within 0.3
 * units, resets the animator to idle and schedules the next hop. DestroyHero stops pending timers
 * and removes the agent, after which each step returns early.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ProjectRpg
{
	public class VillageHeroComponent : MonoBehaviour
	{
		private const float DelayNextMin = 3.0f;
		private const float DelayNextMax = 5.0f;

		[SerializeField]
		private VillagePatrolManager m_patrolManager;

		private NavMeshAgent m_agent;
		private Animator m_animator;
		private bool m_isMoving = false;
		private int m_curAreaIndex = -1;
		private Transform m_curTargetPos = null;

		public void Initialize( VillagePatrolManager patrolManager )
		{
			m_patrolManager = patrolManager;
			
			m_animator = GetComponent<Animator>();

			m_agent = GetComponent<NavMeshAgent>();
			if( m_agent == null ) {
				m_agent = gameObject.AddComponent<NavMeshAgent>();
			}
			m_agent.baseOffset = 0f;
			m_agent.height = 2.0f;
			m_agent.radius = 0.5f;
			m_agent.speed = 3.5f;
			m_agent.angularSpeed = 360.0f;
			m_agent.acceleration = 8.0f;
			m_agent.stoppingDistance = 0.0f;
			m_agent.autoBraking = true;
			m_agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
			m_agent.autoTraverseOffMeshLink = false;
			m_agent.autoRepath = true;

			m_isMoving = false;
			m_curAreaIndex = -1;
			m_curTargetPos = null;

			SetFirstPosition();
		}

		public void DestroyHero()
		{
			StopAllCoroutines();

			if( m_agent != null ) {
				Destroy( m_agent );
				m_agent = null;
			}
		}

		private void SetFirstPosition()
		{
			if( m_agent == null ) {
				return;
			}

			// The manager also reports the area index. If the position is null, the agent stays
			// where it is, but a move is still scheduled.
			m_curTargetPos = m_patrolManager.GetFirstDefencePosition( out m_curAreaIndex );
			if( m_curTargetPos != null ) {
				m_agent.Warp( m_curTargetPos.position );
			}

			m_isMoving = false;
			ResetAnimator();

			StartCoroutine( CoroutineUtil.DelayStart( Random.Range( DelayNextMin, DelayNextMax ), GoToNextPos ) );
		}

		private void GoToNextPos()
		{
			if( m_agent == null ) {
				return;
			}

			int nextAreaIndex;
			Transform nextTargetPos;
			if( m_curTargetPos == null || m_curAreaIndex < 0 ) {
				nextTargetPos = m_patrolManager.GetFirstDefencePosition( out nextAreaIndex );
			}
			else {
				nextTargetPos = m_patrolManager.GetNextDefencePosition( m_curAreaIndex, out nextAreaIndex );
			}

			// If the manager returns nothing or the same transform, the hero stays put and retries
			// after another 3 to 5 second delay.
			if( nextTargetPos != null && m_curTargetPos != nextTargetPos ) {
				m_curTargetPos = nextTargetPos;
				m_curAreaIndex = nextAreaIndex;

				m_isMoving = true;
				m_animator.SetTrigger( "Move" );

				m_agent.destination = m_curTargetPos.position;
			}
			else {
				StartCoroutine( CoroutineUtil.DelayStart( Random.Range( DelayNextMin, DelayNextMax ), GoToNextPos ) );
			}
		}

		/// <summary>
		/// Clears every bool and pending trigger, so a stale Move trigger cannot fire, then forces
		/// idle. Float and int parameters are left as they are.
		/// </summary>
		private void ResetAnimator()
		{
			foreach( var parameter in m_animator.parameters ) {
				switch( parameter.type ) {
				case AnimatorControllerParameterType.Bool:
					m_animator.SetBool( parameter.name, false );
					break;

				case AnimatorControllerParameterType.Trigger:
					m_animator.ResetTrigger( parameter.name );
					break;
				}
			}

			m_animator.SetTrigger( "ForceIdle" );
		}

		private void Update()
		{
			if( m_agent == null || m_curTargetPos == null ) {
				return;
			}

			// The pathPending check keeps a fresh path from counting as arrival before it is
			// computed. Clearing m_isMoving makes arrival handled only once per hop.
			if( m_isMoving && !m_agent.pathPending && m_agent.remainingDistance < 0.3f ) {
				m_isMoving = false;
				ResetAnimator();

				StartCoroutine( CoroutineUtil.DelayStart( Random.Range( DelayNextMin, DelayNextMax ), GoToNextPos ) );
			}
		}
	}
}
