/*
 * Plays an animated camera move for a skill. OnEnter picks a clip: the per-skill entry in
 * ClipInfos, or, for the All play type, a common clip chosen by target type, single-target flag
 * and skill length. It then places the shared "ActionCamera" rig at the battle object, saves the
 * camera's pose and parent, and parents the camera under the animated child. The caller feeds
 * OnUpdate the skill's normalized time: it blends in over the first tenth, follows the clip and
 * the object's forward motion, and blends back over the last tenth. LateUpdate jumps over listed
 * frames, and OnExit puts the camera back. SetCamera and SetPlayType must come before OnEnter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ProjectRpg
{
	public class SkillCamera : MonoBehaviour
	{
		[Serializable]
		public class ClipInfo
		{
			public AnimationClip    AnimationClip;
			/// <summary>
			/// Frame numbers to jump over. While the clip time lies in [f-1, f) frames for a listed
			/// f, LateUpdate moves it to frame f+2.
			/// </summary>
			public List<int>        SkipFrames;
			/// <summary>
			/// These two flags switch the blend from the saved pose into the clip, and back out of
			/// it, on and off.
			/// </summary>
			public bool             IsEnterLerp;
			public bool             IsExitLerp;
		}

		public List<ClipInfo>   ClipInfos;
		
		private BattleObjectComponent   m_battleObjectComponent;

		/// <summary>
		/// Camera pose before the skill, written by SaveCameraToOrigin and read by the blends and
		/// the restore.
		/// </summary>
		private Vector3                 m_originCameraPos   = Vector3.zero;
		private Quaternion              m_originCameraRot;
		/// <summary>
		/// Camera pose captured once, just past normalized time 0.9, as the start of the exit
		/// blend.
		/// </summary>
		private Vector3                 m_animationLastFramePos = Vector3.zero;
		private Quaternion              m_animationLastFrameRot;
		private Transform               m_originCameraParent;

		private Transform   m_rootTransform;
		private Transform   m_animationTransform;
		private Transform   m_cameraTransform;

		private Animation   m_myAnimation;
		
		/// <summary>
		/// The battle object's forward at OnEnter; UpdateSkill projects the object's movement onto
		/// it.
		/// </summary>
		private Vector3     m_targetDir = Vector3.zero;

		private ClipInfo    m_playingClipInfo;

		/// <summary>
		/// Seconds per clip frame, 1 / frameRate; 30 fps gives about 0.0333.
		/// </summary>
		private float   m_frameToSec    = 0f;
		private bool    m_isPrevPlaying = false;

		private int m_originMask;
		private CameraClearFlags    m_originCameraClearFlags;
		private Color               m_originBackgroundColor;

		private CommonSkillCameraInfo m_commonSkillCameraInfo;
		private SkillCameraPlayRule.PlayType m_playType = SkillCameraPlayRule.PlayType.None;

		/// <summary>
		/// The camera sits turned 180 degrees about the animated child's up axis, so it faces
		/// opposite to that child's forward.
		/// </summary>
		private const float Rotate = 180f;

		/// <summary>
		/// One-shot guards reset by each OnEnter, so the snap after the enter blend and the exit
		/// capture happen once per play.
		/// </summary>
		private bool m_isCalledExitEnterLerp;
		private bool m_isCalledEnterExitLerp;

		/// <summary>
		/// Set by a successful OnEnter and reset by OnEnter's failure paths or Clear; OnExit leaves
		/// it set.
		/// </summary>
		public bool IsUse
		{
			get; 
			private set;
		}

		public void Clear()
		{
			IsUse = false;
		}

		public bool IsExistClip(int skillIndex)
		{
			// True only for an in-range index whose entry has a clip.
			return 0 <= skillIndex && skillIndex < ClipInfos.Count && ClipInfos[skillIndex].AnimationClip != null;
		}

		public void LoadCommonSkillCamera()
		{
			m_commonSkillCameraInfo = ResourceManager.LoadAssetPool<CommonSkillCameraInfo>("CommonSkillCameraInfo");
		}

		public void SetPlayType(SkillCameraPlayRule.PlayType type)
		{
			m_playType = type;
		}

		public bool OnEnter(BattleObjectComponent battleComp, SkillTargetType targetType, bool isSingleTarget)
		{
			IsUse = false;
			if (m_playType == SkillCameraPlayRule.PlayType.None || battleComp == null )
			{
				if(battleComp == null)
				{
					DalnoTix.LogError("SkillCamera.OnEnter : battleComp is null.",true);
					ErrorReportManager.Instance().SetExtraLog(ExtraLogType.GameClient, 0, "SkillCamera.OnEnter : battleComp is null.");
				}
				return false;
			}
			
			m_battleObjectComponent = battleComp;

			int skillIndex = m_battleObjectComponent.SkillIndex;

			// Empty means the index is past the list or its entry has no clip; only the All play
			// type then falls back to the common clip, and Custom gives up.
			bool isEmpty = ClipInfos.Count <= skillIndex || ClipInfos[skillIndex].AnimationClip == null;
			if (isEmpty)
			{
				if (m_playType == SkillCameraPlayRule.PlayType.All )
				{
					if (m_commonSkillCameraInfo == null)
					{
						DalnoTix.LogError("SkillCamera.OnEnter : battleComp is null.", true);
						return false;
					}

					m_playingClipInfo = m_commonSkillCameraInfo.GetClipInfo(targetType, isSingleTarget, m_battleObjectComponent.GetSkillLength());

					if (m_playingClipInfo == null || m_playingClipInfo.AnimationClip == null)
					{
						m_playingClipInfo = null;
						return false;
					}
				}
				else
				{
					return false;
				}
			}
			else
			{
				m_playingClipInfo = ClipInfos[skillIndex];
				DalnoTix.Log ("Play Owner Skill[" + skillIndex + "] Camera.", false);				
			}

			
			IsUse = true;

			m_isCalledExitEnterLerp = false;
			m_isCalledEnterExitLerp = false;

			// Found by name, or created on first use; OnEnter relies on its first child carrying
			// the Animation component.
			GameObject actionCamera = GetActionCamera();
			actionCamera.transform.parent = transform.parent;

			m_rootTransform         = actionCamera.transform;
			m_animationTransform    = m_rootTransform.GetChild(0);

			m_myAnimation = m_animationTransform.GetComponent<Animation>();

			// Removing the previous clip keeps the shared Animation component from piling up clips
			// across plays.
			if (m_myAnimation.clip != null)
			{
				m_myAnimation.RemoveClip(m_myAnimation.clip);
			}

			//카메라 스킬 애니메이션 연결부
			m_myAnimation.AddClip(m_playingClipInfo.AnimationClip, m_playingClipInfo.AnimationClip.name);

			// Must run before the camera is moved under the rig below, so the saved pose and
			// parent are the gameplay camera's own.
			SaveCameraToOrigin();

			//캐릭터 스킬 월드 연출부
			m_rootTransform.localScale = m_battleObjectComponent.transform.localScale;
			
			// 타겟 방향을 구한다.
			m_targetDir = m_battleObjectComponent.transform.forward;

			m_rootTransform.forward = m_targetDir;

			m_myAnimation.clip = m_playingClipInfo.AnimationClip;
			m_myAnimation.Play(m_myAnimation.clip.name);

			// Sample applies the first frame at once, so the animated child already has its start
			// pose when the camera is placed on it below.
			m_myAnimation.Sample();
			
			m_frameToSec = 1 / m_playingClipInfo.AnimationClip.frameRate;

			// The rig moves under the battle object's parent, at the object's world position.
			m_rootTransform.parent  = m_battleObjectComponent.transform.parent;
			m_rootTransform.position   = m_battleObjectComponent.gameObject.transform.position;
			
			m_cameraTransform.parent   = m_animationTransform;
			m_cameraTransform.position = m_animationTransform.position;
			m_cameraTransform.rotation = Quaternion.AngleAxis(Rotate, m_animationTransform.up) * m_animationTransform.rotation;
			
			return true;
		}

		public static GameObject GetActionCamera()
		{
			GameObject actionCameraObj = GameObject.Find("ActionCamera");
			if (actionCameraObj != null)
			{
                return actionCameraObj;
			}

			//생성부
			actionCameraObj = new GameObject("ActionCamera");
			GameObject cameraAnimationCameraObj = new GameObject("CameraAnimation");
			cameraAnimationCameraObj.transform.parent = actionCameraObj.transform;
			cameraAnimationCameraObj.AddComponent<Animation>();

			return actionCameraObj;
		}

		/// <summary>
		/// t runs 0..1 and blends the camera's world pose from the saved pose to the flipped pose
		/// of the animated child; it does nothing without IsEnterLerp.
		/// </summary>
		private void EnterLerp(float t)
		{
			if (m_playingClipInfo == null)
			{
				return;
			}

			if (!m_playingClipInfo.IsEnterLerp)
			{
				return;
			}

			m_cameraTransform.position = Vector3.Lerp(m_originCameraPos, m_animationTransform.position, t);
			m_cameraTransform.rotation = Quaternion.Slerp(m_originCameraRot, Quaternion.AngleAxis(Rotate, m_animationTransform.up) * m_animationTransform.rotation, t);
		}

		private void ExitEnterLerp()
		{
			if (m_playingClipInfo == null)
			{
				return;
			}			

			if (!m_playingClipInfo.IsEnterLerp)
			{
				return;
			}

			// A zero local position with a 180 degree local yaw equals the world pose set at the
			// end of OnEnter, so the camera lands exactly on the rig once the enter blend ends.
			m_cameraTransform.localPosition = Vector3.zero;
			m_cameraTransform.localRotation = Quaternion.Euler(new Vector3(0f, Rotate, 0f));
		}

		private void EnterExitLerp()
		{
			if(m_playingClipInfo == null)
			{
				return;
			}						

			if (!m_playingClipInfo.IsExitLerp)
			{
				return;
			}

			// Records where the animation left the camera, so the exit blend starts without a
			// jump.
			m_animationLastFramePos = m_cameraTransform.position;
			m_animationLastFrameRot = m_cameraTransform.rotation;
		}

		private void ExitLerp(float t)
		{
			if (m_playingClipInfo == null)
			{
				return;
			}
			
			// Without IsExitLerp the camera stays on the animation until t reaches 1, then snaps
			// back to the saved pose.
			if (m_playingClipInfo.IsExitLerp)
			{
				m_cameraTransform.position = Vector3.Lerp(m_animationLastFramePos, m_originCameraPos, t);
				m_cameraTransform.rotation = Quaternion.Slerp(m_animationLastFrameRot, m_originCameraRot, t);
			}
			else
			{
				if (1f <= t)
				{
					m_cameraTransform.position = m_originCameraPos;
					m_cameraTransform.rotation = m_originCameraRot;
				}
			}
		}

		/// <summary>
		/// Phases by normalizedTime (0..1): below 0.1, enter blend with t = time / 0.1 (0.05 gives
		/// 0.5); then a one-time snap; the clip is followed on every call. Above 0.9, the first
		/// call only captures the pose, and later calls blend out with t = (time - 0.9) / 0.1 (0.95
		/// gives 0.5).
		/// </summary>
		public void OnUpdate(float normalizedTime)
		{
			if (!IsUse)
			{
				return;
			}

			// EnterLerp
			if (normalizedTime < 0.1f)
			{
				float t = normalizedTime / 0.1f;
				EnterLerp(t);
			}
			else
			{
				if (!m_isCalledExitEnterLerp)
				{
					m_isCalledExitEnterLerp = true;
					ExitEnterLerp();
				}
			}

			// Cilp에 따른 카메라 이동.
			UpdateSkill();

			// ExitLerp는 여기서 실행하지 않는다.
			if (normalizedTime <= 0.9f)
			{
				return;
			}

			// 마지막 프레임 저장 및 Lerp 시작.
			if (!m_isCalledEnterExitLerp)
			{
				m_isCalledEnterExitLerp = true;
				EnterExitLerp();
			}
            //Exit Lerp
			else
			{
				float t = (normalizedTime - 0.9f) / 0.1f;
				// Clamping holds the restored pose for any time past 1.
				ExitLerp(Mathf.Min(1.0f, t));
			}
		}

		public bool OnExit()
		{
            // 카메라 연출을 하지 않는 경우 리턴.
            if (!IsUse)
            {
                return false;
            }

			// 스킬 연출을 하는데 play Clip이 없는 경우. 에러.
			if (m_playingClipInfo == null)
            {
                return false;
            }

			// Clearing the clip stops UpdateSkill, the blends and LateUpdate's frame skips, even
			// though IsUse stays true.
			m_playingClipInfo = null;

			//카메라 상태 복귀부
			RestoreCameraFromOrigin();

			return true;
		}

		private void UpdateSkill()
		{
			if (m_playingClipInfo == null)
			{
				return;
			}
			
			// Takes the object's displacement from OriginPos and projects it onto m_targetDir. The
			// rig's local offset is then move * (1 - 1/MoveRatio). Example: 4 units forward with
			// MoveRatio 2 gives an offset of 2; MoveRatio 1 gives none.
			Vector3 move = m_battleObjectComponent.transform.position - m_battleObjectComponent.OriginPos;

			move = Vector3.Dot(m_targetDir, move) / Vector3.Dot(m_targetDir, m_targetDir) * m_targetDir;
			m_rootTransform.localPosition = move - move / m_battleObjectComponent.MoveRatio;
		}

		private void SaveCameraToOrigin()
		{
			// 레이어 마스크 수정.
			if (Camera.main != null)
			{
				// Clears culling mask bits 18 and 19, so the main camera skips those layers during
				// the skill; RestoreCameraFromOrigin sets them back.
				Camera.main.cullingMask &= ~(1 << 19);
				Camera.main.cullingMask &= ~(1 << 18);
			}

			m_originCameraPos       = m_cameraTransform.position;
			m_originCameraRot       = m_cameraTransform.rotation;

			// The parent is kept so the restore can move the camera back out from under the rig.
			m_originCameraParent    = m_cameraTransform.parent;
		}

		private void RestoreCameraFromOrigin()
		{
			// 레이어 마스크 원복.
			if (Camera.main != null)
			{
				Camera.main.cullingMask |= 1 << 19;
				Camera.main.cullingMask |= 1 << 18;
			}

			m_cameraTransform.parent    = m_originCameraParent;
			m_cameraTransform.position  = m_originCameraPos;
			m_cameraTransform.rotation  = m_originCameraRot;
		}

		public void SetCamera(Camera characterCamera)
		{
			// A null camera leaves m_cameraTransform null, and OnEnter and the blends then
			// dereference it.
			m_cameraTransform = characterCamera != null ? characterCamera.transform : null;
		}

		private void LateUpdate()
		{
			if(IsUse == false)
			{
				return;
			}

			if (m_playingClipInfo == null)
			{
				return;
			}

			if (m_myAnimation == null)
			{
				return;
			}

			// Looked up by the same clip name that OnEnter used in AddClip.
			AnimationState aniState = m_myAnimation[m_playingClipInfo.AnimationClip.name];

			// skip 체크.
			foreach (var skipFrame in m_playingClipInfo.SkipFrames.Where(skipFrame => (skipFrame - 1) * m_frameToSec <= aniState.time && aniState.time < skipFrame * m_frameToSec))
			{
				aniState.time = (skipFrame + 2) * m_frameToSec;
			}

			// battle object의 mirror를 사용하지 않는다.
			if (m_battleObjectComponent.IsMirrored == false)
			{
				return;
			}

			// Previous State
			m_isPrevPlaying = m_myAnimation.isPlaying;
		}

		/// <summary>
		/// Editor markers: white for the camera, red for the saved pose, blue for the animated
		/// child (flipped), yellow for the rig and cyan for the battle object.
		/// </summary>
		void OnDrawGizmosSelected()
		{
			if (m_cameraTransform == null || m_animationTransform == null)
			{
				return;
			}

			Gizmos.color = Color.white;
			Gizmos.DrawWireSphere(m_cameraTransform.position, 0.2f);
			Gizmos.DrawLine(m_cameraTransform.position, m_cameraTransform.position + m_cameraTransform.forward);

			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(m_originCameraPos, 0.2f);
			Gizmos.DrawLine(m_originCameraPos, m_originCameraPos + m_originCameraRot * Vector3.forward);

			Gizmos.color = Color.blue;
			Gizmos.DrawWireSphere(m_animationTransform.position, 0.2f);
			Gizmos.DrawLine(m_animationTransform.position, m_animationTransform.position + (Quaternion.AngleAxis(Rotate, m_animationTransform.up) * m_animationTransform.forward));

			Gizmos.color = Color.yellow;
			Gizmos.DrawWireSphere(m_rootTransform.position, 0.2f);
			Gizmos.DrawLine(m_rootTransform.position, m_rootTransform.position + m_rootTransform.forward);

			Gizmos.color = Color.cyan;
			Gizmos.DrawWireSphere(m_battleObjectComponent.transform.position, 0.2f);
			Gizmos.DrawLine(m_battleObjectComponent.transform.position, m_battleObjectComponent.transform.position + m_battleObjectComponent.transform.forward);
		}
	}

	public static class SkillCameraPlayRule
	{
		public enum PlayType
		{
			None = 0,
			All = 1,
			Custom = 2,
		}

		/// <summary>
		/// Slot 0 or no target gives None. Scenario gives All except on boss stages. GuildDungeon
		/// gives Custom only for a boss target, which plays per-skill clips alone, since OnEnter's
		/// common fallback needs All. Any other world gives None.
		/// </summary>
		public static PlayType GetPlayType(int skillSlot, WorldType worldType, bool isBossStage, BattleObjectComponent targetComponent)
		{
			if(targetComponent == null)
			{
				return PlayType.None;
			}
			if(skillSlot == 0)
			{
				return PlayType.None;
			}

			switch(worldType)
			{
				case WorldType.Scenario:
					return isBossStage ? PlayType.None : PlayType.All;
				
				case WorldType.GuildDungeon:
					return targetComponent.IsBoss ? PlayType.Custom : PlayType.None;
					
				
				default:
					return PlayType.None;
			}
		}

	}
}
