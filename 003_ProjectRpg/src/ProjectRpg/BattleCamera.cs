/*
 * Wraps a serialized camera for battle views. It places the camera at an offset from a target
 * point, aims it there and sets a field of view corrected for the screen aspect. It also assigns a
 * skybox material, adding a Skybox component when none is found.
 */
using UnityEngine;

namespace ProjectRpg
{
    public class BattleCamera : MonoBehaviour
    {
        [SerializeField]
        private Camera m_camera;
        private Skybox m_skybox;

        public Camera TargetCamera
        {
            get { return m_camera; }
        }

        public void SetCameraViewInfo(CameraViewInfo viewInfo, Vector3 targetPos)
        {
            // Scales the configured field of view relative to 16:9. A value of 60 on a 4:3 screen
            // becomes 60 * 1.778 / 1.333 = 80, and stays 60 on 16:9.
            float updateRadio = viewInfo.CameraFov * (16.0f / 9.0f) / ((float)TargetCamera.pixelWidth / TargetCamera.pixelHeight);

            TargetCamera.fieldOfView = updateRadio;
            TargetCamera.transform.position = targetPos + viewInfo.CameraOffsetFromTarget;
            TargetCamera.transform.LookAt(targetPos);
        }

        public void SetSkybox(Material skyboxMaterial)
        {
            // The Skybox is looked up on this object, but a missing one is added to the camera's
            // object. Either way it is cached for later calls.
            if(m_skybox == null)
            {
                m_skybox = GetComponent<Skybox>();
                if(m_skybox == null)
                {
                    m_skybox = TargetCamera.gameObject.AddComponent<Skybox>();
                }
            }
            m_skybox.material = skyboxMaterial;
        }
    }
}
