/*
 * Scrolls one material's main texture each frame by adding ScrollSpeed times deltaTime to an
 * accumulated UV offset.
 */
using UnityEngine;

public class ScrollingTexture : MonoBehaviour 
{
    public Vector2 ScrollSpeed = new Vector2(0.5f, 0.0f);
    [Range(0, 10)]
    public int MaterialIndex = 0;

    private Vector2 m_uvOffset = Vector2.zero;

    void LateUpdate()
    {
        Renderer plane = GetComponent<Renderer>();
        // The offset stops accumulating while the renderer is disabled or MaterialIndex is out of
        // range, so scrolling resumes from where it stopped.
        if (!plane.enabled || MaterialIndex >= plane.materials.Length)
            return;
        
        m_uvOffset += (ScrollSpeed * Time.deltaTime);
                
        plane.materials[MaterialIndex].mainTextureOffset = m_uvOffset;
    }
}
