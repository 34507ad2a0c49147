using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    /// <summary>
    /// Fits the cells of a grid with a fixed column count to the width of its rect, keeping each
    /// cell's aspect ratio. CustomContent turns it off when it positions the children itself.
    /// </summary>
    [RequireComponent(typeof(GridLayoutGroup))]
    public class DynamicGridSize : MonoBehaviour
    {
        private GridLayoutGroup m_grid;
        private RectTransform m_rectTransform;
        private float m_lastWidth = -1f;

        void Awake()
        {
            m_grid = GetComponent<GridLayoutGroup>();
            m_rectTransform = transform as RectTransform;
        }

        void LateUpdate()
        {
            if (m_grid == null || m_rectTransform == null || m_grid.constraint != GridLayoutGroup.Constraint.FixedColumnCount)
                return;

            float width = m_rectTransform.rect.width;
            if (Mathf.Approximately(width, m_lastWidth))
                return;
            m_lastWidth = width;

            int columns = m_grid.constraintCount;
            float cellWidth = (width - m_grid.padding.left - m_grid.padding.right - m_grid.spacing.x * (columns - 1)) / columns;
            if (cellWidth <= 0f)
                return;

            Vector2 cellSize = m_grid.cellSize;
            float aspect = cellSize.x > 0f ? cellSize.y / cellSize.x : 1f;
            m_grid.cellSize = new Vector2(cellWidth, cellWidth * aspect);
        }
    }
}
