/*
 * Pans and zooms a camera over a village on the XZ plane. Move, Zoom and SetMoveTargetPosition
 * only record a request, and Update applies it each frame, moving first and then zooming. A move
 * shifts a target position that is clamped to a movable rectangle plus a margin, and the transform
 * eases toward that target with Vector3.SmoothDamp. When no input arrives and the camera sits
 * outside the rectangle without its margin, it is eased back inside. Zooming changes the field of
 * view within a range, interpolates the rectangle between its zoomed-out and zoomed-in bounds, and
 * rescales the pan speed.
 */
using System;
using UnityEngine;

namespace ProjectRpg
{
	public class VillageCamera : MonoBehaviour
	{
		[SerializeField]
		private float m_moveSpeed;
		[SerializeField]
		private float m_moveSpeedInZoomIn;
		[SerializeField]
		private float m_moveSpeedInZoomOut;
		[SerializeField]
		private Vector2 m_maxMoveVelocity;

		[SerializeField]
		private float m_screenToWorldPointDepth = 140f;

		/// <summary>
		/// Position the transform eases toward. Input changes only x and z; y keeps the camera's
		/// height.
		/// </summary>
		private Vector3 m_moveTargetPosition;
		/// <summary>
		/// Holds the negated input of the last Move call. MoveUpdate uses it once and then zeroes
		/// it, so panning continues only while Move is called every frame.
		/// </summary>
		private Vector2 m_moveVelocity;
		private Vector3 m_smoothDampVelocity = Vector3.zero;
		[SerializeField]
		private float m_smoothDampTime                  = 0.0f;
		private float m_moveTargetSmoothDampTime        = 0.03f;
		/// <summary>
		/// Units per second for pulling the camera back inside the area. At 60 fps this is 1500 /
		/// 60 = 25 units per frame.
		/// </summary>
		private Vector2 m_comebackVelocity              = new Vector2( 1500f, 1500f );
		private float m_comebackSmoothDampTime          = 0.15f;
		/// <summary>
		/// Largest absolute clamped input per axis since the last ResetToOriginData.
		/// </summary>
		private Vector2 m_maxVelocity                   = Vector2.zero;

		/// <summary>
		/// Each Vector2 stores a min in x and a max in y. m_movableX and m_movableZ are
		/// interpolated between the ZoomOut and ZoomIn pairs.
		/// </summary>
		[SerializeField] private Vector2 m_movableXZoomOut;
		[SerializeField] private Vector2 m_movableZZoomOut;
		[SerializeField] private Vector2 m_movableXZoomIn;
		[SerializeField] private Vector2 m_movableZZoomIn;
		/// <summary>
		/// Widens the limits used for input, so a drag can overshoot the area; the comeback branch
		/// of MoveUpdate then pulls the camera back to the unwidened edge.
		/// </summary>
		[SerializeField] private float m_moveAreaMargin;

		[SerializeField] private bool m_isControll = false;

		[SerializeField]
		private float m_zoomSpeed;
		[SerializeField]
		private Vector2 m_zoomRange;
		/// <summary>
		/// Field-of-view change per second requested for the current frame. ZoomUpdate consumes it
		/// and sets it back to zero.
		/// </summary>
		private float m_zoomControlValue = 0f;

		private Vector3 m_originPosition;
		private float m_originFieldOfView;

		private bool m_isMoveToTarget;
		private Vector2 m_movableX;
		private Vector2 m_movableZ;

		private Action OnCompleteMoveToTarget;

		/// <summary>
		/// Looks up the Camera component again on each access.
		/// </summary>
		public Camera TargetCamera { get { return this.GetComponent<Camera>(); } }

		/// <summary>
		/// Restores the state captured in Start. The movable area returns to the zoom-out bounds,
		/// which match the restored field of view.
		/// </summary>
		public void ResetToOriginData()
		{
			m_isControll = false;
			m_maxVelocity = Vector2.zero;
			m_smoothDampVelocity = Vector3.zero;
			m_zoomControlValue = 0f;
			m_moveTargetPosition = m_originPosition;
			this.transform.position = m_originPosition;
			this.TargetCamera.fieldOfView = m_originFieldOfView;

			m_movableX = m_movableXZoomOut;
			m_movableZ = m_movableZZoomOut;
		}

