/*
 * Plays a dungeon's intro camera move and then hands the camera back. Initialize must run first to
 * bind the target camera, the Animation component and the timer callbacks. Play picks a clip,
 * parents the camera under this object and starts the animation. An event at the clip's end calls
 * OnFinishedAnimation, which starts a timer that blends the camera from the last animated pose
 * back to the saved one. OnFinishedEndLerp then restores parent and pose and fires the caller's
 * callback, and Update ticks that timer every frame.
 */
using System;
using UnityEngine;

namespace ProjectRpg
{
    public class DungeonIntroCamera : MonoBehaviour
    {
        // 던전 인트로 연출 타입
        public enum IntroType
        {
            /// <summary>
            /// Values double as indices into m_animationClips, so the inspector array must follow
            /// this order, and HellGate needs index 8 to be present.
            /// </summary>
            Scenario,          // 시나리오 던전. Sp_Str_01_HpSkilltoEffectPosition(디폴트)
            Boss,              // 시나리오 보스 던전. Sp_Str_01_HpSkilltoEffectPosition(광각)
            Dimension,         // 차원 던전.          Sp_In_022_VertigoCameraMove
            DimensionBoss,     // 차원 보스 던전.      Sp_In_023_VertigoCameraMoveHigh
            TrialEnd,          // 시련 던전. 테스트용  Sp_Str_01_HpSkilltoEffectPosition(광각)  SO_TD_Neutral_DungeonIntro_DOCall
			Secret,            // 비밀 던전
			Arena,             // 아레나 던전          SP_In_ArenaPortal
			GuildDungeon,      // 길드 던전。Sp_Str_01_HpSkilltoEffectPosition(광각) SO_TD_Neutral_DungeonIntro_DOCall
			HellGate,          // 지옥문 던전
		}
		// 인트로 최종 연출 시간
		private const float EndLerpTime = 1.0f;
		
		/// <summary>
		/// Indexed by IntroType.
		/// </summary>
		[SerializeField]	private AnimationClip[]	m_animationClips;
		/// <summary>
		/// Seconds spent blending back from the animation's last frame; defaults to EndLerpTime, 1
		/// second.
		/// </summary>
		[SerializeField]	private float			m_endLerpDuration = EndLerpTime;

		/// <summary>
		/// Saved by Play and restored by OnFinishedEndLerp.
		/// </summary>
		private Vector3			m_originCameraPos;
		private Quaternion		m_originCameraRot;
		private Transform		m_originCameraParent;

		private Vector3			m_animationLastFramePos;
		private Quaternion		m_animationLastFrameRot;

		private Animation       m_myAnimation;
		private Transform		m_cameraTransform;
		private Timer			m_endLerpTimer = new Timer();
		
		// AnimationClip 을 강제로 지정할때 사용.
		// !!!사용하지 않을 경우 null 할당 필수!!!
		private AnimationClip        m_directSelectionAnimationClip = null;
		// 던전 인트로 연출이 끝난 후 호출해야 하는 코드가 있으면 그곳에 참조할 delegate 구조를 가진다.
		// 인트로 연출이 끝났을 때 (OnFinishedEndLerp 호출시) 호출된다.
		private event Action OnActionEndDungeonIntro;

		// 연출중에 있는지 체크용 프로퍼티
		public bool IsPlaying { get; private set; }

		public void Initialize(Camera targetCamera, AnimationClip directSelectionAnimationClip)
		{
			m_cameraTransform = targetCamera.transform;
			// 인트로 연출 Clip 강제 지정시 사용
			m_directSelectionAnimationClip = directSelectionAnimationClip;
			m_myAnimation = GetComponent<Animation>();

			m_endLerpTimer.SetUpdateDelegate(OnUpdateEndLerp);
			m_endLerpTimer.SetFinishDelegate(OnFinishedEndLerp);
		}

        /// <summary>
        /// Returns false with nothing changed when no clip is found. Otherwise it replaces any
        /// earlier callback, saves the camera's pose and parent, and snaps the camera to this
        /// object's origin so the clip moves it as a child.
        /// </summary>
        public bool Play(DungeonData dungeonData, bool isBossStage, Action actionEndDungeonIntro = null)
        {
            var animationClip = GetAnimationClip(dungeonData, isBossStage);
            if (animationClip == null)
                return false;

            OnActionEndDungeonIntro = actionEndDungeonIntro;
            IsPlaying = true;
            SaveCameraToOrigin();

            m_cameraTransform.SetParent(transform);
            m_cameraTransform.localPosition = Vector3.zero;
            m_cameraTransform.localRotation = Quaternion.identity;

            // Keeps only one clip on the Animation component at a time.
            if (m_myAnimation.clip != null)
            {
                m_myAnimation.RemoveClip(m_myAnimation.clip);
            }
            // The end event is written into the clip asset itself, and only while the clip has no
            // events, so it is added once per clip. A clip that already has events gets none, and
            // then the blend back starts only if one of its own events calls OnFinishedAnimation.
            if (Application.isPlaying == true && animationClip.events.Length == 0)
            {
                AnimationEvent ae = new AnimationEvent();
                ae.time = animationClip.length;
                ae.functionName = "OnFinishedAnimation";
                animationClip.AddEvent(ae);
            }
            m_myAnimation.AddClip(animationClip, animationClip.name);
            m_myAnimation.clip = animationClip;
            m_myAnimation.Play(animationClip.name);

            // 보스가 등장할 때 잔상 이펙트 때문에 메인 카메라에서 해당 레이어를 빼줌
            if (Camera.main != null)
                Camera.main.cullingMask &= ~(1 << 19);

			return true;
		}
		
