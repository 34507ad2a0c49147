using UnityEngine;

/// <summary>
/// 조상중에 ImageType = Sliced or Collapsed 인 이미지가 있으면 다 뚫어버림
/// 뚫리고 싶은 부분만 ImageType = Simple 로 유지하고, 나머지를 alpha < 1로 설정해야 함
/// </summary>
public class AlphaRaycastFilter : MonoBehaviour, ICanvasRaycastFilter
{
	private RectTransform m_rectTransform;

	public Texture2D m_texture;

    public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
        if (m_texture == null)
        {
            Debug.LogError("not found Target Image.");
            // With no texture, every hit is accepted.
            return true;
        }

        Vector2 localPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_rectTransform, screenPoint, eventCamera, out localPos);
        // Converts the hit to 0..1 across the rect. Example: width 200 with the hit 50 from the
        // left edge gives 0.25, which is column 16 of a 64-wide texture.
        Vector2 pivotDeltaPostion = localPos - m_rectTransform.rect.min;
        pivotDeltaPostion.x /= m_rectTransform.rect.width;
        pivotDeltaPostion.y /= m_rectTransform.rect.height;

        // GetPixel needs the texture imported with Read/Write enabled.
        Color color = m_texture.GetPixel((int)(pivotDeltaPostion.x * m_texture.width), (int)(pivotDeltaPostion.y * m_texture.height));
        // Any alpha above zero counts as a hit, so only fully transparent pixels let touches
        // through.
        return color.a > 0;
    }

    private void Awake()
    {
		m_rectTransform = transform as RectTransform;
    }
}
