/*
 * Plays a camera animation for a summon, lets the summon request to be skipped, and afterwards
 * puts the scene camera back where it was. SetCamera must come first, and OnEnterSummon then loads
 * the first clip onto the action camera rig and saves the camera's pose. At the end of that frame
 * the camera is parented under the animated child of the rig. LateUpdate then follows playback
 * each frame, jumps over the frames listed in the clip settings, and applies the skip that Skip or
 * SkipSmonOpenning requests. OnSkillStateExit, or an immediate skip, restores the saved pose,
 * parent and culling mask.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


namespace ProjectRpg
{
    public class SmonCamera : MonoBehaviour
    {
        /// <summary>
        /// Camera settings for one clip. SkipFrames lists frames that playback jumps just past.
        /// IsEnterLerp, when true, leaves the camera where it is at the start instead of snapping
        /// it to the animated pose.
        /// </summary>
        [Serializable]
        public class ClipInfo
        {
            public AnimationClip    AnimationClip;
            public List<int>        SkipFrames;
            public bool             IsEnterLerp;
            public bool             IsExitLerp;
        }

        /// <summary>
        /// Degrees turned about the animated transform's up axis, so the camera looks opposite to
        /// that transform's forward.
        /// </summary>
        private const float Rotate = 180f;

        public List<ClipInfo>   ClipInfos;

        //--------------------
        // Summon Info
        public int BeginSkipFrame = 90;
        /// <summary>
        /// Once a skip is requested and the camera frame falls in the three frames before
        /// BeginSkipFrame, playback jumps to EndSkipFrame.
        /// </summary>
        public int EndSkipFrame = 300;

        /// <summary>
        /// Reset to false by OnEnterSummon, set by Skip or SkipSmonOpenning, and read by
        /// LateUpdate.
        /// </summary>
        [SerializeField]
        private bool              m_isSkillSkip = false;
        public bool              IsSkillSkip { get { return m_isSkillSkip; } }

        SmonComponent   m_smonComponent;

        /// <summary>
        /// Camera pose and parent captured by SaveCameraToOrigin and put back by
        /// RestoreCameraFromOrigin.
        /// </summary>
        private Vector3 m_originCameraPos = Vector3.zero;
        private Quaternion m_originCameraRot;
        private Vector3 m_animationLastFramePos = Vector3.zero;
        private Quaternion m_animationLastFrameRot;
        private Transform m_originCameraParent;

        private Transform m_rootTransform;
        private Transform m_animationTransform;
        private Transform m_cameraTransform;

        private Animation m_myAnimation;

        private Vector3 m_targetDir = Vector3.zero;

        private ClipInfo m_playingClipInfo;

        private int m_originMask;
        private CameraClearFlags m_originCameraClearFlags;
        private Color m_originBackgroundColor;

        public void SetCamera(Camera smonCamera)
        {
            // Must be called before OnEnterSummon, since saving the pose and the deferred
            // reparenting both read m_cameraTransform.
            m_cameraTransform = smonCamera != null ? smonCamera.transform : null;
        }

        public void OnEnterSummon(SmonComponent smonComp)
        {
            m_smonComponent = smonComp;

            // 기본 세팅.
            m_isSkillSkip = false;

            // Only the first ClipInfo is used. An empty list or a missing clip clears the playing
            // clip, so LateUpdate, Skip and OnSkillStateExit then do nothing.
            int skillIndex = 0;

            bool isEmpty =  ClipInfos.Count <= skillIndex || ClipInfos[skillIndex].AnimationClip == null;
            if (isEmpty)
            {
                m_playingClipInfo = null;
                return;
            }

            m_playingClipInfo = ClipInfos[skillIndex];

            GameObject actionCamera = SkillCamera.GetActionCamera();
            actionCamera.transform.parent = transform.parent;

            m_rootTransform = actionCamera.transform;
            m_animationTransform = m_rootTransform.GetChild(0);

            m_myAnimation = m_animationTransform.GetComponent<Animation>();

            // Removes the previous clip, so the rig holds only the clip about to play.
            if (m_myAnimation.clip != null)
            {
                m_myAnimation.RemoveClip(m_myAnimation.clip);
            }

            m_myAnimation.AddClip(m_playingClipInfo.AnimationClip, m_playingClipInfo.AnimationClip.name);
            m_myAnimation.clip = m_playingClipInfo.AnimationClip;
            m_myAnimation.Play(m_myAnimation.clip.name);

            // The pose is saved before the reparenting below, so the restore returns the camera to
            // its pre-summon parent.
            SaveCameraToOrigin();

            m_rootTransform.localScale = m_smonComponent.transform.localScale;

            // 타겟 방향을 구한다.
            m_targetDir = m_smonComponent.transform.forward;

            m_rootTransform.forward = m_targetDir;


            //AfterEndOfFrame
            StartCoroutine(CoroutineUtil.AfterEndOfFrame (() =>
            {
                m_rootTransform.parent = m_smonComponent.transform.parent;
                m_rootTransform.position = m_smonComponent.gameObject.transform.position;

                m_cameraTransform.parent = m_animationTransform;

                if (m_playingClipInfo.IsEnterLerp)
                    return;

                // Without enter lerp, the camera snaps to the animated transform and is turned
                // half a circle about its up axis.
                m_cameraTransform.position = m_animationTransform.position;
                m_cameraTransform.rotation = Quaternion.AngleAxis(Rotate, m_animationTransform.up) * m_animationTransform.rotation;
            }));
        }

        public void Skip()
        {
            if (m_smonComponent == null || m_playingClipInfo == null || m_myAnimation == null)
            {
                return;
            }

            // Only raises the flag while a clip is playing; the jump itself happens in LateUpdate
            // once the frame reaches the window.
            if (!m_isSkillSkip)
            {
                m_isSkillSkip = true;
            }
        }

        public void SkipSmonOpenning()
        {
            if (m_isSkillSkip)
                return;

            // The flag is set before the validity check, so a second call returns at once even if
            // the first one found nothing playing.
            m_isSkillSkip = true;

            if (m_smonComponent == null || m_playingClipInfo == null || m_myAnimation == null)
            {
                return;
            }

            AnimationState aniState = m_myAnimation[m_playingClipInfo.AnimationClip.name];
            // Frame from time, for example 2.9 s at 30 fps gives frame 87, which lies in the
            // window 87 to 89 when BeginSkipFrame is 90.
            int cameraFrame = (int)(aniState.time * m_playingClipInfo.AnimationClip.frameRate);

            // smon의 경우 브금 craic으로 인해 강제 컷씬스킵 진행
            if ((m_isSkillSkip && (BeginSkipFrame - 3 <= cameraFrame && cameraFrame < BeginSkipFrame)))
            {
                //totalFrame 추출 90번 프레임 iskillSkip frame 90 end Skip frame 300 
                var totFrame = m_playingClipInfo.AnimationClip.frameRate * m_playingClipInfo.AnimationClip.length;
                //normaltime 추출
                float progress = EndSkipFrame / totFrame;
                //normaltime 대입
                aniState.normalizedTime = progress;

                // For a 15 s clip at 30 fps, totFrame is 450, so progress is 300/450, about 0.667.
                // The summon's animation is moved to that same normalized time.
                m_smonComponent.AnimationNormalizedTimeTo(aniState.normalizedTime);

                //특정시간 sfx madkAwake 삭제
                GameObject bahamutSfx = GameObject.Find("Etc_SfxSkillBahamutAttack(Clone)");
                // Hides the named effect object if it is present in the scene.
                if (bahamutSfx != null)
                {
                    bahamutSfx.gameObject.SetActive(false);
                }
            }

            // After any jump, the skip frames are still applied and the camera is restored right
            // away instead of waiting for OnSkillStateExit.
            this.SkipCutScean(cameraFrame, aniState);
            RestoreCameraFromOrigin();
        }

        private void SaveCameraToOrigin()
        {
            // 레이어 마스크 수정.
            if (Camera.main != null)
            {
                // Removes layers 19 and 17 from the main camera's culling mask while the summon
                // plays; RestoreCameraFromOrigin sets them back.
                Camera.main.cullingMask &= ~(1 << 19);
                Camera.main.cullingMask &= ~(1 << 17);
            }

            m_originCameraPos = m_cameraTransform.position;
            m_originCameraRot = m_cameraTransform.rotation;

            m_originCameraParent = m_cameraTransform.parent;
        }

        private void RestoreCameraFromOrigin()
        {

            // 레이어 마스크 원복.
            if (Camera.main != null)
            {
                Camera.main.cullingMask |= 1 << 19;
                Camera.main.cullingMask |= 1 << 17;
            }

            // Re-parents before setting position and rotation, so the world-space values saved
            // earlier land exactly.
            m_cameraTransform.parent = m_originCameraParent;
            m_cameraTransform.position = m_originCameraPos;
            m_cameraTransform.rotation = m_originCameraRot;
        }

        /// <summary>
        /// Runs after the animation is evaluated each frame, so the mirroring below overrides the
        /// animated rotation for that frame.
        /// </summary>
        private void LateUpdate()
        {
            if (m_playingClipInfo == null)
            {
                return;
            }
            if (m_myAnimation == null)
            {
                return;
            }

            AnimationState aniState = m_myAnimation[m_playingClipInfo.AnimationClip.name];
            int cameraFrame = (int)(aniState.time * m_playingClipInfo.AnimationClip.frameRate);

            // smon의 경우 브금 craic으로 인해 강제 컷씬스킵 진행
            if ((m_isSkillSkip && (BeginSkipFrame - 3 <= cameraFrame && cameraFrame < BeginSkipFrame)))
            {
                //totalFrame 추출 90번 프레임 iskillSkip frame 90 end Skip frame 300 
                var totFrame = m_playingClipInfo.AnimationClip.frameRate * m_playingClipInfo.AnimationClip.length;
                //normaltime 추출
                float progress = EndSkipFrame / totFrame;
                //normaltime 대입
                aniState.normalizedTime = progress;
                m_smonComponent.AnimationNormalizedTimeTo(aniState.normalizedTime);

                //특정시간 sfx madkAwake 삭제
                GameObject bahamutSfx = GameObject.Find("Etc_SfxSkillBahamutAttack(Clone)");
                if (bahamutSfx != null)
                {
                    bahamutSfx.gameObject.SetActive(false);
                }
            }

            this.SkipCutScean(cameraFrame, aniState);

            if (m_smonComponent.IsMirrored)
            {
                // Mirrored summons get their animated local rotation reflected, so the camera path
                // matches the flipped model.
                m_animationTransform.localRotation = m_animationTransform.localRotation.MirrorYzPlane();
            }
        }

        private void SkipCutScean(int cameraFrame, AnimationState aniState)
        {
            // 지정된 프레임에서 Animation을 건너뛴다.
            foreach (int skipFrame in m_playingClipInfo.SkipFrames)
            {
                // Window of three frames before each skip frame. With totFrame 450 and skipFrame
                // 60, frames 57 to 59 add 6/450 (about 0.0133) to the normalized time, landing
                // past 60 so this window is left.
                if ((skipFrame - 3) <= cameraFrame && cameraFrame < skipFrame)
                {
                    //totalFrame 추출 90번 프레임 iskillSkip frame 90 end Skip frame 300 
                    var totFrame = m_playingClipInfo.AnimationClip.frameRate * m_playingClipInfo.AnimationClip.length;
                    //6frame as normalTime
                    float progress = 6f / totFrame;

                    aniState.normalizedTime += progress;
                    m_smonComponent.AnimationNormalizedTimeTo(aniState.normalizedTime);
                }
            }
        }

        void OnDrawGizmosSelected()
        {
            if (m_cameraTransform == null || m_animationTransform == null)
            {
                return;
            }

            // Draws white for the live camera, red for the saved pose, blue for the animated
            // transform's turned facing, yellow for the rig root and cyan for the summon.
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
            Gizmos.DrawWireSphere(m_smonComponent.transform.position, 0.2f);
            Gizmos.DrawLine(m_smonComponent.transform.position, m_smonComponent.transform.position + m_smonComponent.transform.forward);
        }

        public void OnSkillStateExit()
        {
            if (m_playingClipInfo == null)
            {
                return;
            }

            // Clearing the clip stops LateUpdate's work and makes a repeated call do nothing, so
            // the camera is restored only once.
            m_playingClipInfo = null;

            RestoreCameraFromOrigin();
        }

        public void OnSkillStateUpdate(Animator animator, AnimatorStateInfo stateInfo)
        {
            if (m_playingClipInfo == null)
            {
                return;
            }
        }

    }
}
