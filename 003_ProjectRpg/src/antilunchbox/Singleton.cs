// Stand-in for the sound manager plugin's own singleton base, kept beside the plugin's other
// files in the game's sources.
using UnityEngine;

namespace antilunchbox
{
    /// <summary>
    /// One instance of T for the whole application, found in the scene or made on first use and
    /// kept across scene loads.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T s_instance;

        public static T Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = FindObjectOfType<T>();
                    if (s_instance == null)
                    {
                        GameObject singletonObject = new GameObject(typeof(T).Name);
                        DontDestroyOnLoad(singletonObject);
                        s_instance = singletonObject.AddComponent<T>();
                    }
                }
                return s_instance;
            }
        }

        public static bool IsInstantiate()
        {
            return s_instance != null;
        }

        protected virtual void OnDestroy()
        {
            if (s_instance == this)
            {
                s_instance = null;
            }
        }
    }
}
