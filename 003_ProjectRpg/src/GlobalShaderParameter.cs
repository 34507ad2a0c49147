/*
 * Holds the scene-wide lighting settings and pushes them to shaders as global keywords and
 * uniforms. Update advances the _TimeMod vector and reapplies everything each frame, until
 * UpdateSelf is called; from then on Update does nothing and parameters are applied only through
 * UpdateSelf calls. A static graphic option toggles DA_SHADER_LOW. Static wind state is recorded
 * by SetWindImpact and faded each time UpdateWindImpact runs. FadeFrontBg and SetFadeFrontBg drive
 * the _FadeFrontBg global.
 */
using UnityEngine;
using System;
using System.Collections;
using AssetBundles;
using System.Collections.Generic;

[ExecuteInEditMode]
public class GlobalShaderParameter : MonoBehaviour {
  public enum Option {
    Low,
    High,
    Count,
  }

  public static Option GraphicOption {
    get {
      return s_graphicOption;
    }
    // Option.Count matches no case, so it is stored but leaves the DA_SHADER_LOW keyword
    // unchanged.
    set {
      s_graphicOption = value;

      switch (s_graphicOption) {
      case Option.Low:
        Shader.EnableKeyword("DA_SHADER_LOW");
        DalnoTix.Log("### Graphic Option Changed: Low ###", true);
        break;
      case Option.High:
        Shader.DisableKeyword("DA_SHADER_LOW");
        DalnoTix.Log("### Graphic Option Changed: High ###", true);
        break;
      }
    }
  }
  private static Option s_graphicOption = Option.High;

  public static bool IsHighGraphicOption {
    get {
      return Option.High == s_graphicOption;
    } 
  }

  [Header("Test")]
  [SerializeField]
  public bool LightTest = false;

  [Header("Ramp Diffuse Lighting (No Ambient)")]
  public bool RampLight = false;
  public Texture2D RampTex;

  [Header("Specular Lighting")]
  public bool SpecularLight = true;
  [Range(0.0f, 100.0f)]
  public float SpecularPower = 20.0f;
  [Range(0.0f, 2.0f)]
  public float SpecularScale = 1.0f;

  [Header("Rim Lighting (No Kick Lighting)")]
  public bool RimLight = true;
  public Color RimColor = new Color(0.1f, 0.5f, 0.1f);
  [Range(1.0f, 10.0f)]
  public float RimPower = 3.0f;
  [Range(0.0f, 2.0f)]
  public float RimScale = 1.0f;
  public bool RimTopDirection = false;

  [Header("Rim Lighting (For Background Object)")]
  public bool RimBGLight = false;
  public Color RimBGColor = new Color(0.1f, 0.5f, 0.1f);
  [Range(1.0f, 20.0f)]
  public float RimBGPower = 10.0f;
  [Range(0.0f, 2.0f)]
  public float RimBGScale = 1.0f;

  [Header("Kick Lighting")]
  public bool KickLight = true;
  public Color KickColor = new Color(0.5f, 0.3f, 0.1f);
  [Range(1.0f, 10.0f)]
  public float KickPower = 2.0f;
  [Range(0.0f, 2.0f)]
  public float KickScale = 1.0f;

  [Header("Character Shadow Color")]
  public Color CharacterShadowColor = new Color(0.46f, 0.46f, 0.46f);

  private bool m_isSelfUpdate = false;

  /// <summary>
  /// Filled at most once, and only when empty and the asset bundle download has completed. While it
  /// stays empty, every RefreshParameter tries again.
  /// </summary>
  private static readonly List<Shader> s_characterShaders = new List<Shader>();

  private static void InitShaderList() {
    if (0 == s_characterShaders.Count && AssetBundleManager.IsDownloadCompleted) {
      AddShaderList(AssetBundleShaderFinder.ShaderType.CharacterDefault);
      AddShaderList(AssetBundleShaderFinder.ShaderType.CharacterFade);
    }
  }

  private static void AddShaderList(AssetBundleShaderFinder.ShaderType type) {
    var shader = AssetBundleShaderFinder.ShaderFind(type);
    if (null != shader) {
      s_characterShaders.Add(shader);
    }
  }

  public void RefreshParameter() {
    InitShaderList();
    // maximumLOD makes Unity skip subshaders whose LOD is above the limit, so RampLight chooses
    // between the subshaders on either side of these two values.
    int shaderLod = RampLight ? 150 : 145;
    foreach (var shader in s_characterShaders) {
      if (null != shader) {
        shader.maximumLOD = shaderLod;
      }
    }

    if (LightTest) {
      Shader.EnableKeyword("DA_LIGHT_TEST");
    }
    else {
      Shader.DisableKeyword("DA_LIGHT_TEST");
    }

    if (SpecularLight) {
      Shader.EnableKeyword("DA_SPEC_LIGHT");
    }
    else {
      Shader.DisableKeyword("DA_SPEC_LIGHT");
    }

    // The top-direction and normal rim keywords are kept mutually exclusive; both are off when
    // RimLight is false.
    if (RimLight && RimTopDirection) {
      Shader.EnableKeyword("DA_RIM_TOP_LIGHT");
      Shader.DisableKeyword("DA_RIM_LIGHT");
    }
    else if (RimLight) {
      Shader.EnableKeyword("DA_RIM_LIGHT"); 
      Shader.DisableKeyword("DA_RIM_TOP_LIGHT");
    }
    else {
      Shader.DisableKeyword("DA_RIM_LIGHT");
      Shader.DisableKeyword("DA_RIM_TOP_LIGHT");
    }

    if (RimBGLight) {
      Shader.EnableKeyword("DA_RIMBG_LIGHT");
    }
    else {
      Shader.DisableKeyword("DA_RIMBG_LIGHT");
    }

    // Kick lighting is used only when rim lighting is off, even if KickLight is set.
    if (KickLight && !RimLight) {
      Shader.EnableKeyword("DA_KICK_LIGHT");
    }
    else {
      Shader.DisableKeyword("DA_KICK_LIGHT");
    }

    Shader.SetGlobalTexture("_RampTex", RampTex);
    
    Shader.SetGlobalFloat("_SpecularPower", SpecularPower);
    Shader.SetGlobalFloat("_SpecularScale", SpecularScale);

    Shader.SetGlobalVector("_RimColor", RimColor);
    Shader.SetGlobalFloat("_RimPower", RimPower);
    Shader.SetGlobalFloat("_RimScale", RimScale);

    Shader.SetGlobalVector("_RimBGColor", RimBGColor);
    Shader.SetGlobalFloat("_RimBGPower", RimBGPower);
    Shader.SetGlobalFloat("_RimBGScale", RimBGScale);

    Shader.SetGlobalVector("_KickColor", KickColor);
    Shader.SetGlobalFloat("_KickPower", KickPower);
    Shader.SetGlobalFloat("_KickScale", KickScale);

    Shader.SetGlobalVector("_ProjShadowColor", CharacterShadowColor);
  }

