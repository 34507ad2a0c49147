/*
 * Fronts five pools, one per PoolObjectType, created together with the handle and chosen by
 * GetPoolObject. Most calls pick a pool and forward to it; Clear, PrepareClearDefer and ClearDefer
 * run on all five. Initialize must run first, because each pool creates its holder object under
 * ResourceManager.Instance there and uses it when preloading, returning and logging. For a value
 * outside the enum no pool is found, and calls do nothing or return defaults: null, false, true
 * for done and 1 for the rate.
 */
using UnityEngine;

namespace ProjectRpg {
    public class ObjectPoolHandle {
        public enum PoolObjectType
        {
            Model,
            UIModel,
            Sfx,
            UI,
            Etc,
        }

        private readonly ModelObjectPool m_modelObjectPool = new ModelObjectPool();
        private readonly UIModelObjectPool m_uiModelObjectPool = new UIModelObjectPool();
        private readonly SfxObjectPool m_sfxObjectPool = new SfxObjectPool();
        private readonly UIObjectPool m_uiObjectPool = new UIObjectPool();
        private readonly EtcObjectPool m_etcObjectPool = new EtcObjectPool();

        public void Initialize() {
            m_modelObjectPool.Initialize();
            m_uiModelObjectPool.Initialize();
            m_sfxObjectPool.Initialize();
            m_uiObjectPool.Initialize();
            m_etcObjectPool.Initialize();
        }

        public void MakePoolbyPreLoad(string id, int count, PoolObjectType type) {
            BaseObjectPool objectPool = GetPoolObject(type);
            if (objectPool != null) {
                objectPool.MakePoolbyPreLoad(id, count);
            }
        }

        /// <summary>
        /// Runs the pool's preload coroutine on ownMonoBehaviour, which also hosts the asset-load
        /// and fill coroutines the pool starts; all of them stop if that object is deactivated or
        /// destroyed.
        /// </summary>
        public void MakePoolbyPreLoadAsync(string id, int count, PoolObjectType type, MonoBehaviour ownMonoBehaviour, bool isDontDestroy = false) {
            BaseObjectPool objectPool = GetPoolObject(type);
            if (objectPool != null) {
                ownMonoBehaviour.StartCoroutine(objectPool.MakePoolbyPreLoadAsync(id, count, ownMonoBehaviour, isDontDestroy));
            }
        }

        public void MakePoolbyPreLoad(GameObject gameObject, int count, PoolObjectType type) {
            BaseObjectPool objectPool = GetPoolObject(type);
            if (objectPool != null) {
                objectPool.MakePoolbyPreLoad(gameObject, count);
            }
        }

        public void MakePoolbyPreLoadAsync(GameObject gameObject, int count, PoolObjectType type, MonoBehaviour ownMonoBehaviour,
            bool isDontDestroy = false) {
            BaseObjectPool objectPool = GetPoolObject(type);
            if (objectPool != null) {
                ownMonoBehaviour.StartCoroutine(objectPool.MakePoolbyPreLoadAsync(gameObject, count, ownMonoBehaviour, isDontDestroy));
            }
        }

        /// <summary>
        /// Returns null when the type or the id has no pool; an empty queue gives a freshly
        /// instantiated object instead.
        /// </summary>
        public GameObject GetPoolObject(string id, PoolObjectType type) {
            var objectPool = GetPoolObject(type);
            GameObject result = null;

            if (objectPool != null) {
                result = objectPool.GetGameObjectInPool(id);
            }

            return result;
        }

        /// <summary>
        /// Any object the pool does not take back is destroyed, so the caller never keeps ownership
        /// of it. The base pool may already have deactivated and reparented it before Destroy takes
        /// effect at the end of the frame.
        /// </summary>
        public void ReturnToPool(string id, GameObject gameObject, PoolObjectType type) {
            var objectPool = GetPoolObject(type);

            if (objectPool != null && objectPool.ReturnToPool(id, gameObject)) {
                return;
            }

            GameObject.Destroy(gameObject);
        }

        public bool IsExistPool(string id, PoolObjectType type) {
            var objectPool = GetPoolObject(type);

            if (objectPool != null) {
                return objectPool.IsExistPool(id);
            }
            return false;
        }

        public void MakeDontDestroy(string id, PoolObjectType type) {
            var objectPool = GetPoolObject(type);
            if (objectPool != null) {
                objectPool.MakeDontDestroy(id);
            }
        }

        public bool IsDontDestroy(string id, PoolObjectType type) {
            var objectPool = GetPoolObject(type);

            if (objectPool != null) {
                return objectPool.IsDontDestroy(id);
            }
            return false;
        }

        public void Clear() {
            m_modelObjectPool.Clear();
            m_uiModelObjectPool.Clear();
            m_sfxObjectPool.Clear();
            m_uiObjectPool.Clear();
            m_etcObjectPool.Clear();
        }

        public void PrepareClearDefer() {
            m_modelObjectPool.PrepareClearDefer();
            m_uiModelObjectPool.PrepareClearDefer();
            m_sfxObjectPool.PrepareClearDefer();
            m_uiObjectPool.PrepareClearDefer();
            m_etcObjectPool.PrepareClearDefer();
        }

        public void ClearDefer() {
            m_modelObjectPool.ClearDefer();
            m_uiModelObjectPool.ClearDefer();
            m_sfxObjectPool.ClearDefer();
            m_uiObjectPool.ClearDefer();
            m_etcObjectPool.ClearDefer();
        }

        /// <summary>
        /// Trims only when the pool holds more ids than thresholdSize; with the default 0 it trims
        /// whenever any id exists. Example: thresholdSize 10 with 12 ids trims, and with 10 ids it
        /// does not. Pools keep their TargetPoolCount unless PrepareClearDefer ran first.
        /// </summary>
        public void ClearDefer(PoolObjectType type, int thresholdSize = 0) {
            var objectPool = GetPoolObject(type);
            if (objectPool == null) {
                return;
            }

            if (thresholdSize < objectPool.KeyCount) {
                objectPool.ClearDefer();
            }
        }

        public bool IsDonePreloadAsync(PoolObjectType type) {
            var objectPool = GetPoolObject(type);
            // A type with no pool counts as done, and its rate reads as 1.
            if (objectPool == null) {
                return true;
            }

            return objectPool.IsDonePreloadAsync;
        }

        public float GetPreloadAsyncRate(PoolObjectType type) {
            var objectPool = GetPoolObject(type);
            if (objectPool == null) {
                return 1f;
            }

            return objectPool.CurPreloadAsyncRate;
        }

        public void ResetPreLoadAsyncRate(PoolObjectType type) {
            var objectPool = GetPoolObject(type);
            if (objectPool == null) {
                return;
            }
            objectPool.ResetPreLoadAsyncRate();
        }

        /// <summary>
        /// Other values leave objectPool null, and every caller checks for that.
        /// </summary>
        private BaseObjectPool GetPoolObject(PoolObjectType type) {
            BaseObjectPool objectPool = null;

            switch (type) {
                case PoolObjectType.Model:
                    objectPool = m_modelObjectPool;
                    break;

                case PoolObjectType.UIModel:
                    objectPool = m_uiModelObjectPool;
                    break;

                case PoolObjectType.Sfx:
                    objectPool = m_sfxObjectPool;
                    break;

                case PoolObjectType.UI:
                    objectPool = m_uiObjectPool;
                    break;

                case PoolObjectType.Etc:
                    objectPool = m_etcObjectPool;
                    break;
            }
            return objectPool;
        }
    }
}
