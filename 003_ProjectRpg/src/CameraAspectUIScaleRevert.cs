/*
 * Scales a UI RectTransform when the camera's set aspect exceeds the screen's pixel aspect by more
 * than the 1.12 limit. It does nothing when disabled, when force-disabled, or when the target or
 * camera is null. The optional stretch widens the rect's offsets against a fixed 1280x720
 * reference.
 */
using UnityEngine;
using System;

[Serializable]
public class CameraAspectUIScaleRevert
{
    [Header("* PopUp UI 는 강제 활성화됩니다.")]
    [SerializeField]
    public bool m_enabled = false;

    [SerializeField]
    public bool m_forceDisabled = false;
    
    [SerializeField]
    private bool m_stretchUI = false;

    [Header("* 화면 대비 UI 넓이 비율.")]
    [Range(0, 1)]
    [SerializeField]
    private float m_widthRate = 1f;

    private const float m_scaleMax = 1.12f;

    public void RefreshScale(RectTransform targetRectTransform, Camera camera)
    {
        if (m_enabled == false || m_forceDisabled == true || targetRectTransform == null || camera == null)
            return;

        var original = (float)camera.pixelWidth / camera.pixelHeight;

        // x is the set aspect over the real one: a 16:9 aspect (1.778) on a 4:3 screen (1.333)
        // gives x ≈ 1.333, and 1.333/1.12 ≈ 1.19 after the next step.
        float x = camera.aspect / original;
        float y = 1;

        if (x <= m_scaleMax)
            return;
        
        x = x / m_scaleMax;

        // Caps the scaled width at m_widthRate and shrinks y by the same factor: with rate 1 and x
        // 1.19, divideRate is 1.19, so x becomes 1 and y about 0.84.
        if (m_widthRate > 0)
        {
            float divideRate = m_widthRate * x;
            if (divideRate > 1f)
            {
                x = x / divideRate;
                y = y / divideRate;
            }
        }

        targetRectTransform.localScale = new Vector3(x, y, 1);

        if (m_stretchUI == true)
        {
            // The offsets grow the rect by half of what the scale removed on each side. Continuing
            // the example, y 0.84 gives an offset height of ceil(857 * 0.5 * 0.16) ≈ 69 and a
            // width offset of 0.
            float divideWidth = 1280f / x;
            float divideHeight = 720f / y;
            float offsetWidth = Mathf.Ceil(divideWidth * 0.5f * (1f - x));
            float offsetHeight = Mathf.Ceil(divideHeight * 0.5f * (1f - y));

            targetRectTransform.offsetMin = new Vector2(-offsetWidth, -offsetHeight);
            targetRectTransform.offsetMax = new Vector2(offsetWidth, offsetHeight);
        }
    }
}