		/// <summary>
		/// Each axis is clamped to m_maxMoveVelocity and keeps its sign. For example, with a max of
		/// (10, 10), an input of (-25, 4) becomes (-10, 4).
		/// </summary>
		public void Move( Vector2 velocity )
		{
			m_isControll = true;

			if( Mathf.Abs( velocity.x ) > m_maxMoveVelocity.x ) {
				velocity.x = Mathf.Sign( velocity.x ) * m_maxMoveVelocity.x;
			}
			
			if( Mathf.Abs( velocity.y ) > m_maxMoveVelocity.y ) {
				velocity.y = Mathf.Sign( velocity.y ) * m_maxMoveVelocity.y;
			}

			// The stored value is negated, so the view moves opposite to the drag: (-10, 4) is
			// stored as (10, -4).
			m_moveVelocity = velocity * -1;

			if( m_maxVelocity.x < Mathf.Abs( velocity.x ) ) {
				m_maxVelocity.x = Mathf.Abs( velocity.x );
			}

			if( m_maxVelocity.y < Mathf.Abs( velocity.y ) ) {
				m_maxVelocity.y = Mathf.Abs( velocity.y );
			}
		}

		/// <summary>
		/// A negative delta narrows the field of view, which zooms in.
		/// </summary>
		public void ZoomIn() { this.Zoom( -m_zoomSpeed ); }
		public void ZoomOut() { this.Zoom( m_zoomSpeed ); }
		public void Zoom( float delta )
		{
			m_zoomControlValue = delta;
		}

		/// <summary>
		/// targetPos.x maps to world x and targetPos.y maps to world z. The target is clamped with
		/// the margin, and the callback fires once, when the transform reaches the target.
		/// </summary>
		public void SetMoveTargetPosition( Vector2 targetPos, Action completeMoveToTarget = null )
		{
			m_moveTargetPosition = this.transform.position;
			m_moveTargetPosition.x = targetPos.x;
			m_moveTargetPosition.z = targetPos.y;
			CheckMoveTargetPositionLimit();

			m_isMoveToTarget = true;
			OnCompleteMoveToTarget = completeMoveToTarget;
		}

		/// <summary>
		/// The smoothing time starts at the default, switches to the comeback time when outside the
		/// area, and is overridden by the move-to-target time.
		/// </summary>
		private void MoveUpdate( float deltaTime )
		{
			float smoothDampTime = m_smoothDampTime;
			
			if( m_isControll ) {
				if( m_moveVelocity != Vector2.zero ) {
					// Offset equals the negated input times the frame time times the
					// zoom-dependent speed.
					Vector2 movement = m_moveVelocity * deltaTime * m_moveSpeed;
					m_moveTargetPosition.x += movement.x;
					m_moveTargetPosition.z += movement.y;

					CheckMoveTargetPositionLimit();
					m_moveVelocity = Vector2.zero;
				}
			}
			else if( this.transform.position.x < m_movableX.x || this.transform.position.x > m_movableX.y ||
				this.transform.position.z < m_movableZ.x || this.transform.position.z > m_movableZ.y ) {

				// This branch runs only on frames without input. Each axis moves toward its
				// nearest edge by at most the comeback velocity times the frame time, and it never
				// passes the edge. For example, with x = -30, a minimum of -20 and a step of 25,
				// the result is -5, which is not below -20, so the target becomes -20.
				smoothDampTime = m_comebackSmoothDampTime;

				m_moveTargetPosition = this.transform.position;

				if( this.transform.position.x < m_movableX.x ) {
					float move = m_comebackVelocity.x * deltaTime;
					float result = this.transform.position.x + move;
					m_moveTargetPosition.x = result < m_movableX.x ? result : m_movableX.x;
				}
				else if( this.transform.position.x > m_movableX.y ) {
					float move = m_comebackVelocity.x * deltaTime;
					float result = this.transform.position.x - move;
					m_moveTargetPosition.x = result > m_movableX.y ? result : m_movableX.y;
				}

				if( this.transform.position.z < m_movableZ.x ) {
					float move = m_comebackVelocity.y * deltaTime;
					float result = this.transform.position.z + move;
					m_moveTargetPosition.z = result < m_movableZ.x ? result : m_movableZ.x;
				}
				else if( this.transform.position.z > m_movableZ.y ) {
					float move = m_comebackVelocity.x * deltaTime;
					float result = this.transform.position.z - move;
					m_moveTargetPosition.z = result > m_movableZ.y ? result : m_movableZ.y;
				}
			}

			// A target set through SetMoveTargetPosition takes priority over both the default and
			// the comeback smoothing times.
			if( m_isMoveToTarget ) {
				smoothDampTime = m_moveTargetSmoothDampTime;
			}

			// Vector3 == in Unity is an approximate comparison. Once SmoothDamp settles close
			// enough, the move-to-target flag clears and the callback runs once and is then
			// dropped.
			if( m_moveTargetPosition != this.transform.position ) {
				this.transform.position  = Vector3.SmoothDamp( this.transform.position, m_moveTargetPosition, ref m_smoothDampVelocity, smoothDampTime );
			}
			else {
				m_isMoveToTarget = false;
				if( OnCompleteMoveToTarget != null ) {
					OnCompleteMoveToTarget();
					OnCompleteMoveToTarget = null;
				}
			}

			// Cleared each frame so that the comeback only starts on frames where Move was not
			// called.
			m_isControll = false;
		}
		
