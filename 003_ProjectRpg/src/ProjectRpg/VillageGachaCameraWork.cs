/*
 * Runs the gacha camera sequence: an Animation plus a chain of background cloud transitions on the
 * gacha camera's CameraShaderParameterBattle. Awake builds three cloud keyframes and two durations
 * from the clip length. Play shows the camera, resets its local transform, starts a coroutine that
 * blends each consecutive keyframe pair, and restarts the animation. Skip jumps the animation to
 * its end and then calls Finish, which parks the camera at a fixed local offset, stops the
 * blending and applies the last keyframe. Clear hides the camera.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace ProjectRpg
{
	public class VillageGachaCameraWork : MonoBehaviour
	{
		[SerializeField] private Animation m_myAnimation;
		[SerializeField] private Camera m_gachaCamera;
		private CameraShaderParameterBattle m_gachaCameraShaderParameterBattle;
		private Vector3 m_finishPos = new Vector3( 1.2f, 0f, 0f );
		public bool IsPlaying { get; private set; }
		private event System.Action OnActionEndGachaCameraWork;

		/// <summary>
		/// Cloud keyframes. This list holds one more entry than m_gachaCameraBgCloudAniTime,
		/// because each time is the length of one transition between neighbouring keyframes.
		/// </summary>
		private readonly List<CameraShaderParameterBattle.BGCloudAniData> m_gachaCameraBgCloudAniData = new List<CameraShaderParameterBattle.BGCloudAniData>();
		private readonly List<float> m_gachaCameraBgCloudAniTime = new List<float>();

		/// <summary>
		/// A new callback replaces any previous one. The coroutine is started by name so that
		/// FinishGachaCameraWork can stop it by the same name.
		/// </summary>
		public void Play( System.Action actionEndDungeonIntro = null )
		{
			OnActionEndGachaCameraWork = actionEndDungeonIntro;
			IsPlaying = true;

			m_gachaCamera.gameObject.SetActive( true );
			m_gachaCamera.transform.localPosition = Vector3.zero;
			m_gachaCamera.transform.localRotation = Quaternion.identity;
			StartCoroutine( "StartGachaCameraShaderParameterAnimation" );

			m_myAnimation.Rewind();
			m_myAnimation.Play();
		}

		/// <summary>
		/// Returns without finishing if there is no clip or no state for it.
		/// </summary>
		public void SkipGachaCameraWork()
		{
			if( m_myAnimation.clip == null )
				return;

			var aniState = m_myAnimation[ m_myAnimation.clip.name ];
			if( aniState == null )
				return;

			aniState.time = aniState.length;
			FinishGachaCameraWork();
		}

		/// <summary>
		/// The shader step runs only if Awake found the component. In that case the keyframe list
		/// is filled, so Last() has an element.
		/// </summary>
		public void FinishGachaCameraWork()
		{
			m_gachaCamera.transform.localPosition = m_finishPos;
			if( m_gachaCameraShaderParameterBattle != null ) {
				StopCoroutine( "StartGachaCameraShaderParameterAnimation" );
				m_gachaCameraShaderParameterBattle.StopBGCloudAniChange( m_gachaCameraBgCloudAniData.Last() );
			}
		}

		public void ClearGachaCameraWork()
		{
			m_gachaCamera.gameObject.SetActive( false );
		}

		/// <summary>
		/// Each transition finishes before the next one starts. For a 2 s clip, keyframe 0 blends
		/// to 1 over 1.8 s and then 1 blends to 2 over 0.4 s.
		/// </summary>
		private IEnumerator StartGachaCameraShaderParameterAnimation()
		{
			int countAniData = m_gachaCameraBgCloudAniData.Count;
			if( m_gachaCameraShaderParameterBattle == null || countAniData < 2 )
				yield break;

			for( int i = 0; i < countAniData - 1; i++ ) {
				yield return StartCoroutine( m_gachaCameraShaderParameterBattle.BGCloudAniChange(
					m_gachaCameraBgCloudAniData[ i ], m_gachaCameraBgCloudAniData[ i + 1 ], m_gachaCameraBgCloudAniTime[ i ] ) );
			}
		}

		private void CreateGachaCameraShaderParameterAniData()
		{
			m_gachaCameraBgCloudAniData.Clear();
			m_gachaCameraBgCloudAniTime.Clear();

			m_gachaCameraShaderParameterBattle = m_gachaCamera.GetComponent<CameraShaderParameterBattle>();

			if( m_gachaCameraShaderParameterBattle == null )
				return;

			// Falls back to 1 second when there is no clip state to read a length from.
			float length = 1f;

			if( m_myAnimation.clip != null ) {
				var aniState = m_myAnimation[ m_myAnimation.clip.name ];
				if( aniState != null ) {
					length = aniState.length;
				}
			}

			// Each keyframe starts from the component's current values. The first lightens the
			// shadow 30% toward white, the second darkens it 50% toward black, and the third
			// scales the colour animation down to 20%.
			var bgAni = new CameraShaderParameterBattle.BGCloudAniData( m_gachaCameraShaderParameterBattle );
			bgAni.BGCloudShadowColor = Color.Lerp( bgAni.BGCloudShadowColor, Color.white, 0.3f );
			m_gachaCameraBgCloudAniData.Add( bgAni );
			m_gachaCameraBgCloudAniTime.Add( length * 0.9f );

			bgAni = new CameraShaderParameterBattle.BGCloudAniData( m_gachaCameraShaderParameterBattle );
			bgAni.BGCloudShadowColor = Color.Lerp( bgAni.BGCloudShadowColor, Color.black, 0.5f );
			m_gachaCameraBgCloudAniData.Add( bgAni );
			m_gachaCameraBgCloudAniTime.Add( length * 0.2f );

			bgAni = new CameraShaderParameterBattle.BGCloudAniData( m_gachaCameraShaderParameterBattle );
			bgAni.BGCloudColorAniScale *= 0.2f;
			m_gachaCameraBgCloudAniData.Add( bgAni );

			DalnoTix.Assert( m_gachaCameraBgCloudAniData.Count == m_gachaCameraBgCloudAniTime.Count + 1, "m_gachaCameraBGCloudAniData Setting Error" );
		}

		/// <summary>
		/// Keyframes are built once, from the clip length at wake time.
		/// </summary>
		private void Awake()
		{
			CreateGachaCameraShaderParameterAniData();
		}
	}
}
