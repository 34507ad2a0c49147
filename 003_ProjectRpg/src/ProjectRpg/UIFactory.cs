/*
 * Builds UI objects through ResourceManager from a prefab name or prefab, places them under a
 * parent with a reset local transform, and returns their BaseUI-derived component after storing
 * the prefab name and calling Initialize; destroying returns the object to the UI pool under that
 * stored name.
 */
using UnityEngine;

namespace ProjectRpg
{
    /// <summary>
    /// UI를 생성하거나 파괴하는 역할을 맡은 클래스
    /// </summary>
    public static class UIFactory
    {
        /// <summary>
        /// UI를 현재 메모리(Pool or Memory)에서 파괴하는 함수
        /// </summary>
        public static void DestroyUI(BaseUI destroyUI)
        {
            if (destroyUI == null)
                return;

            // The pool entry is chosen by the PrefabName set in InitializeUI.
            ResourceManager.ReturnToUIPool(destroyUI.PrefabName, destroyUI.gameObject);
        }

        /// <summary>
        /// UI를 불러오는 함수
        /// </summary>
        public static T LoadUI<T>(string prefabName, GameObject parentObj)
            where T : BaseUI
        {
            // parentObj must not be null, because its transform is read before any check.
            GameObject uiObj = Singleton<ResourceManager>.Instance.LoadUI(prefabName, true, parentObj.transform, true);
            if (uiObj == null)
                return null;

            // The instance sits at the parent's origin with no rotation and unit scale.
            uiObj.transform.localPosition = Vector3.zero;
            uiObj.transform.localRotation = Quaternion.identity;
            uiObj.transform.localScale = Vector3.one;

            return InitializeUI<T>(uiObj, prefabName);
        }

        public static T LoadUI<T>(GameObject prefab, GameObject parentObj)
            where T : BaseUI
        {
            GameObject uiObj = Singleton<ResourceManager>.Instance.LoadUI(prefab, true, parentObj.transform, true);
            if (uiObj == null)
                return null;

            uiObj.transform.localPosition = Vector3.zero;
            uiObj.transform.localRotation = Quaternion.identity;
            uiObj.transform.localScale = Vector3.one;

            // The prefab's name becomes the key that DestroyUI later uses for pooling.
            return InitializeUI<T>(uiObj, prefab.name);
        }

        private static T InitializeUI<T>(GameObject uiObj, string prefabName)
            where T : BaseUI
        {
            T ui = uiObj.GetComponent<T>();
            // If the object lacks the requested component, it is destroyed immediately rather than
            // pooled, and null is returned.
            if ((Object)ui == null)
            {
                Object.DestroyImmediate(uiObj);
                return null;
            }

            ui.PrefabName = prefabName;
            ui.Initialize();
            return ui;
        }
    }
}
