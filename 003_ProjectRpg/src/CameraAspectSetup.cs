/*
 * Sets the attached camera's aspect from a reference resolution (1280x720 unless changed) and pins
 * each listed UI RectTransform to that exact size at the center. Awake applies it once, and
 * SetAspect stores a new reference before applying it again.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraAspectSetup : MonoBehaviour
{
    public RectTransform[] UILayers;
    public int ReferenceWidth = 1280;
    public int ReferenceHeight = 720;

    void Awake()
    {
        AspectSetup();
    }

    public void SetAspect(int width, int height)
    {
        ReferenceWidth = width;
        ReferenceHeight = height;
        AspectSetup();
    }

    void AspectSetup()
    {
        // The float cast comes first so that 1280/720 gives about 1.778 rather than the integer
        // quotient 1.
        GetComponent<Camera>().aspect = (float)ReferenceWidth / ReferenceHeight;

        if (UILayers != null)
        {
            Vector2 size = new Vector2(ReferenceWidth, ReferenceHeight);
            Vector2 pos = new Vector2(0.5f, 0.5f);

            for (int i = 0; i < UILayers.Length; ++i)
            {
                RectTransform transform = UILayers[i];
                if (transform == null)
                    continue;

                // With both anchors on the center point, sizeDelta becomes the real width and
                // height, so every layer is exactly the reference size.
                transform.anchorMin = pos;
                transform.anchorMax = pos;
                transform.anchoredPosition = Vector2.zero;
                transform.sizeDelta = size;
            }
        }
    }
}
