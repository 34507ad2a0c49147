// Stand-in for Unity's UI graphics (UnityEngine.UI): Graphic, Text, Image, RawImage, the vertex
// helper and mesh effects. They hold their state (text, colour, sprite, texture, fill); meshes are
// built only when asked and nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        static Mesh s_Mesh;
        static readonly VertexHelper s_VertexHelper = new VertexHelper();

        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual Material material
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        /// <summary>
        /// This stub only reads raycastTarget, unlike Unity, where it can also be set.
        /// </summary>
        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
        }

        /// <summary>
        /// This stub gives null when a graphic has no texture of its own, unlike Unity, whose
        /// Graphic falls back to a white texture.
        /// </summary>
        public virtual Texture mainTexture
        {
            get { return null; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public CanvasRenderer canvasRenderer
        {
            get { return GetComponent<CanvasRenderer>(); }
        }

        protected static Mesh workerMesh
        {
            get
            {
                if (s_Mesh == null)
                    s_Mesh = new Mesh();
                return s_Mesh;
            }
        }

        /// <summary>
        /// This stub hands the point back unchanged, unlike Unity, which snaps it to whole pixels
        /// on a pixel-perfect canvas.
        /// </summary>
        public Vector2 PixelAdjustPoint(Vector2 point)
        {
            return point;
        }

        // Builds this graphic's mesh, lets the mesh modifiers on its object change it and hands it
        // to the canvas renderer, which draws nothing.
        protected virtual void UpdateGeometry()
        {
            RectTransform rt = rectTransform;
            if (rt != null && rt.rect.width >= 0 && rt.rect.height >= 0)
                OnPopulateMesh(s_VertexHelper);
            else
                s_VertexHelper.Clear();

            foreach (IMeshModifier modifier in GetComponents<IMeshModifier>())
                modifier.ModifyMesh(s_VertexHelper);

            s_VertexHelper.FillMesh(workerMesh);
            canvasRenderer.SetMesh(workerMesh);
        }

        // One quad over the rect in this graphic's colour.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = rectTransform != null ? rectTransform.rect : new Rect();
            vh.Clear();
            vh.AddUIVertexQuad(new[]
            {
                Vertex(new Vector3(r.xMin, r.yMin), new Vector2(0, 0)),
                Vertex(new Vector3(r.xMin, r.yMax), new Vector2(0, 1)),
                Vertex(new Vector3(r.xMax, r.yMax), new Vector2(1, 1)),
                Vertex(new Vector3(r.xMax, r.yMin), new Vector2(1, 0)),
            });
        }

        UIVertex Vertex(Vector3 position, Vector2 uv)
        {
            UIVertex v = UIVertex.simpleVert;
            v.position = position;
            v.color = color;
            v.uv0 = uv;
            return v;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] Font m_Font = Font.s_Builtin;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField] protected string m_Text = string.Empty;

        TextGenerator m_TextCache;
        readonly TextGenerator m_LayoutTextCache = new TextGenerator();

        // Set while the mesh is populated, so that a font texture rebuild then is ignored.
        protected bool m_DisableFontTextureRebuiltCallback = false;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        /// <summary>
        /// This stub only reads alignment, unlike Unity, where it can also be set.
        /// </summary>
        public TextAnchor alignment
        {
            get { return m_Alignment; }
        }

        public HorizontalWrapMode horizontalOverflow
        {
            get { return m_HorizontalOverflow; }
            set { m_HorizontalOverflow = value; }
        }

        public TextGenerator cachedTextGenerator
        {
            get { return m_TextCache ?? (m_TextCache = new TextGenerator()); }
        }

        /// <summary>
        /// This stub fixes the value at 1, unlike Unity, which works it out from the canvas scale
        /// factor and the font.
        /// </summary>
        public float pixelsPerUnit
        {
            get { return 1f; }
        }

        public override Texture mainTexture
        {
            get { return font != null && font.material != null ? font.material.mainTexture : null; }
        }

        public virtual float preferredWidth
        {
            get { return m_LayoutTextCache.GetPreferredWidth(m_Text, GetGenerationSettings(Vector2.zero)) / pixelsPerUnit; }
        }

        public virtual float preferredHeight
        {
            get
            {
                float width = rectTransform != null ? rectTransform.rect.size.x : 0;
                return m_LayoutTextCache.GetPreferredHeight(m_Text, GetGenerationSettings(new Vector2(width, 0))) / pixelsPerUnit;
            }
        }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            TextGenerationSettings settings = new TextGenerationSettings();
            settings.generationExtents = extents;
            settings.font = font;
            settings.fontSize = fontSize;
            settings.lineSpacing = 1;
            settings.color = color;
            settings.textAnchor = alignment;
            settings.horizontalOverflow = horizontalOverflow;
            settings.pivot = rectTransform != null ? rectTransform.pivot : new Vector2(0.5f, 0.5f);
            settings.scaleFactor = pixelsPerUnit;
            return settings;
        }

        // The point of the rect that the alignment holds text to: (0, 1) for upper left, (1, 0)
        // for lower right.
        public static Vector2 GetTextAnchorPivot(TextAnchor anchor)
        {
            int i = (int)anchor;
            return new Vector2((i % 3) * 0.5f, 1f - (i / 3) * 0.5f);
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            toFill.Clear();
            if (font == null)
                return;

            Vector2 extents = rectTransform != null ? rectTransform.rect.size : Vector2.zero;
            cachedTextGenerator.Populate(text, GetGenerationSettings(extents));
            IList<UIVertex> verts = cachedTextGenerator.verts;
            UIVertex[] quad = new UIVertex[4];
            for (int i = 0; i + 3 < verts.Count; i += 4)
            {
                for (int j = 0; j < 4; j++)
                    quad[j] = verts[i + j];
                toFill.AddUIVertexQuad(quad);
            }
        }
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled,
        }

        public enum FillMethod
        {
            Horizontal,
            Vertical,
            Radial90,
            Radial180,
            Radial360,
        }

        [SerializeField] Sprite m_Sprite;
        [SerializeField] Type m_Type = Type.Simple;
        [SerializeField] FillMethod m_FillMethod = FillMethod.Radial360;
        [SerializeField] float m_FillAmount = 1.0f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        /// <summary>
        /// This stub only reads type and fillMethod, unlike Unity, where both can also be set.
        /// </summary>
        public Type type
        {
            get { return m_Type; }
        }

        public FillMethod fillMethod
        {
            get { return m_FillMethod; }
        }

        /// <summary>
        /// This stub stores and clamps fillAmount but still builds the mesh as Graphic's one full
        /// quad, unlike Unity's Image, which shapes its mesh by image type, fill method and fill
        /// amount.
        /// </summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        public override Texture mainTexture
        {
            get { return sprite != null ? sprite.texture : null; }
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture
        {
            get { return m_Texture; }
            set { m_Texture = value; }
        }

        /// <summary>
        /// This stub stores uvRect but leaves the quad's UVs at 0 to 1, unlike Unity's RawImage,
        /// which maps them to this rect.
        /// </summary>
        public Rect uvRect
        {
            get { return m_UVRect; }
            set { m_UVRect = value; }
        }

        public override Texture mainTexture
        {
            get { return m_Texture; }
        }
    }

    // Collects the vertices and triangles of a UI mesh.
    public class VertexHelper
    {
        readonly List<UIVertex> m_Vertices = new List<UIVertex>();
        readonly List<int> m_Indices = new List<int>();

        public int currentVertCount
        {
            get { return m_Vertices.Count; }
        }

        public int currentIndexCount
        {
            get { return m_Indices.Count; }
        }

        public void Clear()
        {
            m_Vertices.Clear();
            m_Indices.Clear();
        }

        // Four corners in order, as two triangles (0, 1, 2) and (2, 3, 0).
        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int start = m_Vertices.Count;
            for (int i = 0; i < 4; i++)
                m_Vertices.Add(verts[i]);
            m_Indices.Add(start);
            m_Indices.Add(start + 1);
            m_Indices.Add(start + 2);
            m_Indices.Add(start + 2);
            m_Indices.Add(start + 3);
            m_Indices.Add(start);
        }

        public void FillMesh(Mesh mesh)
        {
            mesh.Clear();
            mesh.vertices = m_Vertices.Select(v => v.position).ToArray();
            mesh.colors32 = m_Vertices.Select(v => v.color).ToArray();
            mesh.uv = m_Vertices.Select(v => v.uv0).ToArray();
            mesh.triangles = m_Indices.ToArray();
        }

        // Adds triangles given as a stream of corners, three a triangle.
        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            foreach (UIVertex v in verts)
            {
                m_Indices.Add(m_Vertices.Count);
                m_Vertices.Add(v);
            }
        }

        // The mesh as a stream of triangle corners, three a triangle.
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int index in m_Indices)
                stream.Add(m_Vertices[index]);
        }
    }

    public interface IMeshModifier
    {
        void ModifyMesh(VertexHelper vh);
    }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    // Draws the text or image again four times around itself in the effect colour, beneath it.
    public class Outline : BaseMeshEffect
    {
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
                return;

            List<UIVertex> original = new List<UIVertex>();
            vh.GetUIVertexStream(original);
            List<UIVertex> output = new List<UIVertex>();
            Vector2 d = m_EffectDistance;
            foreach (Vector2 offset in new[] { d, new Vector2(d.x, -d.y), new Vector2(-d.x, d.y), -d })
            {
                foreach (UIVertex v in original)
                {
                    UIVertex copy = v;
                    copy.position.x += offset.x;
                    copy.position.y += offset.y;
                    Color32 tint = m_EffectColor;
                    tint.a = (byte)(tint.a * v.color.a / 255);
                    copy.color = tint;
                    output.Add(copy);
                }
            }
            output.AddRange(original);
            vh.Clear();
            vh.AddUIVertexTriangleStream(output);
        }
    }
}
