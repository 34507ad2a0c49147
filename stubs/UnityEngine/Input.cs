// Stand-in for Unity's input (UnityEngine): Input, touches, TouchScreenKeyboard and Physics raycasts. Nothing is pressed or hit;
// text reaches the on-screen keyboard only through TouchScreenKeyboard.Submit.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Mouse0 = 323, Mouse1, Mouse2, Menu = 319 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public float deltaTime { get; set; }
    }

    public static class Input
    {
        public static Vector3 mousePosition => Vector3.zero;
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static bool GetKeyDown(KeyCode key) => false;
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
    }

    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

    public class TouchScreenKeyboard
    {
        public string text { get; set; }
        public bool active { get; set; }
        public bool done { get; private set; }
        public bool wasCanceled { get; private set; }
        internal static TouchScreenKeyboard s_Open;
        TouchScreenKeyboard(string text) { this.text = text ?? ""; active = true; s_Open = this; }
        public static TouchScreenKeyboard Open(string text) => new TouchScreenKeyboard(text);
        /// <summary>
        /// Every option but the text is ignored in this stub. Unity uses the type, autocorrection,
        /// multiline, secure, alert and placeholder settings to choose the keyboard's layout and
        /// behaviour.
        /// </summary>
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder) => new TouchScreenKeyboard(text);

        /// <summary>Stand-in only: the player types the text on the keyboard last opened and presses done; false if none is open.</summary>
        public static bool Submit(string text)
        {
            var keyboard = s_Open;
            if (keyboard == null || keyboard.done) return false;
            keyboard.text = text;
            keyboard.done = true;
            keyboard.active = false;
            s_Open = null;
            return true;
        }
    }

    public struct LayerMask
    {
        static readonly List<string> s_Layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        int m_Mask;
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
        /// <summary>
        /// An unknown non-empty name is added as a new layer while fewer than 32 exist, and its new
        /// index is returned. Unity's NameToLayer instead returns -1 for any layer not defined in
        /// the project.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            int i = s_Layers.IndexOf(layerName);
            if (i >= 0) return i;
            if (string.IsNullOrEmpty(layerName) || s_Layers.Count >= 32) return -1;
            s_Layers.Add(layerName);
            return s_Layers.Count - 1;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public class Collider : Component
    {
        /// <summary>
        /// The bounds are always a zero-size box at the transform's position. Unity's collider
        /// bounds enclose the collider's actual shape in world space.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default(RaycastHit); return false; }
        public static bool CheckSphere(Vector3 position, float radius, int layerMask) => false;
    }
}
