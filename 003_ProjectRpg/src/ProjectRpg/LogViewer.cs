/*
 * Singleton that, on Initialize, loads the Externals/LogViewer prefab in preload mode and
 * instantiates it with no parent, keeping the instance in LogViwer; if the prefab is missing it
 * returns silently and LogViwer stays null.
 */
using UnityEngine;
using ProjectRpg;

namespace ProjectRpg
{
    internal class LogViewer
        : Singleton<LogViewer>
    {
        const string m_strprefab = "Externals/LogViewer";
        public GameObject LogViwer;

        public void Initialize()
        {
            InitializeLogviewObject();
        }

        void InitializeLogviewObject()
        {
            var prefabObject = ResourceLoader.LoadAsset<Object>(m_strprefab, isPreload: true);
            if (prefabObject == null)
                return;
            LogViwer = ResourceLoader.InstantiatePrefab(prefabObject, null, isPreload: true);
            if (LogViwer != null)
                DalnoTix.Log("Instantiate Logview");
        }
    }
}
