/*
 * Hosts the dialogue component and starts a cutscene at its first scene, restoring a configured
 * background color. The finish callback passed to PlayScenarioCutScene is stored here and invoked
 * when the dialogue raises its end event. OnChainActions subscribes to that event and
 * OnUnchainActions removes the subscription.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace ProjectRpg
{
    public class ScenarioCutSceneUI : ManagedUI
    {
        [SerializeField] 
        private ScenarioCutSceneDialogue m_dialogueUI;

        [SerializeField]
        private Image m_backgroundImage;

        [SerializeField] 
        private Color m_originBgColor;

        private Action OnActionEndScenarioCutScene;
        
        public override void Initialize()
        {
            base.Initialize();
            m_dialogueUI.Initialize();
        }

        public void SetBgColor(Color bgColor)
        {
            m_backgroundImage.color = bgColor;
        }

        public void PlayScenarioCutScene(
            ScenarioCutSceneData data, Action onActionFinished = null)
        {
            // An empty cutscene returns before the callback is stored, so onActionFinished is
            // never called in that case.
            if (data.ArrayDatas.Length == 0)
            {
                return;
            }

            // A new call replaces any callback still pending from an earlier cutscene.
            OnActionEndScenarioCutScene = onActionFinished;
            // A color set through SetBgColor lasts only until the next cutscene starts, which
            // resets it to m_originBgColor.
            m_backgroundImage.color = m_originBgColor;
            m_dialogueUI.SetData(data);
            ScenarioSceneData sceneData = data.ArrayDatas[0];
            m_dialogueUI.PlayScene(sceneData);
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();
            m_dialogueUI.OnActionEndScenarioCutScene +=
                OnEndScenarioCutScene;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();
            m_dialogueUI.OnActionEndScenarioCutScene -=
                OnEndScenarioCutScene;
        }

        /// <summary>
        /// Cleared before firing so one finish callback runs at most once per PlayScenarioCutScene.
        /// </summary>
        private void OnEndScenarioCutScene()
        {
            if (OnActionEndScenarioCutScene != null)
            {
                Action onFinished = OnActionEndScenarioCutScene;
                OnActionEndScenarioCutScene = null;
                onFinished();
            }
        }
    }
}
