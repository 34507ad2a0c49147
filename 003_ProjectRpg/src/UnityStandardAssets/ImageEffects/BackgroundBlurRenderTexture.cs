/*
 * Shows a blurred copy of the screen on a RawImage. At the end of a frame it captures the screen,
 * either through RenderTextureCopy into a temporary render texture or with ReadPixels into a
 * static Texture2D shared by all instances. It then downsamples and blurs the capture into
 * blurTexture and shows that. TextureStackUpdate keeps earlier blurred textures on a stack so new
 * captures can be layered and later popped back. IsColorMode shows the image with no texture.
 * Missing shader or platform support disables the component.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace UnityStandardAssets.ImageEffects {

  [ExecuteInEditMode]
  [RequireComponent(typeof(RawImage))]
  [AddComponentMenu("UI/Blured Background")]
  public class BackgroundBlurRenderTexture : MonoBehaviour {
    [SerializeField]
    private RenderTextureCopy renderTextureCopy = null;
    public BlurOptimized.BlurType blurType = BlurOptimized.BlurType.StandardGauss;
    public Shader blurShader = null;

    [Range(0, 4)]
    public int downdest = 2;
    [Range(0, 4)]
    public int downsample = 2;
    [Range(0f, 10.0f)]
    public float blurSize = 4.0f;
    [Range(1, 4)]
    public int blurIterations = 1;

    [System.NonSerialized]
    public bool IsColorMode = false;

    private Material blurMaterial = null;
    private int blurTextureWidth = 0;
    private int blurTextureHeight = 0;

    private RenderTexture blurTexture = null;
    /// <summary>
    /// Earlier blurTexture instances, pushed by TextureStackUpdate(true); blurTexture itself is the
    /// top, not stored in the stack.
    /// </summary>
    Stack<RenderTexture> blurTextureStack = new Stack<RenderTexture>();

    private RawImage m_rawImage;
    static private Texture2D grabTexture = null;

    private bool isSupported = true;

    private void Awake() {
      if (null == blurShader) {
        blurShader = Shader.Find("Hidden/FastBlur5");
      }

      m_rawImage = GetComponent<RawImage>();
      CreateTextures();
      CheckResources();
    }

    public void OnEnable () {
      CreateTextures();

      m_rawImage.enabled = false;
      // The image stays hidden until the capture coroutine has a blurred result.
      StartCoroutine(CaptureAndBlurImage(blurTexture));
    }

    public void OnDisable () {
      if (blurTextureStack.Count > 0) {
        DalnoTix.LogWarning("CaptureAndBlurImage Stack Remains: " + blurTextureStack.Count, false);
        // It's no usage. This code prevent memory leakage.
        while (blurTextureStack.Count > 0) {
          // Each step destroys the current texture and makes the popped one current, so the bottom
          // texture remains as blurTexture.
          DestroyImmediate(blurTexture);
          blurTexture = blurTextureStack.Pop();
        }
      }
    }

    public void TextureStackUpdate (bool isStackUp) {
      if (isStackUp) {
        blurTextureStack.Push(blurTexture);
        // Uses the size recorded by the last CreateTextures, not the current screen size.
        blurTexture = new RenderTexture(blurTextureWidth, blurTextureHeight, 0, RenderTextureFormat.ARGB32) {
          name = "BlurTextureStack" + blurTextureStack.Count
        };
        StartCoroutine(CaptureAndBlurImage(blurTexture));
      }
      else {
        if (blurTextureStack.Count > 0) {
          DestroyImmediate(blurTexture);
          // Destroying the current texture first also makes a capture still pending on it end at
          // its null check.
          blurTexture = blurTextureStack.Pop();
          if (false == IsColorMode) {
            m_rawImage.texture = blurTexture;
          }
        }
      }

      // More than five stacked textures is logged as an error; fewer is a plain log.
      if (blurTextureStack.Count > 5) {
        var message = "CaptureAndBlurImage Stack Count: " + blurTextureStack.Count;
        DalnoTix.LogError(message, true);
      }
      else {
        DalnoTix.Log("CaptureAndBlurImage Stack Count: " + blurTextureStack.Count);
      }
    }

    private void CreateTextures () {
      int w = Screen.width;
      int h = Screen.height;

      // The grab texture is needed only for the ReadPixels path; being static, one instance
      // recreates it for all when the screen size changes.
      if (null == renderTextureCopy) {
        // grabTexture
        if (null == grabTexture || grabTexture.width != w || grabTexture.height != h) {
          DestroyImmediate(grabTexture);
          grabTexture = new Texture2D(w, h, TextureFormat.RGB24, false);
          grabTexture.wrapMode = TextureWrapMode.Clamp;
          grabTexture.name = "GrabTexture";
          DalnoTix.LogWarningFormat(true, "BackgroundBlurRenderTexture - grabTexture Created {0}x{1}", grabTexture.width, grabTexture.height);
        }
      }

      // Each step of downdest halves both sides: 1920×1080 with downdest 2 gives a 480×270 blur
      // texture.
      var bw = w >> downdest;
      var bh = h >> downdest;

      // blurTexture
      if (null == blurTexture || blurTexture.width != bw || blurTexture.height != bh) {
        DestroyImmediate(blurTexture);
        blurTexture = new RenderTexture(bw, bh, 0, RenderTextureFormat.ARGB32);
        blurTexture.name = "BlurTexture";
        blurTextureWidth = bw;
        blurTextureHeight = bh;
        DalnoTix.LogFormat(false, "BackgroundBlurRenderTexture - blurTexture Created {0}x{1}", blurTexture.width, blurTexture.height);
      }
    }

    IEnumerator CaptureAndBlurImage (RenderTexture localBlurTexture) {
      if (IsColorMode) {
        m_rawImage.texture = null;
        m_rawImage.enabled = true;
        yield break;
      }

      Texture grab = null;

      if (null != renderTextureCopy) {
        // One step less reduction than the blur texture: downdest 2 copies at 960×540 for
        // 1920×1080. With downdest 0, Max keeps it at 0.
        int down = System.Math.Max(0, downdest - 1); // grab 해상도를 조금 더 올린다.
        var copyW = Screen.width >> down;
        var copyH = Screen.height >> down;
        grab = RenderTexture.GetTemporary(copyW, copyH, 0, RenderTextureFormat.ARGB32);
        renderTextureCopy.EnableCopy(grab as RenderTexture, true);

        // Copying is enabled for exactly one end-of-frame and then disabled.
        yield return new WaitForEndOfFrame();
        renderTextureCopy.DisableCopy();
      }
      else {
        // wait for rendering of game view
        yield return new WaitForEndOfFrame();

        // grabbing
        grabTexture.ReadPixels(new Rect(0, 0, grabTexture.width, grabTexture.height), 0, 0, false);
        DalnoTix.LogWarning("BackgroundBlurRenderTexture - ReadPixels() is Slow", true);

        yield return null;

        grabTexture.Apply();
        grab = grabTexture;
      }

      // A texture destroyed while waiting compares equal to null in Unity, so a capture whose
      // target was popped or replaced stops here.
      if (localBlurTexture == null) {
        yield break;
      }

      localBlurTexture.DiscardContents();

      // blur
      if (BlurImage(grab, localBlurTexture)) {
        m_rawImage.enabled = true;
        m_rawImage.texture = localBlurTexture;
      }

      // Only the temporary copy is released; the static grab texture is kept for the next capture.
      if (null != renderTextureCopy && null != grab) {
        RenderTexture.ReleaseTemporary(grab as RenderTexture);
      }
    }

    private bool CheckResources () {
      CheckSupport ();

      blurMaterial = CheckShaderAndCreateMaterial (blurShader, blurMaterial);

      if (!isSupported)
        ReportAutoDisable ();
      return isSupported;
    }

    private bool BlurImage(Texture source, RenderTexture destination) {
      if (CheckResources() == false) {
        return false;
      }

      // Offsets are scaled to the reduced size: downsample 2 gives 0.25, so blurSize 4 becomes an
      // offset of 1.
      float widthMod = 1.0f / (1.0f * (1 << downsample));

      float offset = 1.0f;
      blurMaterial.SetVector("_Parameter", new Vector4(blurSize * widthMod, -blurSize * widthMod, offset, 0.0f));
      source.filterMode = FilterMode.Bilinear;

      // Work size comes from the source: a 960×540 grab with downsample 2 is blurred at 240×135,
      // and the final Blit scales it to the destination size.
      int rtW = source.width >> downsample;
      int rtH = source.height >> downsample;

      // downsample
      RenderTexture rt = RenderTexture.GetTemporary(rtW, rtH, 0, RenderTextureFormat.ARGB32);

      rt.filterMode = FilterMode.Bilinear;
      Graphics.Blit(source, rt, blurMaterial, 0);

      // StandardGauss uses passes 1 and 2; the other type uses passes 3 and 4. Pass 0 is the
      // downsample.
      var passOffs = (blurType == BlurOptimized.BlurType.StandardGauss) ? 0 : 2;

      for (int i = 0; i < blurIterations; i++) {
        // Each further iteration widens the sample offset by one texel unit: iteration 0 adds 0
        // and iteration 1 adds 1.
        float iterationOffs = (i * 1.0f);
        blurMaterial.SetVector("_Parameter", new Vector4(blurSize * widthMod + iterationOffs, -blurSize * widthMod - iterationOffs, 0.0f, 0.0f));

        // vertical blur
        RenderTexture rt2 = RenderTexture.GetTemporary(rtW, rtH, 0, RenderTextureFormat.ARGB32);
        rt2.filterMode = FilterMode.Bilinear;
        Graphics.Blit(rt, rt2, blurMaterial, 1 + passOffs);
        RenderTexture.ReleaseTemporary(rt);
        // Each temporary is released as soon as the next pass has consumed it, so at most two are
        // held at once.
        rt = rt2;

        // horizontal blur
        rt2 = RenderTexture.GetTemporary(rtW, rtH, 0, RenderTextureFormat.ARGB32);
        rt2.filterMode = FilterMode.Bilinear;
        Graphics.Blit(rt, rt2, blurMaterial, 2 + passOffs);
        RenderTexture.ReleaseTemporary(rt);
        rt = rt2;
      }

      Graphics.Blit(rt, destination);

      RenderTexture.ReleaseTemporary(rt);

      return true;
    }

    /// <summary>
    /// Returns the cached material while it still uses the same supported shader, and builds a new
    /// one only otherwise. A missing shader disables the component and returns null.
    /// </summary>
    private Material CheckShaderAndCreateMaterial (Shader s, Material m2Create) {
      if (!s) {
        Debug.Log("Missing shader in " + ToString ());
        enabled = false;
        return null;
      }

      if (s.isSupported && m2Create && m2Create.shader == s)
        return m2Create;

      if (!s.isSupported) {
        NotSupported ();
        Debug.Log("The shader " + s.ToString () + " on effect "+ToString ()+" is not supported on this platform!");
        return null;
      }
      else {
        m2Create = new Material (s);
        m2Create.hideFlags = HideFlags.DontSave;
        if (m2Create)
          return m2Create;
        else return null;
      }
    }

    private bool CheckSupport () {
      // The flag is reset on each call, so it reflects only this check plus any NotSupported from
      // the shader check that follows.
      isSupported = true;

      if (!SystemInfo.supportsImageEffects || !SystemInfo.supportsRenderTextures) {
        NotSupported ();
        return false;
      }

      return true;
    }

    private void ReportAutoDisable () {
      Debug.LogWarning("The image effect "+ToString()+" has been disabled as it's not supported on the current platform.");
    }

    private void NotSupported () {
      // Besides clearing the flag, disabling the component stops further OnEnable captures until
      // it is enabled again.
      enabled = false;
      isSupported = false;
    }

  }
}
