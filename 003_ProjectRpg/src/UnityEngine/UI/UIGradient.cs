using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>
    /// Tints a UI graphic from vertex1 to vertex2, top to bottom or left to right, by blending
    /// each vertex colour with the gradient colour at its position.
    /// </summary>
    [AddComponentMenu("UI/Effects/Gradient")]
    public class UIGradient : BaseMeshEffect
    {
        public UIGradientDir direction = UIGradientDir.Vertical;
        public Color vertex1 = Color.white;
        public Color vertex2 = Color.black;

        private readonly List<UIVertex> m_vertexList = new List<UIVertex>();

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive() || vh.currentVertCount == 0)
            {
                return;
            }

            m_vertexList.Clear();
            vh.GetUIVertexStream(m_vertexList);

            // The extent of the mesh along the gradient direction; vertex1 sits at the top or the
            // left end.
            float min = float.MaxValue;
            float max = float.MinValue;
            for (int i = 0; i < m_vertexList.Count; i++)
            {
                float value = direction == UIGradientDir.Vertical ? m_vertexList[i].position.y : m_vertexList[i].position.x;
                min = Mathf.Min(min, value);
                max = Mathf.Max(max, value);
            }

            float length = max - min;
            for (int i = 0; i < m_vertexList.Count; i++)
            {
                UIVertex vertex = m_vertexList[i];
                float value = direction == UIGradientDir.Vertical ? vertex.position.y : vertex.position.x;
                float rate = length > 0f ? (value - min) / length : 0f;
                Color gradient = direction == UIGradientDir.Vertical ? Color.Lerp(vertex2, vertex1, rate) : Color.Lerp(vertex1, vertex2, rate);
                vertex.color = (Color)vertex.color * gradient;
                m_vertexList[i] = vertex;
            }

            vh.Clear();
            vh.AddUIVertexTriangleStream(m_vertexList);
        }
    }
}
