/*
 * Hands UI scaling for its RectTransform to a serialized CameraAspectUIScaleRevert settings object
 * and picks the camera that settings object measures. Start and OnValidate both refresh the scale,
 * so inspector edits show at once. Reset fills an empty camera field from the object tagged
 * "UICamera".
 */
using UnityEngine;

[AddComponentMenu("UI/Aspect Keep Scale")]
[RequireComponent(typeof(RectTransform))]
public class CameraAspectUIScale : MonoBehaviour
{
    [SerializeField]
    private CameraAspectUIScaleRevert m_cameraAspectUIScaleRevert;

    [SerializeField]
    private Camera camera;

    void Start()
    {
        RefreshScale();
    }

    void OnValidate()
    {
        RefreshScale();
    }

    void Reset()
    {
        SetUICamera();
    }

    private void SetUICamera()
    {
        if(camera == null)
        {
            GameObject uiCamera = GameObject.FindWithTag("UICamera");
            if (uiCamera != null)
            {
                camera = uiCamera.GetComponent<Camera>();
            }
        }
    }

    void RefreshScale()
    {
        var rt = GetComponent<RectTransform>();

        var cam = camera;
        // Falls back to the UIManager's UICamera when no camera is assigned. If both are missing,
        // null is passed on and the settings object leaves the transform unchanged.
        if(cam == null && ProjectRpg.UIManager.Instance != null)
        {
            cam = ProjectRpg.UIManager.Instance.UICamera;
        }

        m_cameraAspectUIScaleRevert.RefreshScale(rt, cam);
    }

}
