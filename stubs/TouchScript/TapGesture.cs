// Stand-in for TouchScript's TapGesture (TouchScript.Gestures): a component that raises Tapped when
// the object is tapped and keeps the tap's screen position. This is a stand-in, not the real
// library; with no touch device here, no tap is recognised: Tap() is the stand-in's own call, by which the
// start plays a tap on the object.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    public class TapGesture : MonoBehaviour
    {
        public event EventHandler<EventArgs> Tapped;

        public Vector2 ScreenPosition { get; private set; }

        /// <summary>Stand-in only: a tap on the object, as the touch device would give it.</summary>
        public void Tap()
        {
            if (Tapped != null) Tapped(this, EventArgs.Empty);
        }
    }
}
