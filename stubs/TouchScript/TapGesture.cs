// Stand-in for TouchScript's TapGesture (TouchScript.Gestures): a component that raises Tapped when
// the object is tapped and keeps the tap's screen position. This is a stand-in, not the real
// library; with no touch device here, no tap is ever recognised.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    public class TapGesture : MonoBehaviour
    {
#pragma warning disable 67
        public event EventHandler<EventArgs> Tapped;
#pragma warning restore 67

        public Vector2 ScreenPosition { get; private set; }
    }
}
