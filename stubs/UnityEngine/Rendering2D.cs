// Stand-in for Unity's renderers, particles, canvas and text generation types (UnityEngine): they hold state and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, Default = 7 }
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum ParticleSystemSimulationSpace { Local, World, Custom }
    public enum ParticleSystemRenderMode { Billboard, Stretch, HorizontalBillboard, VerticalBillboard, Mesh, None }

    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public Material sharedMaterial { get => m_Materials.Length > 0 ? m_Materials[0] : null; set => m_Materials = value != null ? new[] { value } : new Material[0]; }
        /// <summary>
        /// Unity's material getter hands back a per-renderer copy of the shared material; this stub
        /// returns the shared one itself, so edits reach every renderer using it.
        /// </summary>
        public Material material { get => sharedMaterial; set => sharedMaterial = value; }
        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set => m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
        public Material[] materials { get => sharedMaterials; set => sharedMaterials = value; }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderMode renderMode { get; set; }
    }

    // The 5.x particle API: settings on the system itself; "plays" for its duration.
    public sealed class ParticleSystem : Component
    {
        float m_PlayStart = -1f;
        bool m_Paused;
        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public float startDelay { get; set; }
        public float startLifetime { get; set; } = 5f;
        public int maxParticles { get; set; } = 1000;
        public ParticleSystemSimulationSpace simulationSpace { get; set; }
        public bool isPlaying => m_PlayStart >= 0f && !m_Paused && (loop || Time.time - m_PlayStart < startDelay + duration + startLifetime);
        /// <summary>
        /// IsAlive only mirrors isPlaying here, whereas Unity also counts particles that are still
        /// living after emission stops.
        /// </summary>
        public bool IsAlive(bool withChildren) => isPlaying;
        public void Play(bool withChildren) { m_PlayStart = Time.time; m_Paused = false; if (withChildren) ForChildren(p => p.Play(false)); }
        public void Stop(bool withChildren) { m_PlayStart = -1f; m_Paused = false; if (withChildren) ForChildren(p => p.Stop(false)); }
        public void Pause(bool withChildren) { m_Paused = true; if (withChildren) ForChildren(p => p.Pause(false)); }
        /// <summary>
        /// Clear does nothing in this stub, unlike Unity, which removes every live particle.
        /// </summary>
        public void Clear(bool withChildren) { }
        void ForChildren(Action<ParticleSystem> a)
        {
            foreach (var p in gameObject.GetComponentsInChildren<ParticleSystem>(true)) if (p != this) a(p);
        }
    }

    // Vertex data only; nothing draws it.
    public sealed class Mesh : Object
    {
        /// <summary>
        /// These arrays are stored and returned as they are, so writing into a fetched array
        /// changes the mesh, unlike Unity's getters, which return copies.
        /// </summary>
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Color32[] colors32 { get; set; } = new Color32[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public void Clear() { vertices = new Vector3[0]; colors32 = new Color32[0]; uv = new Vector2[0]; triangles = new int[0]; }
    }

    public sealed class CanvasRenderer : Component
    {
        Mesh m_Mesh;
        public void SetMesh(Mesh mesh) => m_Mesh = mesh;
    }

    public sealed class Projector : Behaviour
    {
    }

    public sealed class Skybox : Behaviour
    {
        public Material material { get; set; }
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
    }

    public sealed class Font : Object
    {
        public Font(string name) { this.name = name; }
        // The engine's built-in font, which a Text has until another is set.
        internal static readonly Font s_Builtin = new Font("Arial") { fontNames = new[] { "Arial" } };
        public string[] fontNames { get; set; } = new string[0];
        public int fontSize { get; set; } = 16;
        public Material material { get; set; }
        /// <summary>
        /// A fixed list holding only Arial, unlike Unity, which reports the fonts installed on the
        /// system.
        /// </summary>
        public static string[] GetOSInstalledFontNames() => new[] { "Arial" };
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font(fontname) { fontNames = new[] { fontname }, fontSize = size };
        public void RequestCharactersInTexture(string characters) { }
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
        // Every character is there.
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            info = new CharacterInfo();
            return true;
        }
    }

    public struct CharacterInfo { }

    [Serializable]
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0, uv1;
        public static UIVertex simpleVert => new UIVertex { color = new Color32(255, 255, 255, 255) };
    }

    public sealed class TextGenerator
    {
        readonly List<UIVertex> m_Verts = new List<UIVertex>();
        public IList<UIVertex> verts => m_Verts;
        public bool Populate(string str, TextGenerationSettings settings)
        {
            m_Verts.Clear();
            str = str ?? "";
            // Layout ignores font, anchor, wrapping and extents: each character is a quad half the
            // font size wide, so at size 16 "ab" gives eight vertices with the last one at x 16,
            // while Unity lays out real glyphs.
            float adv = Math.Max(1, settings.fontSize / 2), x = 0f, y = 0f;
            foreach (char ch in str)
            {
                if (ch == '\n') { x = 0f; y -= settings.fontSize * settings.lineSpacing; continue; }
                foreach (var p in new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) })
                {
                    var v = UIVertex.simpleVert;
                    v.position = new Vector3(x + p.x * adv, y + p.y * settings.fontSize, 0f);
                    v.color = settings.color;
                    m_Verts.Add(v);
                }
                x += adv;
            }
            return true;
        }
        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            float max = 0f;
            // Width is the longest line's character count times half the font size (at least 1),
            // not the glyph advances Unity sums.
            foreach (var line in (str ?? "").Split('\n')) max = Math.Max(max, line.Length * Math.Max(1, settings.fontSize / 2));
            return max;
        }
        public float GetPreferredHeight(string str, TextGenerationSettings settings) => (str ?? "").Split('\n').Length * settings.fontSize * settings.lineSpacing;
    }

    public struct TextGenerationSettings
    {
        public Font font;
        public Color color;
        public int fontSize;
        public float lineSpacing;
        public float scaleFactor;
        public TextAnchor textAnchor;
        public HorizontalWrapMode horizontalOverflow;
        public Vector2 generationExtents;
        public Vector2 pivot;
    }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
    }

    public interface ICanvasRaycastFilter
    {
    }

    public static class RectTransformUtility
    {
        static Vector3 ScreenToWorld(Camera cam, Vector2 screenPoint, float z) => cam != null ? cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, z)) : new Vector3(screenPoint.x, screenPoint.y, z);
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            // intersect the screen ray with the rectangle's plane
            Vector3 planePos = rect.position, normal = rect.rotation * Vector3.back;
            if (cam == null) { worldPoint = new Vector3(screenPoint.x, screenPoint.y, planePos.z); return true; }
            Ray ray = cam.ScreenPointToRay(screenPoint);
            float denom = Vector3.Dot(normal, ray.direction);
            if (Mathf.Abs(denom) < 1e-6f) { worldPoint = Vector3.zero; return false; }
            float t = Vector3.Dot(planePos - ray.origin, normal) / denom;
            worldPoint = ray.GetPoint(t);
            return t >= 0f;
        }
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            if (ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out Vector3 world)) { localPoint = rect.InverseTransformPoint(world); return true; }
            localPoint = Vector2.zero;
            return false;
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
            => ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local) && rect.rect.Contains(local);
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class GL
    {
        public const int LINES = 1;
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void Vertex3(float x, float y, float z) { }
    }

    public static class Graphics
    {
        /// <summary>
        /// Blit copies nothing here, while Unity renders the source into dest, through the
        /// material's pass in the second overload.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
    }

    // The immediate-mode GUI: there is no pointer, so a button is pressed by the stand-in's own GUI.Click(label).
    public static class GUI
    {
        static readonly List<string> s_Clicked = new List<string>();
        static readonly List<string> s_Drawn = new List<string>();
        static string[] s_Labels = new string[0];

        /// <summary>The labels of the buttons the last frame's OnGUI drew (stand-in only).</summary>
        public static string[] Labels => s_Labels;

        /// <summary>Presses the immediate-mode button whose label is, or begins with, LABEL in the next frame's OnGUI (stand-in only).</summary>
        public static void Click(string label)
        {
            lock (s_Clicked) s_Clicked.Add(label);
        }

        // True once for a clicked label.
        public static bool Button(Rect position, string text)
        {
            lock (s_Clicked)
            {
                s_Drawn.Add(text);
                int i = s_Clicked.FindIndex(label => text != null && text.StartsWith(label, StringComparison.Ordinal));
                if (i < 0) return false;
                s_Clicked.RemoveAt(i);
                return true;
            }
        }

        // A click no button of the frame's OnGUI took is dropped; the labels drawn are kept for the start's show.
        internal static void EndFrame()
        {
            lock (s_Clicked)
            {
                s_Clicked.Clear();
                s_Labels = s_Drawn.ToArray();
                s_Drawn.Clear();
            }
        }
    }
}
