/*
 * Declares the UI manager contract: finding scene UI, and loading BaseUI panels by type alone or
 * with a prefab, prefab name, layer or parent object, or straight onto the HUD layer. It also
 * covers destroying panels, opening system dialogs with OK and optional cancel actions, a world
 * canvas bound to a camera, and a busy indicator.
 */
using UnityEngine;

namespace ProjectRpg
{
    public interface IUIManager
    {
        LoadingUI LoadingUI { get; }

        SceneUI GetSceneUI(SceneName sceneName);

        void DestroyUI(BaseUI destroyUI);

        //===PrefabLoadシーケンス
        T LoadUI<T>() where T : BaseUI;
        T LoadUI<T>(GameObject prefab) where T : BaseUI;
        T LoadUI<T>(UILayer uiLayer) where T : BaseUI;
        T LoadUI<T>(string prefabName, UILayer uiLayer) where T : BaseUI;
        T LoadUI<T>(GameObject prefab, UILayer uiLayer) where T : BaseUI;
        T LoadUI<T>(GameObject prefab, GameObject parentObj) where T : BaseUI;

        T LoadUIOnHudLayer<T>(GameObject prefab) where T : BaseUI;
        T LoadUIOnHudLayer<T>() where T : BaseUI;

        void OpenSystemDialog(string message, System.Action actionOk, System.Action actionCancel, UILayer uiLayer = UILayer.None);
        /// <summary>
        /// Overload with no cancel action, where actionOk may be left out.
        /// </summary>
        void OpenSystemDialog(string message, System.Action actionOk = null, UILayer uiLayer = UILayer.None);

        void EnableWorldCanvas(Camera targetCamera);
        void DisableWorldCanvas();

        bool IsShowIndicatorUI();
        void ShowIndicatorUI();
        void HideIndicatorUI();
    }
}
