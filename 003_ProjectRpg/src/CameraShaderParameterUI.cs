/*
 * Before a UI camera renders, pushes the ground offset far down, turns fog off and refreshes an
 * optional GlobalShaderParameter; afterwards restores the fog setting saved in OnPreRender.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class CameraShaderParameterUI : MonoBehaviour {
  public GlobalShaderParameter globalShaderParameter;
  private bool previousFog = false;

  // Pre-Rendering
  public void OnPreRender() {
    Shader.SetGlobalFloat("_GroundOffset", -1000f);

    // ui 에서는 fog 효과가 안나도록 한다.
    previousFog = RenderSettings.fog;
    RenderSettings.fog = false;

    if (globalShaderParameter != null) {
      globalShaderParameter.UpdateSelf();
    }
  }

  // Post-Rendering
  public void OnPostRender() {
    RenderSettings.fog = previousFog;
  }

}
