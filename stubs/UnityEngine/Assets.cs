// Stand-in for Unity's asset types (UnityEngine): Texture, Texture2D, Sprite, Material, Shader, TextAsset; blank holders of their state.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Assets keep only their state here: textures hold a pixel array sized width times height, and
    /// materials and Shader globals store set values in dictionaries keyed by name.
    /// </summary>
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        Color[] m_Pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width; this.height = height; 
            m_Pixels = new Color[Math.Max(0, width * height)];
        }
        /// <summary>
        /// Out-of-range coordinates are always clamped in this stub, whereas Unity clamps or
        /// repeats them according to wrapMode.
        /// </summary>
        public Color GetPixel(int x, int y) => m_Pixels.Length == 0 ? Color.clear : m_Pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        /// <summary>
        /// Apply and ReadPixels do nothing in this stub, unlike Unity, which uploads pixels to the
        /// GPU and copies from the active render target, so pixels keep their initial values.
        /// </summary>
        public void Apply() { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture != null ? texture.name : "" };
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        static readonly Dictionary<string, object> s_Globals = new Dictionary<string, object>();
        /// <summary>
        /// Find never gives null in this stub, unlike Unity, which returns null for an unknown
        /// shader name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name)
        {
            lock (s_Ids) { if (!s_Ids.TryGetValue(name, out int id)) s_Ids[name] = id = s_Ids.Count + 1; return id; }
        }
        public static void SetGlobalFloat(string name, float value) => s_Globals[name] = value;
        public static void SetGlobalVector(string name, Vector4 value) => s_Globals[name] = value;
        public static void SetGlobalTexture(string name, Texture value) => s_Globals[name] = value;
        public static void SetGlobalMatrix(string name, Matrix4x4 value) => s_Globals[name] = value;
        public static void EnableKeyword(string keyword) => s_Globals["keyword:" + keyword] = true;
        public static void DisableKeyword(string keyword) => s_Globals.Remove("keyword:" + keyword);
        public int maximumLOD { get; set; } = -1;
        public bool isSupported => true;
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; foreach (var kv in source.m_Props) m_Props[kv.Key] = kv.Value; name = source.name; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetVector("_MainTex_ST_offset"); set => SetVector("_MainTex_ST_offset", value); }
        public Vector2 mainTextureScale { get => HasProperty("_MainTex_ST_scale") ? (Vector2)GetVector("_MainTex_ST_scale") : Vector2.one; set => SetVector("_MainTex_ST_scale", value); }
        public void SetMatrix(string n, Matrix4x4 v) => m_Props[n] = v;
        public bool SetPass(int pass) => true;
        T Get<T>(string n, T def) => m_Props.TryGetValue(n, out var v) && v is T t ? t : def;
        public bool HasProperty(string n) => m_Props.ContainsKey(n);
        public void SetFloat(string n, float v) => m_Props[n] = v;
        public void SetColor(string n, Color v) => m_Props[n] = v;
        public Color GetColor(string n) => Get(n, Color.white);
        public void SetVector(string n, Vector4 v) => m_Props[n] = v;
        public Vector4 GetVector(string n) => Get(n, Vector4.zero);
        public void SetTexture(string n, Texture v) => m_Props[n] = v;
        public Texture GetTexture(string n) => Get<Texture>(n, null);
        public void SetFloat(int id, float v) => m_Props["#" + id] = v;
        public void SetColor(int id, Color v) => m_Props["#" + id] = v;
        public void EnableKeyword(string keyword) => m_Props["keyword:" + keyword] = true;
        public void DisableKeyword(string keyword) => m_Props.Remove("keyword:" + keyword);
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this(new byte[0]) { }
        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text)) { }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text => Encoding.UTF8.GetString(m_Bytes);
        public override string ToString() => text;
    }

    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
    }
}
