/*
 * Registers a setup callback for InitSceneMainUI before opening the fixed scene UIs, so that when
 * the main UI loads, its click action is wired to InitScene.OnTouchToStart.
 */
using System;
using System.Collections;

namespace ProjectRpg
{
    public class InitSceneUI : SceneUI
    {
        private InitScene m_initScene;
        private readonly WeakReference<InitSceneMainUI> m_weakInitSceneMainUI = new WeakReference<InitSceneMainUI>(null);

        public InitSceneMainUI InitSceneMainUI { get { return m_weakInitSceneMainUI.Target; } }
        
        public IEnumerator SetupScene(InitScene initScene)
        {
            m_initScene = initScene;

            m_uiManager.SetUISetupAction(typeof(InitSceneMainUI), OnSetupInitSceneMainUI);

            return OpenScene();
        }

        private void OnSetupInitSceneMainUI(BaseUI targetUI)
        {
            // Target is set first because the InitSceneMainUI property reads it back on the next
            // line.
            m_weakInitSceneMainUI.Target = targetUI as InitSceneMainUI;
            InitSceneMainUI.OnActionClickUI += m_initScene.OnTouchToStart;
        }
    }

}