  /// <summary>
  /// Set Wind Local Position
  /// </summary>
   public static void SetWindImpact(Vector3 worldPosition, float scale) {
     // Only x, y and z are stored here; w is computed from the scale each time UpdateWindImpact
     // runs.
     s_windImpactStartTime = Time.time;
     s_windImpactScale = scale;
     s_windImpactWorldPosition.x = worldPosition.x;
     s_windImpactWorldPosition.y = worldPosition.y;
     s_windImpactWorldPosition.z = worldPosition.z;
   }

  private static float s_windImpactStartTime = 0f;
  private static float s_windImpactScale = 0f;
  private static Vector4 s_windImpactWorldPosition = Vector4.zero;

  public static void UpdateWindImpact() {
    ErrorReportManager.Instance().SetExtraLog(ExtraLogType.GameClient, 1, "UpdateWindImpact()");

    // The impact fades linearly over 2 seconds: with scale 3 and 0.5 s elapsed, eyes is 0.75 and w
    // is 2.25. From 2 s on, a zero vector is sent.
    var elapseTime = Time.time - s_windImpactStartTime;

    // 2초동안 유지
    if (elapseTime < 2f) {
      var eyes = 1f - elapseTime / 2f;
      s_windImpactWorldPosition.w = s_windImpactScale * eyes;
      if (float.IsNaN(s_windImpactWorldPosition.x) || float.IsNaN(s_windImpactWorldPosition.y) || float.IsNaN(s_windImpactWorldPosition.z) || float.IsNaN(s_windImpactWorldPosition.w)) {
        // With any NaN component the global is left at its previous value.
        return;
      }

      ErrorReportManager.Instance().SetExtraLog(ExtraLogType.GameClient, 2, s_windImpactWorldPosition.ToString());
      Shader.SetGlobalVector("_LeavesImpact", s_windImpactWorldPosition);
    }
    else {
      Shader.SetGlobalVector("_LeavesImpact", Vector4.zero);
    }
  }

  public static IEnumerator FadeFrontBg(float duration, bool isFadeOut = true) {
    var alpha = isFadeOut ? 1.0f : 0.0f;
    var startTime = Time.time;
    var elapsedTime = 0f;

    // Fade out goes 1 → 0, fade in 0 → 1. A zero or negative duration skips the loop and sets only
    // the final value.
    while (elapsedTime < duration) {
      elapsedTime = Time.time - startTime;

      alpha = elapsedTime / duration;
      if (isFadeOut) {
        alpha = 1.0f - alpha;
      }

      Shader.SetGlobalFloat("_FadeFrontBg", alpha);
      yield return new WaitForEndOfFrame();
    }

    // Sets the exact end value, since the last value in the loop is computed from a time reading
    // taken before the final wait.
    alpha = isFadeOut ? 0.0f : 1.0f;
    Shader.SetGlobalFloat("_FadeFrontBg", alpha);
  }

  public static void SetFadeFrontBg(float val) {
    Shader.SetGlobalFloat("_FadeFrontBg", val);
  }

  void Start() {
    // Wind
    Shader.SetGlobalVector("_LeavesImpact", Vector4.zero);

    // FadeInOut
    Shader.SetGlobalFloat("_FadeFrontBg", 1.0f);

    RefreshParameter();

    // Restarts the shared time counter used by SetTime for every instance.
    s_totalTime = 0f;
  }

  private static void SetTime() {
    s_totalTime += Time.deltaTime;
    // Wraps the time into the range -120..120: after 250 s, 250 % 240 = 10 and 10 - 120 = -110.
    // The vector then holds -5.5, -110, -220 and -330.
    var modTargetTime = s_totalTime % 240f - 120f;
    var timeModVec = new Vector4(modTargetTime / 20f, modTargetTime, modTargetTime * 2f, modTargetTime * 3f);
    Shader.SetGlobalVector("_TimeMod", timeModVec);
  }

  private static float s_totalTime = 0f;

  public void UpdateSelf() {
    // The flag is never cleared, so after this call Update stops calling SetTime and
    // RefreshParameter.
    m_isSelfUpdate = true;
    RefreshParameter();
  }

  void Update() {
    if (m_isSelfUpdate) {
      return;
    }

    SetTime();
    RefreshParameter();
  }

}
