/*
 * Orbits and pans an editor preview camera around a target object. Init stores the target and
 * places the camera; the editor then sets MousePos and the drag flags and calls UpdateByEditor
 * each frame. An orbit drag turns the camera around the focus point with a virtual-trackball
 * rotation, and an offset drag shifts the focus point. Otherwise the camera sits at Distance along
 * the stored direction. Both drags share one last-mouse-position field.
 */
using System;
using UnityEngine;

namespace ProjectRpg.MecanimEventEditor {
    public class TrackballCamera : MonoBehaviour {
        public float Distance;
        public bool IsDragging;
        public bool IsDraggingOffset;
        /// <summary>
        /// Unit direction from the camera toward the focus point; the camera is kept at minus this
        /// times Distance from it.
        /// </summary>
        private Vector3 m_lastDir;

        public bool IsPanOn = true;
        private Vector3 m_lastTargetPos = Vector3.zero;

        public Vector3 MousePos = Vector3.zero;
        private Vector3? m_lastMousePosition = null;

        private GameObject m_target;

        public Camera PreviewCamera;
        /// <summary>
        /// Points mostly along -X and slightly down, which puts the camera on the +X side of the
        /// target, a little above it.
        /// </summary>
        private readonly Vector3 m_originDir = new Vector3(-1, -0.2f, 0).normalized;
        private const float VirtualTrackballDistance = 0.25f; // virtual trackball radius
        public Vector3 TargetPositionOffset;

        public void SetLastDirGoDefault() {
            m_lastDir = m_originDir;
        }

        public void ResetOffset() {
            TargetPositionOffset = Vector3.zero;
        }

        public void Init(GameObject targetObject) {


            m_target = targetObject;

            Vector3 curDist = transform.position - m_target.transform.position + TargetPositionOffset;
            Vector3 normalizedDist = curDist.normalized;
            Vector3 destDist = normalizedDist * Distance;
            Vector3 destPos = destDist + m_target.transform.position + TargetPositionOffset;

            transform.position = destPos;
            transform.LookAt(m_target.transform.position + TargetPositionOffset);

            // The direction is reset after positioning, so the next non-dragging update moves the
            // camera onto the default direction.
            m_lastDir = m_originDir;

            m_lastTargetPos = m_target.transform.position + TargetPositionOffset;

        }

        public void UpdateByEditor() {

            if (m_target == null) {
                return;
            }

            var targetPos = m_target.transform.position;

            // With panning off, the focus stays at the last followed position even if the target
            // moves.
            if (IsPanOn) {
                m_lastTargetPos = targetPos;
            } else {
                targetPos = m_lastTargetPos;
            }
            if (IsDraggingOffset) {
                if (m_lastMousePosition.HasValue) {
                    // Screen motion becomes world motion at the near plane, scaled by 30; adding
                    // old minus new moves the focus opposite to the cursor.
                    TargetPositionOffset += FigureOutOffset(m_lastMousePosition.Value, MousePos)*30;
                }
                m_lastMousePosition = MousePos;
            }

            targetPos += TargetPositionOffset;

            if (IsDragging) {
                // The first drag frame only records the mouse position, so the camera does not
                // jump.
                if (m_lastMousePosition.HasValue) {
                    m_lastDir = (targetPos - transform.position).normalized;
                    Vector3 curDist = m_lastDir*-Distance;
                    Quaternion q = FigureOutAxisAngleRotation(m_lastMousePosition.Value, MousePos);
                    transform.position = q*curDist + targetPos;
                    transform.LookAt(targetPos);
                }
                m_lastMousePosition = MousePos;
            } else {
                Vector3 curDist = m_lastDir*-Distance;
                transform.position = curDist + targetPos;
                transform.LookAt(targetPos);
                // The stored mouse position is cleared only when neither drag is active, so the
                // next drag starts fresh.
                if (!IsDraggingOffset) {
                    m_lastMousePosition = null;
                }
            }
        }

        Quaternion FigureOutAxisAngleRotation(Vector3 lastMousePosn, Vector3 mousePosn) {
            // handle the no motion case to avoid rounding issues below.
            if (Math.Abs(lastMousePosn.x - mousePosn.x) < 0.0001f &&
                    Math.Abs(lastMousePosn.y - mousePosn.y) < 0.0001f) {
                return Quaternion.identity;
            }

            if (PreviewCamera == null) {
                return Quaternion.identity;
            }

            var offset = new Vector3(0, 0, PreviewCamera.nearClipPlane);
            // Both mouse positions are unprojected onto the near plane and taken relative to the
            // cached target position, without TargetPositionOffset.
            Vector3 v1 = PreviewCamera.ScreenToWorldPoint(lastMousePosn + offset) - m_lastTargetPos;
            Vector3 v2 = PreviewCamera.ScreenToWorldPoint(mousePosn + offset) - m_lastTargetPos;

            Vector3 axis = Vector3.Cross(v2, v1);

            // Chord length over the trackball diameter gives the sine of the half-angle: a chord
            // of 0.25 gives sine 0.5, asin 30 degrees and a 60 degree turn, while chords of 0.5 or
            // more clamp to 180 degrees.
            float sine = Mathf.Clamp((v2 - v1).magnitude/(2*VirtualTrackballDistance), -1, 1); // ensure -1<=sine<=1

            float angle = 2*Mathf.Asin(sine)*Mathf.Rad2Deg;

            return Quaternion.AngleAxis(angle, axis);
        }

        Vector3 FigureOutOffset(Vector3 lastMousePosn, Vector3 mousePosn) {
            // handle the no motion case to avoid rounding issues below.
            if (Math.Abs(lastMousePosn.x - mousePosn.x) < 0.0001f &&
                    Math.Abs(lastMousePosn.y - mousePosn.y) < 0.0001f) {
                return Vector3.zero;
            }

            if (PreviewCamera == null) {
                return Vector3.zero;
            }

            var offset = new Vector3(0, 0, PreviewCamera.nearClipPlane);
            Vector3 v1 = PreviewCamera.ScreenToWorldPoint(lastMousePosn + offset);
            Vector3 v2 = PreviewCamera.ScreenToWorldPoint(mousePosn + offset);

            return v1 - v2;
        }
    }
}
