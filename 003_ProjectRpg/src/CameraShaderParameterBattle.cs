/*
 * Pushes per-camera global shader state for a battle camera around its render. Start and
 * OnValidate call RefreshParameter, which switches the camera depth texture and the
 * DA_DEPTH_TEXTURE keyword. OnPreRender sets the ground offset, the cloud shadow keyword, colour,
 * texture and projection, then advances the wind impact. OnPostRender turns the cloud keyword off
 * again. BGCloudAniData snapshots the colour and animation scale; BGCloudAniChange blends between
 * two snapshots over time, and StopBGCloudAniChange cancels it and applies a reset snapshot.
 */
using UnityEngine;
using System;
using System.Collections;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class CameraShaderParameterBattle : MonoBehaviour {

  [SerializeField]
  public float groundOffset = 0.0f;
  public bool renderDepth = false;
  private bool depthSupported = false;

  [Header("Background Cloud Shadow")]
  public bool BGCloudShadow = false;
  public Transform BGCloudLightDirection;
  public Texture2D BGCloudShadowTex;
  public Color BGCloudShadowColor = new Color(0.0f, 0.0f, 0.0f);
  [Range(-1.0f, 1.0f)]
  public float BGCloudSpeedX = 0f;
  [Range(-1.0f, 1.0f)]
  public float BGCloudSpeedZ = 0f;
  [Range(0.01f, 1.0f)]
  public float BGCloudScale = 1f;
  [Range(0f, 10.0f)]
  public float BGCloudColorAniScale = 0f;
  [Range(0.01f, 100f)]
  public float BGCloudColorAniFrequency = 10f;

  public void Start() {
    RefreshParameter();
  }

  private void RefreshParameter() {
    SetDepthSupport();

    if (renderDepth) {
      DalnoTix.Log("CameraShaderParameterBattle - RenderDepth");
    }

    if (BGCloudShadow) {
      DalnoTix.Log("CameraShaderParameterBattle - BGCloudShadow");
    }
  }

  void SetDepthSupport() {
    depthSupported = SystemInfo.supportsImageEffects && SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.Depth);
    // Depth is enabled only when all three hold: it is requested, the platform supports it, and
    // the graphic option is High. In every other case the Depth flag bit is cleared and the
    // keyword disabled, so switching the option or the flag undoes an earlier enable.
    if (renderDepth && depthSupported && GlobalShaderParameter.IsHighGraphicOption) {
      GetComponent<Camera>().depthTextureMode |= DepthTextureMode.Depth;
      Shader.EnableKeyword("DA_DEPTH_TEXTURE");
    }
    else {
      GetComponent<Camera>().depthTextureMode &= ~DepthTextureMode.Depth;
      Shader.DisableKeyword("DA_DEPTH_TEXTURE");
    }
  }

  // 파라메터 변경을 위한 초기 데이터 + 액션 정보
  public class BGCloudAniData {
    public Color BGCloudShadowColor;
    public float BGCloudColorAniScale;

    public BGCloudAniData(CameraShaderParameterBattle param) {
      BGCloudShadowColor = param.BGCloudShadowColor;
      BGCloudColorAniScale = param.BGCloudColorAniScale;
    }

    internal void Apply(CameraShaderParameterBattle targetParam) {
      targetParam.BGCloudShadowColor = BGCloudShadowColor;
      targetParam.BGCloudColorAniScale = BGCloudColorAniScale;
    }

    /// <summary>
    /// Only the r, g and b channels are blended, so the target keeps its own alpha; t is passed
    /// unclamped to Mathf.Lerp, which clamps it to 0..1.
    /// </summary>
    public static void ApplyLerp(CameraShaderParameterBattle targetParam, BGCloudAniData a, BGCloudAniData b, float t) {
      targetParam.BGCloudShadowColor.r = Mathf.Lerp(a.BGCloudShadowColor.r, b.BGCloudShadowColor.r, t);
      targetParam.BGCloudShadowColor.g = Mathf.Lerp(a.BGCloudShadowColor.g, b.BGCloudShadowColor.g, t);
      targetParam.BGCloudShadowColor.b = Mathf.Lerp(a.BGCloudShadowColor.b, b.BGCloudShadowColor.b, t);
      targetParam.BGCloudColorAniScale = Mathf.Lerp(a.BGCloudColorAniScale, b.BGCloudColorAniScale, t);
    }
  }

  /// <summary>
  /// Version counter shared between StopBGCloudAniChange and running BGCloudAniChange coroutines;
  /// each coroutine captures it at start and quits once it changes.
  /// </summary>
  private int bgCloudAniVersion = 0;

  public void StopBGCloudAniChange(BGCloudAniData resetData) {
    StopCoroutine("BGCloudAniChange");
    // The bump also ends, at their next check, any BGCloudAniChange coroutines that stopping by
    // name does not reach.
    bgCloudAniVersion++;

    resetData.Apply(this);
  }

  public IEnumerator BGCloudAniChange(BGCloudAniData startData, BGCloudAniData endData, float duration, float delay = 0f) {
    int version = bgCloudAniVersion;
    startData.Apply(this);

    if (0f < delay) {
      yield return new WaitForSeconds(delay);
      if (version != bgCloudAniVersion) {
        yield break;
      }
    }

    // Progress starts one frame in and grows by deltaTime/duration per frame: with duration 0.5
    // and 0.016 s frames, t goes 0.032, 0.064, … and the loop runs about 31 frames. A zero
    // duration makes t infinite or NaN, so the loop is skipped and endData is applied at once.
    float t = Time.deltaTime / duration;
    while (t < 1f) {
      BGCloudAniData.ApplyLerp(this, startData, endData, t);

      t += Time.deltaTime / duration;
      yield return new WaitForEndOfFrame();
      if (version != bgCloudAniVersion) {
        yield break;
      }
    }

    // Snaps to the exact end values, since the last blended t is below 1.
    endData.Apply(this);
  }

  // Pre-Rendering
  public void OnPreRender() {
    Shader.SetGlobalFloat("_GroundOffset", groundOffset);

    // The keyword is enabled here and disabled in OnPostRender, so it is on only while this camera
    // renders.
    if (BGCloudShadow) {
      Shader.EnableKeyword("DA_CLOUDSHADOW");
      float time = Time.time;

      // Color
      float t = Mathf.Max(0f, 1f + Mathf.Sin(time * BGCloudColorAniFrequency) * BGCloudColorAniScale);
      Color shaderColor = BGCloudShadowColor * t;
      Shader.SetGlobalVector("_CloudShadowColor", shaderColor);

      // Texture
      Shader.SetGlobalTexture("_CloudShadowTex", BGCloudShadowTex);

      // Matrix
      float scale = BGCloudScale * 0.1f;
      // Scrolls the shadow texture by speed × time in x and y and scales it by a tenth of
      // BGCloudScale; BGCloudScale 1 gives 0.1.
      Matrix4x4 mat = Matrix4x4.TRS(new Vector3(BGCloudSpeedX * time, BGCloudSpeedZ * time, 0f), Quaternion.identity, new Vector3(scale, scale, scale));
      if (BGCloudLightDirection) {
        // Right-multiplying means a world position is first taken into the light transform's local
        // space and then scaled and scrolled.
        mat *= BGCloudLightDirection.worldToLocalMatrix;
      }
      Shader.SetGlobalMatrix("_CloudShadowProj", mat);
    }
      
    // wind shader impact
    ErrorReportManager.Instance().SetExtraLog(ExtraLogType.GameClient, 0, name);
    GlobalShaderParameter.UpdateWindImpact();
    ErrorReportManager.Instance().ClearExtraLog(ExtraLogType.GameClient);
  }

  // Post-Rendering
  public void OnPostRender() {
    if (BGCloudShadow) {
      Shader.DisableKeyword("DA_CLOUDSHADOW");
    }
  }

  public void OnValidate() {
    RefreshParameter();
  }
}
