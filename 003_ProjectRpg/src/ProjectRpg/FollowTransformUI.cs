// file: FollowTransformUI.cs
using UnityEngine;
using UnityEngine.EventSystems;

namespace ProjectRpg
{
    public class FollowTransformUI : UIBehaviour
    {
        public float Depth { get; private set; }

        private GameObject m_target;
        private float m_height;

        /// <summary>
        /// The height raises the tracked point above the target's pivot along world up. Passing
        /// null as the target stops the following, and the element stays where it last was.
        /// </summary>
        public void SetFollowTarget(GameObject target, float height = 0.0f)
        {
            m_target = target;
            m_height = height;
        } 

        private void LateUpdate()
        {
            if (m_target == null)
                return;

            if (Camera.main == null)
                return;

            // Runs after other updates. The point is projected to the screen through the main
            // camera, then back onto the HUD rectangle through the UI camera. If that projection
            // fails, the position is left unchanged.
            Vector3 worldPos = m_target.transform.position + (Vector3.up * m_height);
            var screenPos = Camera.main.WorldToScreenPoint(worldPos);

            Vector3 uiPos;
            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(UIManager.Instance.HudRectTransform, screenPos, UIManager.Instance.UICamera, out uiPos))
            {
                transform.position = uiPos;
            }

            // Depth holds the world z of the tracked point, not its distance from the camera.
            Depth = worldPos.z;
        }
    }
}
