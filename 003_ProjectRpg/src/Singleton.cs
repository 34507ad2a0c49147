/*
 * Generic lazily created MonoBehaviour singleton whose statics are separate for each T. Instance
 * returns the cached object, else one found in the scene, else a new one from MakeInstance, which
 * parents it under a shared "Singleton" root kept across scene loads in play mode. Types listed in
 * IsPrefabSingleton are built from a prefab named after the type, either synchronously or through
 * MakePrefabInstanceAsync.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class Singleton<T> : MonoBehaviour where T: MonoBehaviour
{
    private const string SingletonRootName = "Singleton";

    private static readonly object s_lock = new object();
    private static T s_instance;
    private static bool s_applicationIsQuitting = false;

    public static bool IsApplicationIsQuitting
    {
        get
        {
            // Reported as quitting whenever the active scene is the Main scene, so Instance
            // returns null there as well.
            int activeIndex = SceneManager.GetActiveScene().buildIndex;

            if (activeIndex == (int)SceneDefine.SceneIndex.Main)
                return true;

            return s_applicationIsQuitting;

        }
    }

    public static T Instance
    {
        get
        {
            if (IsApplicationIsQuitting)
            {
                DalnoTix.LogWarning("[Singleton] Instance '" + typeof(T) + "' 어플리케이션이 종료되는 중입니다. null을 반환 합니다.");
                return null;
            }

            lock (s_lock)
            {
                if (s_instance != null)
                    return s_instance;

                s_instance = (T)FindObjectOfType(typeof(T));

                // With more than one object of T present, the found one is returned without being
                // parented under the root.
                if (FindObjectsOfType(typeof(T)).Length > 1)
                {
                    DalnoTix.LogError("[Singleton] 무언가 잘못 되었습니다. - 하나 이상의 싱글톤 객체가 생성되어 있습니다! Reopenning the scene might fix it.");
                    return s_instance;
                }

                // When an object was found, s_instance is already set, so MakeInstance only logs
                // and returns.
                if (IsPrefabSingleton && s_instance == null)
                {
                    GameObject prefab = ResourceLoader.InstantiatePrefab(typeof(T).ToString());
                    MakeInstance(prefab);
                }
                else
                    MakeInstance();

                return s_instance;
            }
        }
    }

    private static bool IsPrefabSingleton
    {
        get { return typeof(T) == typeof(GameData) || typeof(T) == typeof(TouchManagerWrapper) || typeof(T) == typeof(SystemStringDataBox); }
    }

    public static GameObject SingletonRootObject { get; private set; }

    /// <summary>
    /// The coroutine runs on the given MonoBehaviour; onComplete, which may be null, is called
    /// after MakeInstance.
    /// </summary>
    public static void MakePrefabInstanceAsync(MonoBehaviour monoBehaviour, System.Action onComplete)
    {
        if (IsPrefabSingleton == false)
        {
            DalnoTix.LogError("[Singleton] Prefab 으로 된 싱글톤만 사용합니다. MakeInstanceAsync");
            return;
        }

        monoBehaviour.StartCoroutine(ResourceLoader.InstantiatePrefabAsync(typeof(T).ToString(), (prefab) => {
            MakeInstance(prefab);
            if (onComplete != null)
            {
                onComplete();
            }
            return;
        }));
    }



    private static void MakeInstance(GameObject singleton = null)
    {
        if (s_instance != null)
        {
            DalnoTix.Log("[Singleton] 생성되어 사용중인 인스턴스 : " + s_instance.gameObject.name);
            return;
        }


        GameObject rootObject = GameObject.Find(SingletonRootName);

        if (rootObject == null)
        {
            rootObject = new GameObject { name = SingletonRootName };
        }


        SingletonRootObject = rootObject;

        if (Application.isPlaying)
            DontDestroyOnLoad(SingletonRootObject);



        // Without a prefab a new GameObject gets a T component; a prefab object must already carry
        // T, since only GetComponent is used.
        if (singleton == null)
        {
            singleton = new GameObject();
            s_instance = singleton.AddComponent<T>();
        }
        else
        {
            s_instance = singleton.GetComponent<T>();
        }
 
        singleton.name = typeof(T).ToString();
        singleton.transform.SetParent(SingletonRootObject.transform);
    }

    protected virtual void OnDestroy()
    {
    }

    protected virtual void OnApplicationQuit()
    {
        s_applicationIsQuitting = true;
    }
}
