/*
 * Keeps a queue of inactive instances for each prefab, keyed by the lowercased prefab id or name,
 * and hands them out or takes them back. Preloading goes through GetOrMakeGameObjectPool, which
 * makes a GameObjectPool on first use. MakePool or MakePoolAsync then raise TargetPoolCount and
 * instantiate up to it through MakePreLoadPooledObject. The async path counts requested and
 * settled instances, plus asset-load progress, which CurPreloadAsyncRate and IsDonePreloadAsync
 * read. Subclasses must set m_poolTransform in Initialize before objects are preloaded or
 * returned, and may override how an object is prepared when it is handed out or preloaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

namespace ProjectRpg {

    [Serializable]
    public abstract class BaseObjectPool {
        // <ID, Pool>
        protected readonly Dictionary<string, GameObjectPool> m_poolDictionary = new Dictionary<string, GameObjectPool>();
        /// <summary>
        /// Number of instances currently queued across all pools. It goes up when one is preloaded
        /// or returned, and down on each dequeue or destroy. Objects that are handed out, or made
        /// fresh when a queue is empty, are not counted.
        /// </summary>
        protected int m_curPoolCount;
        /// <summary>
        /// Instances requested by async preloads, and how many of them are settled. Skipped, failed
        /// and created instances all count as settled, so the two counts meet once all requested
        /// work has run.
        /// </summary>
        private int m_completePreloadAsyncCount;
        private int m_totalPreloadAsyncCount;
        /// <summary>
        /// Running sum of the progress values reported by async asset loads, measured against the
        /// number of loads started, which the next field holds.
        /// </summary>
        private float m_completePreloadAssetAsyncCount;
        private int m_totalPreloadAssetAsyncCount;

        /// <summary>
        /// Lowercased ids whose prefab is being loaded asynchronously, so a second request for the
        /// same id waits instead of loading it again.
        /// </summary>
        private readonly HashSet<string> m_loadAssetAsyncInProgress = new HashSet<string>();

        /// <summary>
        /// Parent for queued, inactive instances; each subclass's Initialize sets it.
        /// </summary>
        protected Transform m_poolTransform;

        public int KeyCount { get { return m_poolDictionary.Count; } }
        /// <summary>
        /// Also true when nothing was requested, because both counts start at zero.
        /// </summary>
        public bool IsDonePreloadAsync { get { return m_completePreloadAsyncCount == m_totalPreloadAsyncCount; } }

        /// <summary>
        /// When any asset load was started, averages the asset-load fraction and the instance
        /// fraction. Example: 2 loads whose progress sums to 1.5, with 4 of 10 instances settled,
        /// gives (0.75 + 0.4) / 2 = 0.575; with no loads the rate would be 4 / 10 = 0.4. Returns 1
        /// when no async preload was requested.
        /// </summary>
        public float CurPreloadAsyncRate {
            get {
                if (m_totalPreloadAsyncCount <= 0) {
                    return 1f;
                }

                if (m_totalPreloadAssetAsyncCount <= 0) {
                    return Mathf.Clamp01((float)m_completePreloadAsyncCount / m_totalPreloadAsyncCount);
                }

                float rate = (float)m_completePreloadAssetAsyncCount / m_totalPreloadAssetAsyncCount;
                rate += (float)m_completePreloadAsyncCount / m_totalPreloadAsyncCount;
                return Mathf.Clamp01(rate / 2f);
            }
        }

        public bool IsExistPool(string id) {
            // Keys are stored lowercased, so lookups ignore case.
            id = id.ToLower();
            return m_poolDictionary.ContainsKey(id);
        }

        /// <summary>
        /// Zeroes all progress counters. Preload coroutines still running keep adding to the fresh
        /// counters afterwards.
        /// </summary>
        public void ResetPreLoadAsyncRate() {
            m_completePreloadAsyncCount = 0;
            m_totalPreloadAsyncCount = 0;
            m_completePreloadAssetAsyncCount = 0f;
            m_totalPreloadAssetAsyncCount = 0;
        }

        /// <summary>
        /// Marks an existing pool so that Clear and ReducePoolAndRemove leave it alone; an unknown
        /// id makes no pool.
        /// </summary>
        public void MakeDontDestroy(string id) {
            id = id.ToLower();
            if (m_poolDictionary.ContainsKey(id)) {
                m_poolDictionary[id].IsDontDestroy = true;
            } else {
                DalnoTix.LogErrorFormat(true, "MakeDontDestroy Failed - {0}", id);
            }
        }

        public bool IsDontDestroy(string id) {
            id = id.ToLower();
            if (m_poolDictionary.ContainsKey(id)) {
                return m_poolDictionary[id].IsDontDestroy;
            } else {
                return false;
            }
        }

        public abstract void Initialize();

        /// <summary>
        /// Loads the prefab synchronously by id only when no pool with that id exists yet, then
        /// hands it to the GameObject overload.
        /// </summary>
        public void MakePoolbyPreLoad(string id, int preloadCount) {
            GameObject prefabObject = null;
            if (!IsExistPool(id)) {
                prefabObject = ResourceLoader.LoadAsset<GameObject>(id, false);
            }

            MakePoolbyPreLoad(prefabObject, preloadCount);
        }

        /// <summary>
        /// The pool key is the prefab's name, lowercased, so a prefab whose name differs from the
        /// id used elsewhere lands in a separate pool.
        /// </summary>
        public void MakePoolbyPreLoad(GameObject prefabObject, int preloadCount) {
            if (prefabObject == null) {
                DalnoTix.LogError("failed make pool by preload : prefab is null.", true);
                return;
            }

            GameObjectPool objectPool = GetOrMakeGameObjectPool(prefabObject.name, prefabObject);
            MakePool(objectPool, preloadCount);
        }

        /// <summary>
        /// Coroutine body, so nothing runs until it is iterated. The request is added to the total
        /// before the fill starts on ownMonoBehaviour, so the rate drops at once and climbs as
        /// MakePoolAsync settles instances. isDontDestroy applies only if the pool is new.
        /// </summary>
        public IEnumerator MakePoolbyPreLoadAsync(GameObject prefabObject, int preloadCount, MonoBehaviour ownMonoBehaviour, bool isDontDestroy = false) {
            if (prefabObject == null) {
                DalnoTix.LogError("failed make pool by preload : prefab is null.", true);
                yield break;
            }

            m_totalPreloadAsyncCount += preloadCount;
            GameObjectPool objectPool = GetOrMakeGameObjectPool(prefabObject.name, prefabObject, isDontDestroy);

            ownMonoBehaviour.StartCoroutine(MakePoolAsync(objectPool, preloadCount));
        }

        public IEnumerator MakePoolbyPreLoadAsync(string id, int preloadCount, MonoBehaviour ownMonoBehaviour, bool isDontDestroy = false) {
            if (string.IsNullOrEmpty(id)) {
                DalnoTix.LogError("MakePoolbyPreLoadAsync id is Empty.", true);
                yield break;
            }
            GameObject prefabObject = null;
            // Counted before any waiting, so the rate includes this request while the asset loads.
            m_totalPreloadAsyncCount += preloadCount;
            id = id.ToLower();

            // Another request is loading this id. That request creates the pool in the same frame
            // its load finishes, so once this loop ends the pool is found and this request skips
            // its own load.
            while (m_loadAssetAsyncInProgress.Contains(id)) {
                yield return null;
            }

            if (!IsExistPool(id)) {
                // One more asset load for the rate; its progress is summed into
                // m_completePreloadAssetAsyncCount below.
                ++m_totalPreloadAssetAsyncCount;
                m_loadAssetAsyncInProgress.Add(id);
                bool isDone = false;
                float progress = 0f;
                // The loader reports the prefab and progress through callbacks, and this coroutine
                // polls isDone each frame.
                ownMonoBehaviour.StartCoroutine(ResourceLoader.LoadAssetAsync<GameObject>(id,
                    (prefab) => {
                        prefabObject = prefab;
                        isDone = true;
                    },
                    (p) => {
                        progress = p;
                    }));

                float prevProgress = 0f;
                while (!isDone) {
                    // Adds only the change since the previous frame, so the running sum follows
                    // this load's progress without counting any of it twice.
                    m_completePreloadAssetAsyncCount += progress - prevProgress;
                    prevProgress = progress;
                    yield return null;
                }

                m_loadAssetAsyncInProgress.Remove(id);
            }

            // If the load returned no prefab, this gives null, and MakePoolAsync then settles the
            // whole request, so IsDonePreloadAsync can still become true.
            GameObjectPool objectPool = GetOrMakeGameObjectPool(id, prefabObject, isDontDestroy);
            ownMonoBehaviour.StartCoroutine(MakePoolAsync(objectPool, preloadCount));
        }

        /// <summary>
        /// Dequeues a pooled instance and prepares it through SetPoolObject. When the queue is
        /// empty it instantiates a new one from the prefab instead, skipping SetPoolObject and
        /// leaving m_curPoolCount unchanged. Returns null for an unknown name.
        /// </summary>
        public GameObject GetGameObjectInPool(string name) {
            name = name.ToLower();
            GameObject poolObject = null;
            if (m_poolDictionary.ContainsKey(name)) {
                if (m_poolDictionary[name].Pool.Count > 0) {
                    poolObject = m_poolDictionary[name].Pool.Dequeue();
                    // A null entry is logged and returned as null, but it still leaves the queue
                    // and the count.
                    if (poolObject == null) {
                        DalnoTix.LogErrorFormat(true, "BaseObjectPool::GetGameObjectInPool - pool object is null : {0}", name);
                    } else {
                        SetPoolObject(poolObject, m_poolDictionary[name]);
                    }
                    m_curPoolCount--;
                } else {
                    poolObject = ResourceLoader.InstantiatePrefab(m_poolDictionary[name].OriginalGameObject, null, true);
                }
            }
           
            return poolObject;
        }

        /// <summary>
        /// Runs OnReturnToPool on each PoolObjectComponent, moves the object under m_poolTransform,
        /// deactivates it, then enqueues it by id. These steps run even when no pool matches; in
        /// that case false is returned and the caller decides what happens to the object. An empty
        /// id falls back to the object's own name.
        /// </summary>
        public virtual bool ReturnToPool(string id, GameObject poolObject) {
            id = id.ToLower();

            if (poolObject == null) {
                DalnoTix.LogErrorFormat(true, "BaseObjectPool::ReturnToPool - gameobject is null : {0}", id);
                return false;
            }

            var poolObjectComponents = poolObject.GetComponents<PoolObjectComponent>();
            foreach (var com in poolObjectComponents) {
                com.OnReturnToPool();
            }

            // With worldPositionStays set to false, the local transform values are kept under the
            // new parent.
            poolObject.transform.SetParent(m_poolTransform, false);
            poolObject.SetActive(false);

            if (string.IsNullOrEmpty(id)) {
                id = poolObject.name.ToLower();
            }

            if (m_poolDictionary.ContainsKey(id)) {
                GameObjectPool objectPool = m_poolDictionary[id];
                objectPool.Pool.Enqueue(poolObject);
                m_curPoolCount++;
                return true;
            } else {
                DalnoTix.LogWarning("failed return to pool : not found pool : " + id, false);
                return false;
            }
        }

        /// <summary>
        /// Destroys every queued instance of each pool not marked IsDontDestroy and drops that
        /// pool; instances currently handed out are untouched. The keys are copied with ToList
        /// because removing from the dictionary while enumerating it would throw.
        /// </summary>
        public virtual void Clear() {
            foreach (var key in m_poolDictionary.Keys.ToList()) {
                var objectPool = m_poolDictionary[key];
                if (objectPool.IsDontDestroy) {
                    continue;
                }

                foreach (var poolObj in objectPool.Pool) {
                    GameObject.DestroyImmediate(poolObj);
                    --m_curPoolCount;
                }
                m_poolDictionary.Remove(key);
            }
        }

        /// <summary>
        /// Sets every target to zero, so the next ClearDefer destroys all queued instances.
        /// IsDontDestroy pools also get zero, but ReducePoolAndRemove skips them.
        /// </summary>
        public virtual void PrepareClearDefer() {
            foreach (GameObjectPool objectPool in m_poolDictionary.Values) {
                objectPool.TargetPoolCount = 0;
            }
        }

        /// <summary>
        /// Trims each pool down to its TargetPoolCount. Without PrepareClearDefer first, pools keep
        /// their preloaded size and only the extras are destroyed. The log reads
        /// m_poolTransform.name, so Initialize must have run.
        /// </summary>
        public virtual void ClearDefer() {
            foreach (var key in m_poolDictionary.Keys.ToList()) {
                ReducePoolAndRemove(key);
            }
            DalnoTix.LogFormat(false, "ObjectPool ClearDefer Complete - {0} : {1} ({2})", m_poolTransform.name, m_poolDictionary.Count, m_curPoolCount);
        }

        /// <summary>
        /// Example: target 3 with 5 queued destroys 2 and keeps the pool; target 0 destroys all of
        /// them and removes the key. A pool whose instances are all handed out is removed even with
        /// a nonzero target, so returning them later finds no pool.
        /// </summary>
        protected void ReducePoolAndRemove(string key) {
            var objectPool = m_poolDictionary[key];
            if (objectPool.IsDontDestroy) {
                return;
            }

            while (objectPool.TargetPoolCount < objectPool.Pool.Count) {
                var poolObj = objectPool.Pool.Dequeue();
                GameObject.DestroyImmediate(poolObj);
                --m_curPoolCount;
            }

            if (objectPool.Pool.Count == 0) {
                m_poolDictionary.Remove(key);
            }
        }

        /// <summary>
        /// With no parent, local position and rotation are world values, so the object starts at
        /// the origin, unrotated. Scale stays as the instance had it.
        /// </summary>
        protected virtual void SetPoolObject(GameObject poolObject, GameObjectPool objectPool) {
            poolObject.transform.SetParent(null);
            poolObject.transform.localPosition = Vector3.zero;
            poolObject.transform.localRotation = Quaternion.identity;
            poolObject.SetActive(true);
        }

        /// <summary>
        /// Raises the target by preloadCount and instantiates only what the queue lacks. Example:
        /// target 3 with 1 queued (2 handed out) and preloadCount 2 gives target 5 and 4 new
        /// instances.
        /// </summary>
        private void MakePool(GameObjectPool objectPool, int preloadCount) {
            if (objectPool == null) {
                DalnoTix.LogErrorFormat(false, "MakePool GameObjectPool is null");
                return;
            }

            // Tags error reports with the prefab name while instances are made; the tag is cleared
            // after the loop.
            ErrorReportManager.Instance().SetExtraLog(ExtraLogType.GameClient, 0, "MakePool : " + objectPool.OriginalGameObject.name);

            objectPool.TargetPoolCount += preloadCount;

            var loadCount = Math.Max(0, objectPool.TargetPoolCount - objectPool.Pool.Count);

            for (int i = 0; i < loadCount; ++i) {
                GameObject loadObj = MakePreLoadPooledObject(objectPool);
                if (loadObj != null) {
                    ++m_curPoolCount;
                }
            }

            ErrorReportManager.Instance().ClearExtraLog(ExtraLogType.GameClient);
        }

        /// <summary>
        /// Builds one inactive instance under m_poolTransform and enqueues it. On failure it
        /// returns null without enqueuing, so callers count only real instances.
        /// </summary>
        protected virtual GameObject MakePreLoadPooledObject(GameObjectPool objectPool) {
            var poolObject = ResourceLoader.InstantiatePrefab(objectPool.OriginalGameObject, null, true);
            if (poolObject == null) {
                DalnoTix.LogErrorFormat(false, "Preload Instaiate GameObject is null {0}", objectPool.OriginalGameObject.name);
                return null;
            }

            poolObject.transform.SetParent(m_poolTransform);
            poolObject.SetActive(false);

            objectPool.Pool.Enqueue(poolObject);

            return poolObject;
        }

        /// <summary>
        /// Works like MakePool but makes one instance per frame and settles the progress counters.
        /// Example: target 0 with 4 queued and preloadCount 2 gives target 2 and loadCount 0, so 2
        /// are settled at once. Target 5 with 2 queued and preloadCount 1 gives loadCount 4,
        /// settling -3 and then +4. Once the loop ends, the settled count has grown by exactly
        /// preloadCount.
        /// </summary>
        private IEnumerator MakePoolAsync(GameObjectPool objectPool, int preloadCount) {
            if (objectPool == null) {
                DalnoTix.LogErrorFormat(false, "MakePoolAsync GameObjectPool is null");
                // Settles the whole request, so a missing pool does not leave IsDonePreloadAsync
                // false.
                m_completePreloadAsyncCount += preloadCount;
                yield break;
            }

            ErrorReportManager.Instance().SetExtraLog(ExtraLogType.GameClient, 0, "MakePool : " + objectPool.OriginalGameObject.name);

            objectPool.TargetPoolCount += preloadCount;

            var loadCount = Math.Max(0, objectPool.TargetPoolCount - objectPool.Pool.Count);
            m_completePreloadAsyncCount += (preloadCount - loadCount);

            for (int i = 0; i < loadCount; ++i) {
                var loadObj = MakePreLoadPooledObject(objectPool);
                if (loadObj != null) {
                    ++m_curPoolCount;
                }
                // Counted even when instantiation fails, so progress still reaches the total.
                ++m_completePreloadAsyncCount;
                yield return null;
            }

            ErrorReportManager.Instance().ClearExtraLog(ExtraLogType.GameClient);
        }

        /// <summary>
        /// An existing pool is returned as it is, ignoring the prefab and isDontDestroy arguments.
        /// A missing pool with a null prefab gives null.
        /// </summary>
        private GameObjectPool GetOrMakeGameObjectPool(string keyID, GameObject prefabObject, bool isDontDestroy = false) {
            keyID = keyID.ToLower();
            GameObjectPool objectPool;
            if (!m_poolDictionary.TryGetValue(keyID, out objectPool)) {
                if (prefabObject == null) {
                    DalnoTix.LogError("GetGameObjectPool - new GameObjectPool failed. " + keyID, true);
                    return null;
                }

                objectPool = new GameObjectPool(prefabObject) {
                    IsDontDestroy = isDontDestroy,
                };
                m_poolDictionary.Add(keyID, objectPool);
            }
            return objectPool;
        }
    }
}
