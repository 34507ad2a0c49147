// Stand-in for Unity's rendering components (UnityEngine): Camera and friends; they hold their state and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public sealed class Camera : Behaviour
    {
        static readonly List<Camera> s_Cameras = new List<Camera>();
        public Camera() { s_Cameras.Add(this); }
        public static Camera main
        {
            get
            {
                s_Cameras.RemoveAll(c => c.m_Destroyed);
                foreach (var c in s_Cameras) if (c.isActiveAndEnabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        public float fieldOfView { get; set; } = 60f;
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; }
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        /// <summary>
        /// The aspect is fixed from the screen size when the camera is made, unlike Unity, which
        /// follows the screen's aspect ratio until a value is set.
        /// </summary>
        public float aspect { get; set; } = (float)Screen.width / Screen.height;
        public int cullingMask { get; set; } = -1;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
        public int pixelWidth => (int)pixelRect.width;
        public int pixelHeight => (int)pixelRect.height;
        // Serialized as in Unity: a scene's camera may render into a texture (a placeholder's is a blank one).
        [SerializeField] RenderTexture m_TargetTexture;
        public RenderTexture targetTexture { get => m_TargetTexture; set => m_TargetTexture = value; }
        public DepthTextureMode depthTextureMode { get; set; }
        public void SetReplacementShader(Shader shader, string replacementTag) { }

        // Screen <-> world with a simple pinhole (or orthographic) model.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            Rect pr = pixelRect;
            float halfH = orthographic ? orthographicSize : Mathf.Max(local.z, 1e-5f) * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfW = halfH * (pr.width / Mathf.Max(pr.height, 1f));
            return new Vector3(pr.x + (local.x / halfW * 0.5f + 0.5f) * pr.width, pr.y + (local.y / halfH * 0.5f + 0.5f) * pr.height, local.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect pr = pixelRect;
            float z = position.z;
            float halfH = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfW = halfH * (pr.width / Mathf.Max(pr.height, 1f));
            var local = new Vector3(((position.x - pr.x) / pr.width - 0.5f) * 2f * halfW, ((position.y - pr.y) / pr.height - 0.5f) * 2f * halfH, z);
            return transform.TransformPoint(local);
        }
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 s = WorldToScreenPoint(position);
            Rect pr = pixelRect;
            return new Vector3((s.x - pr.x) / pr.width, (s.y - pr.y) / pr.height, s.z);
        }
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = orthographic ? ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)) : transform.position;
            Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
            return new Ray(origin, far - origin);
        }
    }

    public struct Ray
    {
        Vector3 m_Origin, m_Direction;
        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }
        public Vector3 origin { get => m_Origin; set => m_Origin = value; }
        public Vector3 direction { get => m_Direction; set => m_Direction = value.normalized; }
        public Vector3 GetPoint(float distance) => m_Origin + m_Direction * distance;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; }
        public static int sleepTimeout { get; set; }
        /// <summary>
        /// The new size takes effect at once here, unlike Unity, which switches resolution only
        /// when the current frame is finished.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// The depth argument is ignored in this stub, unlike Unity, which keeps it as the
        /// texture's depth buffer bits.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; this.format = format; }
        public RenderTextureFormat format { get; set; }
        /// <summary>
        /// Each call makes a new texture here, unlike Unity, which may hand back a pooled one that
        /// was released earlier.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) => new RenderTexture(width, height, depthBuffer, format);
        public static void ReleaseTemporary(RenderTexture temp) { }
        public void DiscardContents() { }
    }
}
