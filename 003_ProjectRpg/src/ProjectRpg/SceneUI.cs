/*
 * Base for per-scene UI roots: OpenScene registers this object as the UIManager's current scene UI
 * and loads each fixed UI name into the fixed layer, and CloseScene undoes that by clearing the
 * registration and setup actions and destroying the UIs in every layer except the scenario and
 * chatting layers.
 */
using System.Collections;
using UnityEngine;

namespace ProjectRpg
{
    public class SceneUI : MonoBehaviour
    {
        [SerializeField]
        protected UIManager m_uiManager;

        [SerializeField]
        private string[] m_fixedSceneUiNames;

        public string[] FixedSceneUiNames { get { return m_fixedSceneUiNames; } }

        public IEnumerator OpenScene()
        {
            m_uiManager.SetCurrentSceneUI(this);

            // Yields once per entry, empty names included, so stepping the coroutine advances one
            // name per step; a failed load is logged and loading continues.
            foreach (var sceneUiName in m_fixedSceneUiNames)
            {
                if (string.IsNullOrEmpty(sceneUiName))
                {
                    yield return true;
                    continue;
                }

                var uiComp = m_uiManager.LoadUI<ManagedUI>(sceneUiName, UILayer.FixedLayer);
                if (uiComp == null)
                    DalnoTix.LogError("load failed ui : " + sceneUiName);

                yield return true;
            }
        }

        public virtual void CloseScene()
        {
            m_uiManager.SetCurrentSceneUI(null);
            m_uiManager.ClearUISetupActions();

            foreach (var uiLayer in m_uiManager.UILayerInfos)
            {
                if (uiLayer.Layer == UILayer.ScenarioLayer || uiLayer.Layer == UILayer.ChattingLayer)
                    continue;

                m_uiManager.DestroyUIInLayer(uiLayer.Layer);
            }

            m_uiManager.RefreshDarkBg();
        }

        public virtual void NotifyWillBeClosedManagedUI(ManagedUI ui)
        {
        }

        protected void Awake()
        {
        }
    }
}
