/*
 * Sets a RawImage's uvRect so that the whole texture appears inside a given rectangle, in the
 * RectTransform's local units, and refreshes it on Start and on SetScreenRect. It also runs in
 * edit mode.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
[ExecuteInEditMode]
public class ScreenToUVRect : MonoBehaviour
{
	[SerializeField] 
	private float width = 256;

	[SerializeField] 
	private float height = 256;
	[SerializeField] 
	private float positionX = 0;
	[SerializeField] 
	private float positionY = 0;

	private Rect m_rect;
	
	void Start ()
	{
		RefreshRect();
	}

	public void SetScreenRect(Rect rect)
	{
		// A minimum size of 1 keeps the divisions in RefreshRect from dividing by zero.
		width = Mathf.Max(1, rect.width);
		height = Mathf.Max(1, rect.height);
		positionX = rect.x;
		positionY = rect.y;
		RefreshRect();
	}

	public Rect GetScreenRect()
	{
		return m_rect;
	}
	public void RefreshRect()
	{
		m_rect = new Rect(positionX, positionY, width, height);
		Rect rootRect = GetComponent<RectTransform>().rect;
		Rect uvRect = new Rect();

		// With a 1024-wide root and a rect at x 128, width 256: uv width = 4 and uv x =
		// -(128/1024) × 4 = -0.5, so the texture spans 128 to 384.
		float screenTextureRatioX = rootRect.width / width;
		float screenTextureRatioY = rootRect.height / height;
		float screenTextureOffsetX = (positionX / rootRect.width) * screenTextureRatioX;
		float screenTextureOffsetY = (positionY / rootRect.height) * screenTextureRatioY;

		uvRect.x = -screenTextureOffsetX;
		uvRect.y = -screenTextureOffsetY;
		uvRect.width = screenTextureRatioX;
		uvRect.height = screenTextureRatioY;

		GetComponent<RawImage>().uvRect = uvRect;

	}

}
