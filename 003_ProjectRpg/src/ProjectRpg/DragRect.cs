// file: DragRect.cs
using UnityEngine;
using UnityEngine.EventSystems;
using System;

namespace ProjectRpg
{
    public class DragRect : BaseUI, IDragHandler
    {
        /// <summary>
        /// Each drag event passes the pointer's movement since the previous event, in screen
        /// pixels, to every subscriber.
        /// </summary>
        public event Action<Vector2> OnActionDrag;

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            // Drops all subscribers when the UI is about to close, so listeners do not have to
            // unsubscribe themselves.
            OnActionDrag = null;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (OnActionDrag != null)
            {
                OnActionDrag(eventData.delta);
            }
        }
    }
}
