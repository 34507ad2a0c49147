// Stand-in for Unity's ScrollRect (UnityEngine.UI): the content's position inside the viewport
// read and written as normalized positions. There is no dragging or inertia; onValueChanged fires
// when the content has moved since the last frame or a normalized position is set.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        Vector2 m_Velocity;
        Vector2 m_PrevPosition;

        public RectTransform content
        {
            get { return m_Content; }
        }

        public bool horizontal
        {
            get { return m_Horizontal; }
        }

        public bool vertical
        {
            get { return m_Vertical; }
        }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        public Vector2 velocity
        {
            get { return m_Velocity; }
        }

        // 0 shows the content's left edge, 1 its right edge.
        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }

        // 0 shows the content's bottom edge, 1 its top edge.
        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        public virtual void StopMovement()
        {
            m_Velocity = Vector2.zero;
        }

        protected virtual void LateUpdate()
        {
            if (m_Content == null)
                return;
            if (m_Content.anchoredPosition != m_PrevPosition)
            {
                m_PrevPosition = m_Content.anchoredPosition;
                m_OnValueChanged.Invoke(new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition));
            }
        }

        RectTransform viewRect
        {
            get { return m_Viewport != null ? m_Viewport : transform as RectTransform; }
        }

        // The content's lower edge and size along the axis, in the view's space. The content is
        // taken to be a child of the view, unrotated and unscaled.
        float ContentMin(int axis)
        {
            return m_Content.localPosition[axis] + m_Content.rect.min[axis];
        }

        float GetNormalizedPosition(int axis)
        {
            if (m_Content == null || viewRect == null)
                return 0;
            float viewMin = viewRect.rect.min[axis];
            float contentMin = ContentMin(axis);
            float hidden = m_Content.rect.size[axis] - viewRect.rect.size[axis];
            if (hidden <= 0)
                return viewMin > contentMin ? 1 : 0;
            return (viewMin - contentMin) / hidden;
        }

        void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null || viewRect == null)
                return;
            float hidden = m_Content.rect.size[axis] - viewRect.rect.size[axis];
            float wantedMin = viewRect.rect.min[axis] - value * hidden;
            Vector2 position = m_Content.anchoredPosition;
            float newPosition = position[axis] + wantedMin - ContentMin(axis);
            if (Mathf.Abs(position[axis] - newPosition) > 0.01f)
            {
                position[axis] = newPosition;
                m_Content.anchoredPosition = position;
                m_PrevPosition = position;
                m_Velocity[axis] = 0;
                m_OnValueChanged.Invoke(new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition));
            }
        }
    }
}
