// Stand-in for Unity's scene management (UnityEngine.SceneManagement, UnityEngine.AsyncOperation): scenes come from the
// stand-in's own SceneTable; loading one destroys the roots not kept by DontDestroyOnLoad and creates the scene's main camera
// and root object.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        internal float m_Progress;
        public bool isDone => m_IsDone;
        public float progress => m_Progress;
        internal void Complete() { m_IsDone = true; m_Progress = 1f; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int m_Index;
        internal string m_Name;
        public string name => m_Name ?? "";
        public int buildIndex => m_Index;
    }

    /// <summary>
    /// The stand-in's own scene list (not part of Unity's API): Add(name, rootClass) in build order (index = order added).
    /// A loaded scene is a GameObject named after the scene holding rootClass.
    /// </summary>
    public static class SceneTable
    {
        internal static readonly List<KeyValuePair<string, Type>> s_Scenes = new List<KeyValuePair<string, Type>>();
        public static void Add(string name, Type rootClass)
        {
            s_Scenes.RemoveAll(p => p.Key == name);
            s_Scenes.Add(new KeyValuePair<string, Type>(name, rootClass));
        }
        internal static int IndexOf(string name) => s_Scenes.FindIndex(p => p.Key == name);
    }

    public static class SceneManager
    {
        static Scene s_Active = new Scene { m_Index = -1, m_Name = "" };

        internal static void ResetState()
        {
            s_Active = new Scene { m_Index = -1, m_Name = "" };
            SceneTable.s_Scenes.Clear();
        }

        public static Scene GetActiveScene() => s_Active;

        /// <summary>Loads at the end of the current frame, as Unity does.</summary>
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Resolve(sceneName);
            EngineLoop.s_PendingSceneLoad = () => Load(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            Resolve(sceneName);
            var op = new AsyncOperation { m_Progress = 0.9f };
            EngineLoop.s_PendingSceneLoad = () => { Load(sceneName, mode); op.Complete(); };
            return op;
        }

        static Type Resolve(string name)
        {
            int i = SceneTable.IndexOf(name);
            if (i < 0) throw new ArgumentException("Scene '" + name + "' is not in the scene table");
            return SceneTable.s_Scenes[i].Value;
        }

        internal static void Load(string name, LoadSceneMode mode)
        {
            Type root = Resolve(name);
            if (mode == LoadSceneMode.Single)
                foreach (var go in GameObject.s_Live.ToArray())
                    if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad && !go.m_IsAsset) EngineLoop.DestroyNow(go);
            s_Active = new Scene { m_Index = SceneTable.IndexOf(name), m_Name = name };
            // every scene holds a main camera, as a new Unity scene does
            new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            var sceneObject = new GameObject(name);
            if (root != null)
            {
                // the root's serialized references are filled before its Awake, as a scene's saved objects are
                sceneObject.SetActive(false);
                Resources.FillSerializedFields(sceneObject.AddComponent(root));
                sceneObject.SetActive(true);
            }
            foreach (var mb in EngineLoop.LiveBehaviours())
                if (mb.m_GameObject.activeInHierarchy) Messages.Send(mb, "OnLevelWasLoaded", s_Active.buildIndex);
        }

        /// <summary>Makes the named scene current at once (the start uses it for its first scene).</summary>
        public static void LoadSceneNow(string sceneName) => Load(sceneName, LoadSceneMode.Single);
    }
}
