using UnityEngine;

namespace ProjectRpg
{
    /// <summary>
    /// Plays a flipbook over a texture grid laid out as ColCount by RowCount cells, showing
    /// TotalCells frames starting at (StartColNumber, StartRowNumber).
    /// </summary>
    class SfxAnimateTiledTexture : MonoBehaviour
    {
        public int ColCount = 4;
        public int RowCount = 4;
        public int StartRowNumber; // Zero Indexed (Starts on 0 : 1st Row)
        public int StartColNumber; // Zero Indexed (Starts on 0 : 1st Col)
        public int TotalCells = 4;
        public int Fps = 10;


        Renderer m_renderer;
        Vector2 m_offset;
        Vector2 m_size;

        private void Update()
        {
            if (m_renderer == null)
            {
                m_renderer = GetComponent<Renderer>();
                if (m_renderer == null)
                {
                    DalnoTix.LogError("Not Found Renderer.");
                    enabled = false;
                    return;
                }
            }
            
            // Frame comes from global time, so every instance shows the same frame. For example,
            // Fps 10 at 1.25 s gives 12, which becomes cell 0 when TotalCells is 4.
            int index = (int)(Time.time * Fps);

            // Adjust the animation
            index = index % TotalCells;

            // Size of every cell
            m_size.x = 1f / ColCount;
            m_size.y = 1f / RowCount;

            // split into horizontal and vertical index
            var uIndex = index % ColCount;
            var vIndex = index / ColCount;

            m_offset.x = (uIndex + StartColNumber) * m_size.x;
            // UV origin is bottom-left, so rows count down from the top. With RowCount 4, row 0
            // gives 0.75 and row 1 gives 0.5.
            m_offset.y = (1.0f - m_size.y) - (vIndex + StartRowNumber) * m_size.y;

            // set the texture size and offset
            if (m_renderer != null)
            {
                m_renderer.material.mainTextureOffset = m_offset;
                m_renderer.material.mainTextureScale = m_size;
            }
        }
    }
}