		private void ZoomUpdate( float deltaTime )
		{
			if( !Mathf.Approximately( m_zoomControlValue, 0 ) ) {

				// The change is scaled by frame time and clamped to m_zoomRange, where x is the
				// narrowest and y the widest field of view.
				float delta                       = m_zoomControlValue * deltaTime;
				float currentFieldOfView          = this.TargetCamera.fieldOfView;
				float result                      = Mathf.Clamp( currentFieldOfView + delta, m_zoomRange.x, m_zoomRange.y );
				this.TargetCamera.fieldOfView = result;

				m_zoomControlValue = 0f;

				// The area is recomputed only below the original field of view. rate goes from 0
				// at the original field of view to 1 at m_zoomRange.x. For example, with an
				// original of 60, a minimum of 30 and a current 45, rate is 0.5 and each bound
				// sits halfway between its two sets.
				if( this.TargetCamera.fieldOfView < m_originFieldOfView ) {
					float rate = ( m_originFieldOfView - this.TargetCamera.fieldOfView ) / ( m_originFieldOfView - m_zoomRange.x );

					m_movableX.x = Mathf.Lerp( m_movableXZoomOut.x, m_movableXZoomIn.x, rate );
					m_movableX.y = Mathf.Lerp( m_movableXZoomOut.y, m_movableXZoomIn.y, rate );

					m_movableZ.x = Mathf.Lerp( m_movableZZoomOut.x, m_movableZZoomIn.x, rate );
					m_movableZ.y = Mathf.Lerp( m_movableZZoomOut.y, m_movableZZoomIn.y, rate );
				}

				// Pan speed follows the new field of view.
				SetMoveSpeedByFieldOfView();
			}
		}

		/// <summary>
		/// Clamps only the x and z of the target, with the margin included by default.
		/// </summary>
		private void CheckMoveTargetPositionLimit( bool isAllowMargin = true )
		{
			float minX;
			float maxX;

			float minZ;
			float maxZ;

			GetMovablePositionLimit( out minX, out maxX, out minZ, out maxZ, isAllowMargin );

			m_moveTargetPosition.x = Mathf.Clamp( m_moveTargetPosition.x, minX, maxX );
			m_moveTargetPosition.z = Mathf.Clamp( m_moveTargetPosition.z, minZ, maxZ );
		}

		/// <summary>
		/// Returns false as soon as either axis falls outside the limits.
		/// </summary>
		private bool IsPositionInMovableArea( Vector3 position, bool isAllowMargin = true )
		{
			float minX;
			float maxX;

			float minZ;
			float maxZ;

			GetMovablePositionLimit( out minX, out maxX, out minZ, out maxZ, isAllowMargin );

			if( position.x < minX || position.x > maxX || position.z < minZ || position.z > maxZ ) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Subtracts the margin from the minimums and adds it to the maximums when isAllowMargin is
		/// true.
		/// </summary>
		private void GetMovablePositionLimit( out float minX, out float maxX, out float minZ, out float maxZ, bool isAllowMargin = true )
		{
			minX = m_movableX.x;
			maxX = m_movableX.y;

			minZ = m_movableZ.x;
			maxZ = m_movableZ.y;

			if( isAllowMargin ) {
				minX += -m_moveAreaMargin;
				maxX += m_moveAreaMargin;

				minZ += -m_moveAreaMargin;
				maxZ += m_moveAreaMargin;
			}
		}

		/// <summary>
		/// The position and field of view the scene starts with become the state that
		/// ResetToOriginData restores.
		/// </summary>
		private void Start()
		{
			m_originPosition = this.transform.position;
			m_originFieldOfView = this.TargetCamera.fieldOfView;

			m_moveTargetPosition = m_originPosition;

			m_movableX = m_movableXZoomOut;
			m_movableZ = m_movableZZoomOut;
			SetMoveSpeedByFieldOfView();
		}

		/// <summary>
		/// Move runs before zoom, so area bounds changed by a zoom take effect in the next frame's
		/// move.
		/// </summary>
		private void Update()
		{
			MoveUpdate( Time.deltaTime );
			ZoomUpdate( Time.deltaTime );
		}

		/// <summary>
		/// rate is 0 when fully zoomed in and 1 when fully zoomed out. For example, with a range of
		/// 30 to 60 and a field of view of 45, the speed is halfway between the two speeds.
		/// </summary>
		private void SetMoveSpeedByFieldOfView()
		{
			float rate = ( this.TargetCamera.fieldOfView - m_zoomRange.x ) / ( m_zoomRange.y - m_zoomRange.x );
			m_moveSpeed = Mathf.Lerp( m_moveSpeedInZoomIn, m_moveSpeedInZoomOut, rate );
		}
	}
}