		private void SaveCameraToOrigin()
		{
			m_originCameraPos = m_cameraTransform.position;
			m_originCameraRot = m_cameraTransform.rotation;
			m_originCameraParent = m_cameraTransform.parent;

			DalnoTix.Log("OriginCamera : Pos("+m_originCameraPos.ToString("F4")+"), Rot("+m_originCameraRot.ToString("F4")+")");
		}
		
		/// <summary>
		/// Called by the clip's end event; the final animated pose becomes the start of the blend.
		/// </summary>
		private void OnFinishedAnimation()
		{
			m_animationLastFramePos = m_cameraTransform.position;
			m_animationLastFrameRot = m_cameraTransform.rotation;
			
			m_endLerpTimer.Start(m_endLerpDuration);
		}
		
		/// <summary>
		/// The rate is clamped to 0–1, so a rate of 0.5 puts the camera halfway in both position
		/// and rotation. Both are set in world space while the camera is still parented here.
		/// </summary>
		private void OnUpdateEndLerp()
		{
			float rate = m_endLerpTimer.TimeRate;			
			m_cameraTransform.position = Vector3.Lerp(m_animationLastFramePos, m_originCameraPos, Mathf.Clamp01(rate) );
			m_cameraTransform.rotation = Quaternion.Slerp(m_animationLastFrameRot, m_originCameraRot, Mathf.Clamp01(rate) );
		}
		
		/// <summary>
		/// Sets the exact saved pose after the blend, puts layer 19 back into the main camera's
		/// culling mask that Play removed, then calls the callback once and clears it.
		/// </summary>
		private void OnFinishedEndLerp()
		{
			IsPlaying = false;
			m_cameraTransform.SetParent(m_originCameraParent);
			m_cameraTransform.position = m_originCameraPos;
			m_cameraTransform.rotation = m_originCameraRot;

            // 보스 잔상 이펙트를 다시 메인 카메라에서 보이도록
            if (Camera.main != null)
                Camera.main.cullingMask |= (1 << 19);

			if (OnActionEndDungeonIntro != null)
			{
				OnActionEndDungeonIntro();
				OnActionEndDungeonIntro = null;
			}
		}
		
		/// <summary>
		/// A forced clip wins over everything else. The arena world is checked before any world
		/// data lookup, and missing world data falls back to Scenario. Example: a non-boss stage in
		/// a Trial world picks Dimension, index 2, unless the dungeon is in SaturdayWorld, which
		/// picks DimensionBoss instead.
		/// </summary>
		private AnimationClip GetAnimationClip(DungeonData dungeonData, bool isBossStage)
		{
            // 만약 연출에 사용될 애니메이션 클립을 강제로 지정되면 항상 그 클립을 재생한다.
            if (m_directSelectionAnimationClip != null)
            {
                return m_directSelectionAnimationClip;
            }
			//최종결전 (아레나 월드)
			if (dungeonData.WorldID == WorldID.ArenaWorld)
			{
			    return m_animationClips[(int)IntroType.Arena];
			}

			WorldData worldData = Singleton<GameData>.Instance.GetWorldData(dungeonData.WorldID);
			if (worldData == null)
				return m_animationClips[(int)IntroType.Scenario];

            if (isBossStage)
            {
                switch (worldData.WorldType)
                {
                    case WorldType.DayOfWeek:
                    case WorldType.Event:
                    case WorldType.Devil:
                        return m_animationClips[(int)IntroType.DimensionBoss];

                    case WorldType.Trial:
                        return m_animationClips[(int)IntroType.TrialEnd];

					case WorldType.Secret:
						return m_animationClips[(int)IntroType.Secret];
					case WorldType.GuildDungeon:
						return m_animationClips[(int)IntroType.GuildDungeon];

                    default:
                        return m_animationClips[(int)IntroType.Boss];
                }
            }
            else
            {
                switch (worldData.WorldType)
                {
                    case WorldType.Scenario:
						if (worldData.ID == WorldID.HellGateWorld01)
						{
							return m_animationClips[(int)IntroType.HellGate];
						}
						else
							return m_animationClips[(int)IntroType.Scenario];
						
                    case WorldType.DayOfWeek:
                    case WorldType.Event:
                    case WorldType.Trial:
                    case WorldType.Devil:
						{
							//토요일 신규 던전이면 최종결전 연출을 가지고 간다.
							if (dungeonData.WorldID == WorldID.SaturdayWorld)
							{
								return m_animationClips[(int)IntroType.DimensionBoss];								
							}
							return m_animationClips[(int)IntroType.Dimension];
						}
                    case WorldType.Secret:
                        return m_animationClips[(int)IntroType.Secret];
					case WorldType.GuildDungeon:
						return m_animationClips[(int)IntroType.GuildDungeon];
                    default:
                        return m_animationClips[(int)IntroType.Scenario];
                }
            }
        }

        /// <summary>
        /// Advances the end-lerp timer each frame; the timer's delegates do the blending and the
        /// hand-back.
        /// </summary>
        private void Update()
        {
            m_endLerpTimer.Update(Time.deltaTime);
        }
    }
}
