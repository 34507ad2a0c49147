/*
 * Keeps one effect attached to a bone transform. LoadSfx replaces any effect it holds with a new
 * one from SfxFactory, parented under the given object and placed at the bone, and the other
 * methods scale, re-layer, hide or release that held SfxComponent. The UI scale passed to
 * SetRenderLayerUI is remembered, so an effect loaded after that call still gets it when its
 * parent is on the UI layer.
 */
using Protocol;
using UnityEngine;

namespace ProjectRpg
{
    [System.Serializable]
    public class SfxBoneAttach
    {
        [SerializeField]
        Transform m_transform;
        [SerializeField]
        string m_sfxName;

        SfxComponent m_sfxComponent;
        
        /// <summary>
        /// The last scale requested for the UI layer, 1 until one is. It is applied in LoadSfx
        /// only when the parent is on the UI layer.
        /// </summary>
        float m_uiScaleForAsync = 1f;

        public SfxBoneAttach(Transform transform, string sfxName)
        {
            m_transform = transform;
            m_sfxName = sfxName;
        }

        public string TransformName
        {
            // Empty rather than null when no bone is set.
            get { return m_transform == null ? string.Empty : m_transform.name; }
        }

        public string SfxName
        {
            get { return m_sfxName; }
        }

        public void LoadSfx(GameObject parentGameObject, bool isTurn, bool isLimitMaxParticles)
        {
            // Destroys the previously loaded effect first, so each instance holds at most one.
            Clear();

            var gObj = SfxFactory.LoadSfx(m_sfxName, parentGameObject.transform, m_transform, true, false, isTurn);
            if (gObj == null)
                return;

            m_sfxComponent = gObj.GetComponent<SfxComponent>();
            m_sfxComponent.LimitMaxParticlesByTimeScale(isLimitMaxParticles);
            m_sfxComponent.SetRenderLayer(parentGameObject.layer);
            // 나중에 비동기 끝나고 들어온 경우
            if (parentGameObject.layer == (int)GameLayer.UI)
            {
                m_sfxComponent.LocalScale.x = this.m_uiScaleForAsync;
                m_sfxComponent.LocalScale.y = this.m_uiScaleForAsync;
                m_sfxComponent.LocalScale.z = this.m_uiScaleForAsync;
            }
        }

        public void SetRenderLayerUI(float uiSfxScale)
        {
            m_uiScaleForAsync = uiSfxScale;
            // With nothing loaded yet only the scale is kept, and the layer then comes from the
            // parent in LoadSfx.
            if (m_sfxComponent == null)
            {
                return;
            }

            m_sfxComponent.LocalScale.x = uiSfxScale;
            m_sfxComponent.LocalScale.y = uiSfxScale;
            m_sfxComponent.LocalScale.z = uiSfxScale;

            m_sfxComponent.SetRenderLayer((int)GameLayer.UI);
        }

        public void Clear()
        {
            if (m_sfxComponent == null)
                return;

            SfxFactory.DestroySfx(m_sfxComponent.gameObject);
            m_sfxComponent = null;
        }

        public void SetDeactivate()
        {
            if (m_sfxComponent == null)
                return;

            // Unlike Clear, this hands the object to SfxComponent.SetDeactivate instead of
            // destroying it, and drops the reference so a later Clear or LoadSfx no longer touches
            // it.
            m_sfxComponent.SetDeactivate();
            m_sfxComponent = null;
        }

        public void SetActivate(bool value)
        {
            if (m_sfxComponent == null)
                return;

            m_sfxComponent.gameObject.SetActive(value);
        }
    }
}
