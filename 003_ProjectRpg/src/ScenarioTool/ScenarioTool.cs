/*
 * Runs the tool scene's startup while a loading image shows. Asset bundles are initialized and
 * fully loaded, game data is initialized, and DataManager builds its name lists and sets its data
 * path. The tool UI is initialized last, after those lists exist, and then the loading image is
 * hidden.
 */
namespace ScenarioTool
{
    using AssetBundles;

    using System.Collections;

    using UnityEngine;

    public class ScenarioTool : MonoBehaviour
    {
        [SerializeField] private ScenarioToolUI m_scenarioToolUI;
        [SerializeField] private GameObject m_loadingImage;

		private IEnumerator InitializeAssetBundles()
        {
            {
                AssetBundleManager.SetSourceAssetBundleURL("http://203.0.113.10:10575/assets/");

                // Initialize AssetBundleManifest which loads the AssetBundleManifest object.
                var request = AssetBundleManager.Initialize();
                // A null request means there is nothing to wait on before loading the assets.
                if (request != null)
                {
                    yield return StartCoroutine(request);
                }
            }

            yield return StartCoroutine(AssetBundleManager.LoadAllAssets());
        }

        private IEnumerator Start()
        {
            this.m_loadingImage.SetActive(true);

            yield return StartCoroutine(this.InitializeAssetBundles());
            yield return StartCoroutine(GameData.Instance.Initialize());

            DataManager.Instance.Initialize();
            DataManager.Instance.SetPath();

            this.m_scenarioToolUI.Initialize();

            this.m_loadingImage.SetActive(false);
        }
    }
}
