/*
 * Collects every Renderer under a GameObject and every material on them, and records each
 * material's original shader and color in a MaterialInfo. Fade-out (the Disappear coroutine or a
 * direct SetDisappear) and hit flashes (HitEffect) work by setting shader properties on all of
 * those materials, and ResetRendererState puts them back. m_isPlayingDisappear is the cancel
 * signal shared by these methods. SetDisappear and ResetRendererState clear it, and the running
 * Disappear coroutine sees the change after its next yield and stops. The finish action goes
 * through InvokeActionFinishDisapear, which clears it, so it runs at most once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ProjectRpg
{
    public class ObjectRenderState
    {
        private static class PropertyNames
        {
            /// <summary>
            /// シェーダー検索用
            /// </summary>
            public const string Color = "_Color";

            /// <summary>
            /// シェーダー検索用
            /// </summary>
            public const string ColorHit = "_ColorHit";

            /// <summary>
            /// シェーダー検索用
            /// </summary>
            public const string Disappear = "_Disappear";

            /// <summary>
            /// シェーダー検索用
            /// </summary>
            public const string Character = "_Character";
        }

        /// <summary>
        /// Stays null when the constructor gets a null object; every public method then returns
        /// without doing anything.
        /// </summary>
        private readonly GameObject m_gameObject;

        /// <summary>
        /// Null if the finder returns no shader for the requested type; in that case SetDisappear
        /// and the shader swap do nothing.
        /// </summary>
        private readonly Shader m_shaderDisappear;

        /// <summary>
        /// フェード中のフラグ
        /// </summary>
        private bool m_isPlayingDisappear;

        /// <summary>
        /// フェードアウトのシェーダーに切り替え済みのフラグ
        /// </summary>
        private bool m_isDisappearShader;

        /// <summary>
        /// フェードアウト完了時のアクション
        /// </summary>
        private Action OnFinishedDisappear;
        
        /// <summary>
        /// シェーダー検索用
        /// </summary>
        public static int ColorHitID;

        /// <summary>
        /// シェーダー検索用
        /// </summary>
        public static int DisappearID;

        /// <summary>
        /// 1体の複数マテリアル(アイテム, 髪)対応配列情報
        /// </summary>
        private readonly List<MaterialInfo> m_materialInfos = new List<MaterialInfo>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="gameObject">キャラ</param>
        /// <param name="shaderDisappear">フェードアウト時</param>
        public ObjectRenderState(GameObject gameObject, AssetBundleShaderFinder.ShaderType shaderDisappear = AssetBundleShaderFinder.ShaderType.CharacterFade)
        {
            // An early return leaves Renderers null and m_materialInfos empty, so the methods
            // below skip their work.
            if (gameObject == null) {
                return;
            }
            m_gameObject = gameObject;
            // Renderers are captured once here; renderers added under the object later are not
            // tracked.
            Renderers = m_gameObject.GetComponentsInChildren<Renderer>();
            OnFinishedDisappear = null;

            m_shaderDisappear = AssetBundleShaderFinder.ShaderFind(shaderDisappear);
            // These static IDs are rewritten with the same values on each construction;
            // MaterialInfo.ResetMaterial and SetDisappear read them.
            ColorHitID = Shader.PropertyToID(PropertyNames.ColorHit);
            DisappearID = Shader.PropertyToID(PropertyNames.Disappear);
           
            // 複数マテリアル用
            m_materialInfos.Clear();
            foreach (Renderer renderer in Renderers)
            {
                if (renderer == null)
                {
                    continue;
                }

                // 配列対応
                foreach (var material in renderer.materials)
                {
                    if (material == null)
                    {
                        continue;
                    }
                    // Renderer.materials gives per-renderer material instances, so the property
                    // changes made through MaterialInfo stay on this object's renderers.
                    m_materialInfos.Add(new MaterialInfo(material));
                }
            }
        }

        private Renderer[] Renderers { get; set; }
        
        public void SetCharacterInfo(bool isEnemy = false)
        {
            if (m_gameObject == null || Renderers == null)
            {
                return;
            }
            
            // Written to the x component of _Character: -1 for an enemy, 1 otherwise.
            int enemyFlag = isEnemy ? -1 : 1;
            Vector4 characterInfo = new Vector4(enemyFlag, 0, 0, 0);
            foreach (MaterialInfo mat in m_materialInfos)
            {
                mat.Material.SetVector(PropertyNames.Character, characterInfo);
            }
        }
        
        public void ResetRendererState()
        {
            // A fade in progress is cancelled: its coroutine stops at its next check, and its
            // finish action runs now.
            if (m_isPlayingDisappear) {
                m_isPlayingDisappear = false;
                InvokeActionFinishDisapear();
            }
            // Cleared so the next fade swaps the disappear shader in again after ResetMaterial
            // restores the originals.
            m_isDisappearShader = false;
            
            if (m_gameObject == null || Renderers == null) {
                return;
            }

            foreach (Renderer renderer in Renderers)
            {
                // Undoes the hiding done at the end of Disappear.
                renderer.enabled = true;
            }
            
            foreach (var materialInfo in m_materialInfos)
            {
                // Restores each material's original shader and color, sets the hit color to clear
                // and sets _Disappear to 1.
                materialInfo.ResetMaterial();
            }
        }

        /// <summary>
        /// フェードのパラメータを設定
        /// </summary>
        /// <param name="scale">0-1</param>
        private void SetDisappearValue(float scale)
        {
            foreach (var materialInfo in m_materialInfos)
            {
                materialInfo.SetDisappear(scale);
            }
        }

        /// <summary>
        /// 色のパラメータを設定
        /// </summary>
        /// <param name="nameID"></param>
        /// <param name="color"></param>
        private void SetColorValue(int nameID, Color color)
        {
            foreach (var materialInfo in m_materialInfos)
            {
                materialInfo.Material.SetColor(nameID, color);
            }
        }

        /// <summary>
        /// 徐々に消える処理
        /// </summary>
        /// <param name="duration">消える時間(秒)</param>
        /// <param name="endDelay">消えた後の待機時間(秒)</param>
        /// <param name="actionFinish">終了時に実行したいAction。存在しない場合はnull</param>
        public IEnumerator Disappear(float duration, float endDelay, Action actionFinish = null)
        {
            if (Renderers == null)
            {
                DalnoTix.LogError("Disappear Renderers is Null");
                InvokeActionFinishDisapear();
                yield break;
            }
            m_isPlayingDisappear = true;
            OnFinishedDisappear = actionFinish;
            // The shader swap happens once, before the first value is written.
            ChangeDisappearShader();

            float elapsedTime = 0;
            float startTime = Time.time;

            // 消えていく
            while (elapsedTime < duration)
            {
                elapsedTime = Time.time - startTime;
                // Goes from 1 down to 0; e.g. with duration 2 and 0.5 s elapsed, alpha is 1 - 0.25
                // = 0.75. If duration is zero or less, the loop never runs and the renderers are
                // hidden at once.
                float alpha = 1 - Mathf.Clamp01(elapsedTime / duration);
                SetDisappearValue(alpha);
                yield return new WaitForEndOfFrame();
                // Checked after each yield, so SetDisappear or ResetRendererState ends the
                // coroutine within one frame and the finish action still runs.
                if (m_isPlayingDisappear == false)
                {
                    InvokeActionFinishDisapear();
                    yield break;
                }
            }
            foreach (var renderer in Renderers)
            {
                // Once the fade reaches 0, the renderers are switched off; ResetRendererState or
                // SetDisappear switch them back on.
                renderer.enabled = false;
            }

            // 消えた後の待機
            elapsedTime = 0;
            startTime = Time.time;
            while (elapsedTime < endDelay)
            {
                elapsedTime = Time.time - startTime;
                yield return new WaitForEndOfFrame();
                if (m_isPlayingDisappear == false)
                {
                    InvokeActionFinishDisapear();
                    yield break;
                }
            }
            // Cleared before the action runs, so the action itself may start a new fade.
            m_isPlayingDisappear = false;
            InvokeActionFinishDisapear();
        }

        private void ChangeDisappearShader()
        {
            if (m_shaderDisappear == null)
            {
                return;
            }

            // The flag keeps the swap to one pass until ResetRendererState clears it.
            if (m_isDisappearShader == false)
            {
                foreach (var materialInfo in m_materialInfos)
                {
                    materialInfo.SetDisappearShader(m_shaderDisappear);
                }
                m_isDisappearShader = true;
            }
        }
        
        /// <summary>
        /// 消失処理を番外で実行したい場合
        /// Disappearが実行された場合、それを中断します。
        ///
        /// Disappearで実行されるOnFinishedDisappearは呼ばれるので、注意して下さい。
        /// </summary>
        /// <param name="alpha">  0-1    : 1が消失</param>
        public void SetDisappear(float alpha)
        {
            if (Renderers == null)
            {
                return;
            }

            if (m_shaderDisappear == null)
            {
                return;
            }

            // The renderers are switched back on first, because a finished Disappear leaves them
            // off.
            foreach (var renderer in Renderers)
            {
                renderer.enabled = true;
            }
            ChangeDisappearShader();
            SetDisappearValue(alpha);

            // A running Disappear is cancelled and its pending finish action runs here.
            if (m_isPlayingDisappear == true)
            {
                m_isPlayingDisappear = false;
                InvokeActionFinishDisapear();
            }
        }

        /// <summary>
        /// Ramps _ColorHit from clear up to color over fadein, holds it for duration, ramps it back
        /// down over fadeout, and ends on Color.clear. Multiplying color by alpha scales all four
        /// channels; e.g. fadein 0.2 at 0.1 s gives color * 0.5. This coroutine is not cancelled by
        /// the fade methods, and a zero phase length skips that phase.
        /// </summary>
        public IEnumerator HitEffect(Color color, float fadein, float duration, float fadeout)
        {
            // なければ終了
            if (m_materialInfos.Any() == false)
            {
                yield break;
            }
            
            // fadein
            float elapsedTime = 0;
            float startTime = Time.time;

            while (elapsedTime < fadein)
            {
                elapsedTime = Time.time - startTime;
                float alpha = Mathf.Clamp01(elapsedTime / fadein);
                SetColorValue(ColorHitID, color * alpha);

                yield return new WaitForEndOfFrame();
            }
            SetColorValue(ColorHitID, color);

            // duration
            elapsedTime = 0;
            startTime = Time.time;

            while (elapsedTime < duration)
            {
                elapsedTime = Time.time - startTime;

                yield return new WaitForEndOfFrame();
            }

            // fadeout
            elapsedTime = 0;
            startTime = Time.time;
            
            while (elapsedTime < fadeout)
            {
                elapsedTime = Time.time - startTime;
                float alpha = 1 - Mathf.Clamp01(elapsedTime / fadeout);
                SetColorValue(ColorHitID, color * alpha);

                yield return new WaitForEndOfFrame();
            }

            SetColorValue(ColorHitID, Color.clear);
        }

        private void InvokeActionFinishDisapear()
        {
            if (OnFinishedDisappear != null)
            {
                OnFinishedDisappear.Invoke();
                // Cleared after the call, so the same action never runs twice.
                OnFinishedDisappear = null;
            }
        }

        /// <summary>
        /// Material情報
        /// </summary>
        private class MaterialInfo {
            public readonly Material Material;
            private readonly Shader m_shaderOriginal;
            private readonly bool m_hasDisappear;
            private readonly bool m_hasColor;
            private readonly Color m_color;
        
            public MaterialInfo(Material material)
            {
                Material = material;
                m_shaderOriginal = material.shader;
                
                m_hasDisappear = material.HasProperty(PropertyNames.Disappear);

                if (material.HasProperty(PropertyNames.Color))
                {
                    m_hasColor = true;
                    // m_color stays default when the material has no _Color, and is then never
                    // used.
                    m_color = material.color;
                }
            }

            public void ResetMaterial()
            {
                Material.shader = m_shaderOriginal;
                if (m_hasColor)
                {
                    Material.color = m_color;
                }
                Material.SetColor(ColorHitID, Color.clear);
                Material.SetFloat(DisappearID, 1);
            }

            public void SetDisappear(float scale)
            {
                // Materials with their own _Disappear get the value directly; others with _Color
                // have their original alpha scaled, e.g. alpha 1 and scale 0.25 give 0.25.
                // Materials with neither are left unchanged.
                if (m_hasDisappear)
                {
                    Material.SetFloat(DisappearID, scale);
                }
                else if (m_hasColor)
                {
                    // Disappearがない場合はα調整
                    var c = m_color;
                    c.a *= scale;
                    Material.color = c;
                }
            }

            public void SetDisappearShader(Shader shaderDisappear)
            {
                if (m_hasDisappear)
                {
                    // shaderが不要な場合
                    return;
                }
                // Only materials without _Disappear get the fade shader, so ones that already
                // support the fade keep their own shader.
                Material.shader = shaderDisappear;
            }
        }
    }
}
