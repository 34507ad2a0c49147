/*
 * Moves a pivot object to an offset from the battleground's mover and has a BattleCamera frame
 * that pivot. It also finds which of 16:9, 16:10 or 4:3 is closest to the screen's aspect.
 * Initialize needs both the camera and the ground info; when either is null it logs an error and
 * IsValid stays false, so Update does nothing. RefreshSetup moves the pivot and then places the
 * camera. While look-at is on, Update turns the camera to the pivot every frame.
 */
using UnityEngine;
using System;

namespace ProjectRpg
{
    public class CameraViewController : MonoBehaviour
    {
        /// <summary>
        /// Listed in AspectType order, so an index found here casts straight to AspectType.
        /// </summary>
        public readonly float[] AspectRatios = new float[] { 1.7777f, 1.6f, 1.3333f };

        public enum AspectType
        {
            Aspect16By9,
            Aspect16By10,
            Aspect4By3,

            _Count,
        }

        BattleCamera m_battleCamera;
        BattleGroundInfo m_battleGroundInfo;


        [SerializeField]
        private CameraViewInfo[] m_cameraViewInfos = new CameraViewInfo[(int)AspectType._Count];

        bool m_isLookAtTarget = false;

        public bool IsValid
        {
            get { return m_battleCamera != null && m_battleGroundInfo != null; }
        }

        public bool IsLookAtTarget
        {
            get { return m_isLookAtTarget; }
        }

        public CameraViewInfo ViewInfo
        {
            get { return m_cameraViewInfos[0]; }
        }

        public int CameraViewInfoIndex { get; private set; }

        float m_screenWidth, m_screenHeight;

        /// <summary>
        /// An early return can leave the camera set but the ground info null. IsValid covers that
        /// case.
        /// </summary>
        public void Initialize(BattleCamera targetCamera, BattleGroundInfo battleGroundInfo)
        {
            m_battleCamera = targetCamera;
            if (m_battleCamera == null)
            {
                DalnoTix.LogError("Not Found BattleCamera.", true);
                return;
            }

            m_battleGroundInfo = battleGroundInfo;
            if(m_battleGroundInfo == null)
            {
                DalnoTix.LogError("Not Found BattleGroundInfo.", true);
                return;
            }

            RefreshResolutionAspectRatio();
            SetCameraLookAt(false);
        }

        /// <summary>
        /// Has no IsValid check, so it needs a successful Initialize first.
        /// </summary>
        public void RefreshSetup()
        {
            this.transform.position = m_battleGroundInfo.MoverObject.transform.position + ViewInfo.TargetOffsetFromMover;
            m_battleCamera.SetCameraViewInfo(ViewInfo, this.transform.position);
        }

        public void SetCameraLookAt(bool isLookAt)
        {
            m_isLookAtTarget = isLookAt;
        }

        public void RefreshResolutionAspectRatio()
        {
            m_screenWidth = m_battleCamera.TargetCamera.pixelWidth;
            m_screenHeight = m_battleCamera.TargetCamera.pixelHeight;

            // Dividing the larger side by the smaller treats portrait and landscape alike:
            // 1080x1920 gives about 1.778.
            float bigger, smaller;
            if (m_screenWidth > m_screenHeight)
            {
                bigger = m_screenWidth;
                smaller = m_screenHeight;
            }
            else
            {
                smaller = m_screenWidth;
                bigger = m_screenHeight;
            }

            float ratio = bigger / smaller;

            // Keeps the nearest ratio. 2340x1080 (about 2.17) maps to 16:9 and 1024x768 maps to
            // 4:3. The strict less-than means a tie keeps the earlier entry.
            CameraViewInfoIndex = 0;
            {
                float min = float.MaxValue;
                for (int i = 0; i < AspectRatios.Length; ++i)
                {
                    float difference = Mathf.Abs(AspectRatios[i] - ratio);
                    if (difference < min)
                    {
                        min = difference;
                        CameraViewInfoIndex = i;
                    }
                }
            }

            DalnoTix.Log("Refresh Resolution AspectRatio : Screen(" + m_screenWidth + ", " + m_screenHeight + "), Aspect(" + ratio + "), " + (AspectType)CameraViewInfoIndex, false);
        }

        void Update()
        {
            if (!IsValid)
            {
                return;
            }
            // Runs each frame, so the camera keeps facing the pivot as it moves.
            if (m_isLookAtTarget)
            {
                m_battleCamera.TargetCamera.transform.LookAt(this.transform.position);
            }
        }
     
    }

    /// <summary>
    /// CameraFov is handed to BattleCamera, which rescales it for the screen aspect.
    /// TargetOffsetFromMover places the pivot relative to the mover, and CameraOffsetFromTarget
    /// places the camera relative to the pivot.
    /// </summary>
    [Serializable]
    public class CameraViewInfo
    {

        [SerializeField]
        public float CameraFov;

        [SerializeField]
        public Vector3 TargetOffsetFromMover;


        [SerializeField]
        public Vector3 CameraOffsetFromTarget;
    }
}
