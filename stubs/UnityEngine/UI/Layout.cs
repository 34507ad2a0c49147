// Stand-in for Unity's UI layout and canvas components (UnityEngine.UI): layout elements and
// groups, the content size fitter, the canvas scaler and the graphic raycaster. Layout settings are
// held but nothing is laid out; the raycaster finds the graphics under a screen point.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Setting a size here only stores it, unlike Unity's LayoutElement, whose setters mark the
    /// layout for rebuild.
    /// </summary>
    public class LayoutElement : UIBehaviour
    {
        [SerializeField] float m_MinWidth = -1;
        [SerializeField] float m_MinHeight = -1;
        [SerializeField] float m_PreferredWidth = -1;
        [SerializeField] float m_PreferredHeight = -1;

        public virtual float minWidth
        {
            get { return m_MinWidth; }
            set { m_MinWidth = value; }
        }

        public virtual float minHeight
        {
            get { return m_MinHeight; }
            set { m_MinHeight = value; }
        }

        public virtual float preferredWidth
        {
            get { return m_PreferredWidth; }
            set { m_PreferredWidth = value; }
        }

        public virtual float preferredHeight
        {
            get { return m_PreferredHeight; }
            set { m_PreferredHeight = value; }
        }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        public RectOffset padding
        {
            get { return m_Padding; }
        }

        public TextAnchor childAlignment
        {
            get { return m_ChildAlignment; }
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing = 0;
        [SerializeField] protected bool m_ChildForceExpandHeight = true;

        public float spacing
        {
            get { return m_Spacing; }
        }

        public bool childForceExpandHeight
        {
            get { return m_ChildForceExpandHeight; }
        }
    }

    /// <summary>
    /// Empty here, so children are never placed, unlike Unity's, which arranges them in a row.
    /// </summary>
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint
        {
            Flexible = 0,
            FixedColumnCount = 1,
            FixedRowCount = 2,
        }

        [SerializeField] protected Vector2 m_CellSize = new Vector2(100, 100);
        [SerializeField] protected Vector2 m_Spacing = Vector2.zero;
        [SerializeField] protected Constraint m_Constraint = Constraint.Flexible;
        [SerializeField] protected int m_ConstraintCount = 2;

        public Vector2 cellSize
        {
            get { return m_CellSize; }
            set { m_CellSize = value; }
        }

        public Vector2 spacing
        {
            get { return m_Spacing; }
        }

        public Constraint constraint
        {
            get { return m_Constraint; }
        }

        public int constraintCount
        {
            get { return m_ConstraintCount; }
        }
    }

    /// <summary>
    /// Empty here: unlike Unity's, it never resizes its RectTransform to the preferred size.
    /// </summary>
    public class ContentSizeFitter : UIBehaviour
    {
    }

    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] protected Vector2 m_ReferenceResolution = new Vector2(800, 600);

        public Vector2 referenceResolution
        {
            get { return m_ReferenceResolution; }
        }
    }

    // Hits every active graphic of its canvas that takes raycasts and whose rect holds the point.
    public class GraphicRaycaster : BaseRaycaster
    {
        /// <summary>
        /// Unlike Unity's GraphicRaycaster, the hits keep child order instead of being sorted by
        /// depth, and only gameObject is filled.
        /// </summary>
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Canvas canvas = GetComponent<Canvas>();
            Camera eventCamera = canvas != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay ? canvas.worldCamera : null;
            foreach (Graphic graphic in GetComponentsInChildren<Graphic>())
            {
                if (graphic.IsActive() && graphic.raycastTarget && graphic.rectTransform != null
                    && RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, eventData.position, eventCamera))
                    resultAppendList.Add(new RaycastResult { gameObject = graphic.gameObject });
            }
        }
    }
}
