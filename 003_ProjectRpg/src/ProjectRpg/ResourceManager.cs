/*
 * Loads assets and game objects for the rest of the game and keeps them so later requests skip a
 * fresh load. Plain assets go through LoadAssetPool or LoadAssetAsync into one dictionary keyed by
 * type and name. UI, effect, model and other objects all pass through LoadPoolObject, which draws
 * from the lazily made pool handle and falls back to a new instance. The static ReturnTo methods
 * give objects back by name and pool type, so an object must be returned under the name and type
 * it was loaded with. Two flags guard the village and battle preloads, and ClearSceneResources
 * resets both between scenes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ProjectRpg
{
    /// <summary>
    /// Loads the game's assets and keeps them for reuse. Plain assets (textures, sprites, clips)
    /// are kept by name after their first load; game objects go through the five object pools of
    /// ObjectPoolHandle, so a returned object is handed out again instead of being made anew.
    /// </summary>
    public class ResourceManager : Singleton<ResourceManager>
    {
        // 배틀 공통 리소스 예상 로딩 개수
        private const int BattleLabelPreloadCount = 5;
        /// <summary>
        /// Instances made ahead for the character HUD pool in StartPredictPreloadForBattleCommon.
        /// </summary>
        private const int BattleHudPreloadCount = 5;
        /// <summary>
        /// Each predicted model gets one instance, and only when no Model pool of that name exists
        /// yet.
        /// </summary>
        private const int ModelPreloadCount = 1;

        /// <summary>
        /// Each of these five label UIs gets BattleLabelPreloadCount instances, so the battle
        /// preload asks for 5 × 5 = 25 label objects.
        /// </summary>
        private static readonly string[] s_battleCommonUINames =
        {
            UiNames.BattleEventLabelUI,
            UiNames.BuffEffectLabelUI,
            UiNames.SkillCastingLabelUI,
            UiNames.DamageLabelUI,
            UiNames.RecoveryLabelUI,
        };

        /// <summary>
        /// Preloaded into the Etc pool, not the UI pool, with the same count as the labels.
        /// </summary>
        private const string BattleLabelDummyName = "BattleLabelDummy";

        // 로드된 에셋
        //      Key : 타입 이름 + 에셋 이름
        private readonly Dictionary<string, Object> m_assetPool = new Dictionary<string, Object>();

        /// <summary>
        /// Read only through PoolHandle, which creates and initializes it on first use.
        /// </summary>
        private ObjectPoolHandle m_objectPoolHandle;
        /// <summary>
        /// Made lazily by SfxRootTransform; if the root object is destroyed, Unity's null
        /// comparison makes the getter build a new one.
        /// </summary>
        private GameObject m_sfxRoot;
        /// <summary>
        /// Kept by GetDontDestroyUIList once a load finds the asset.
        /// </summary>
        private DontDestroyUIList m_dontDestroyUIList;

        /// <summary>
        /// Set only when StartPreloadForVillageScene finishes; PreparePreLoading and
        /// ClearSceneResources set it back to false.
        /// </summary>
        private bool m_isCompletePreloadForVillageScene = false;
        /// <summary>
        /// Lets StartPredictPreloadForBattleCommon run once per scene; ClearSceneResources clears
        /// it.
        /// </summary>
        private bool m_isStartedPredictPreloadForBattleCommon = false;

        //==========================================================================================
        // 프로퍼티
        //==========================================================================================
        /// <summary>
        /// Made on first use rather than in Awake: the pools parent themselves under Instance,
        /// which is set only after Awake has run.
        /// </summary>
        private ObjectPoolHandle PoolHandle
        {
            get
            {
                if (m_objectPoolHandle == null)
                {
                    m_objectPoolHandle = new ObjectPoolHandle();
                    m_objectPoolHandle.Initialize();
                }
                return m_objectPoolHandle;
            }
        }

        /// <summary>
        /// Effects loaded without a parent sit under this object, so they can be hidden together.
        /// </summary>
        private Transform SfxRootTransform
        {
            get
            {
                if (m_sfxRoot == null)
                {
                    // The root is parented under the manager's own transform, so it lives and is
                    // destroyed with the manager.
                    m_sfxRoot = new GameObject("SfxRoot");
                    m_sfxRoot.transform.SetParent(transform, false);
                }
                return m_sfxRoot.transform;
            }
        }

        //==========================================================================================
        // 에셋 풀
        //==========================================================================================
        /// <summary>
        /// The first load of a name is kept; later calls get the same asset. A failed load is not
        /// kept, so a later call tries again.
        /// </summary>
        public static T LoadAssetPool<T>(string assetName) where T : Object
        {
            // An empty or null name returns null before Instance is reached.
            if (string.IsNullOrEmpty(assetName))
            {
                return null;
            }

            return Instance.GetOrLoadAsset<T>(assetName);
        }

        public static Texture2D LoadTexturePool(string textureName)
        {
            return LoadAssetPool<Texture2D>(textureName);
        }

        public static Sprite LoadSpritePool(string spriteName)
        {
            return LoadAssetPool<Sprite>(spriteName);
        }

        /// <summary>
        /// onCompleteLoad gets null when the asset is missing. A kept asset is handed over at once.
        /// </summary>
        public void LoadAssetAsync<T>(string assetName, Action<T> onCompleteLoad) where T : Object
        {
            // For an empty name the callback still runs, with null, and no load starts.
            if (string.IsNullOrEmpty(assetName))
            {
                if (onCompleteLoad != null)
                {
                    onCompleteLoad(null);
                }
                return;
            }

            Object asset;
            // Uses the same key as LoadAssetPool, so a synchronous and an asynchronous load of one
            // name and type share one entry; the asset != null test uses Unity's comparison, so an
            // entry whose asset was destroyed is loaded again.
            if (m_assetPool.TryGetValue(GetAssetKey<T>(assetName), out asset) && asset != null)
            {
                if (onCompleteLoad != null)
                {
                    onCompleteLoad(asset as T);
                }
                return;
            }

            // The load runs as a coroutine on this manager, so the callback comes in a later
            // frame; only a non-null result is stored.
            StartCoroutine(ResourceLoader.LoadAssetAsync<T>(assetName, (loadedAsset) =>
            {
                if (loadedAsset != null)
                {
                    m_assetPool[GetAssetKey<T>(assetName)] = loadedAsset;
                }

                if (onCompleteLoad != null)
                {
                    onCompleteLoad(loadedAsset);
                }
            }));
        }

        //==========================================================================================
        // 오브젝트 로드
        //==========================================================================================
        public GameObject LoadUI(string prefabName, bool isUsePool, Transform parent, bool isActive)
        {
            // With no prefab given, LoadPoolObject loads the prefab by this name.
            return LoadPoolObject(prefabName, null, ObjectPoolHandle.PoolObjectType.UI, isUsePool, parent, isActive);
        }

        public GameObject LoadUI(GameObject prefab, bool isUsePool, Transform parent, bool isActive)
        {
            if (prefab == null)
            {
                DalnoTix.LogError("failed load ui : prefab is null.", true);
                return null;
            }

            // The prefab's name becomes the pool id, so the object has to be returned under
            // prefab.name.
            return LoadPoolObject(prefab.name, prefab, ObjectPoolHandle.PoolObjectType.UI, isUsePool, parent, isActive);
        }

        public GameObject LoadEtc(string prefabName, bool isUsePool = true, Transform parent = null, bool isActive = true)
        {
            return LoadPoolObject(prefabName, null, ObjectPoolHandle.PoolObjectType.Etc, isUsePool, parent, isActive);
        }

        /// <summary>
        /// Effects always come from the effect pool. Without a parent they go under the effect root.
        /// </summary>
        public GameObject LoadSfx(string sfxName, Transform parent)
        {
            // A null parent is replaced by the shared effect root, which is made here if it does
            // not exist yet.
            return LoadPoolObject(sfxName, null, ObjectPoolHandle.PoolObjectType.Sfx, true, parent != null ? parent : SfxRootTransform, true);
        }

        /// <summary>
        /// The model's scale is the prefab's times scale. isResetLocalTransform puts it on the
        /// parent's origin.
        /// </summary>
        public GameObject LoadModel(string modelName, float scale, Transform parent = null, bool isUsePool = true, bool isResetLocalTransform = true)
        {
            // Models are always made active; only a non-null result gets the scale and position
            // setup.
            GameObject model = LoadPoolObject(modelName, null, ObjectPoolHandle.PoolObjectType.Model, isUsePool, parent, true);
            if (model != null)
            {
                SetupModelTransform(model, scale, isResetLocalTransform);
            }
            return model;
        }

        public GameObject LoadModel(ModelDataID modelDataID, float scale, Transform parent = null, bool isUsePool = true, bool isResetLocalTransform = true)
        {
            ModelData modelData = Singleton<GameData>.Instance.GetModelData(modelDataID);
            if (modelData == null)
            {
                DalnoTix.LogError("failed load model : not found model data : " + modelDataID, true);
                return null;
            }

            // The model is found by its data's ResourceName, which is also the pool id to return
            // it under.
            return LoadModel(modelData.ResourceName, scale, parent, isUsePool, isResetLocalTransform);
        }

        /// <summary>
        /// The prefab loads over several frames; the model is then made as LoadModel does, from the
        /// UI model pool when isUIModel is set. onCompleteLoad gets null on failure.
        /// </summary>
        public IEnumerator LoadModelAsync(string modelName, float scale, Action<GameObject> onCompleteLoad, Transform parent = null, bool isUsePool = true, bool isUIModel = false, bool isResetLocalTransform = true)
        {
            // UI models and world models keep separate pools, so the object must go back through
            // ReturnToUIModelPool or ReturnToModelPool to match how it was loaded.
            ObjectPoolHandle.PoolObjectType poolType = isUIModel ? ObjectPoolHandle.PoolObjectType.UIModel : ObjectPoolHandle.PoolObjectType.Model;
            GameObject prefab = null;

            // The prefab is loaded only when it will be used: always without a pool, and with a
            // pool only when no pool of that name exists yet; otherwise prefab stays null and the
            // existing pool is used.
            if (string.IsNullOrEmpty(modelName) == false && (isUsePool == false || PoolHandle.IsExistPool(modelName, poolType) == false))
            {
                bool isDone = false;
                yield return StartCoroutine(ResourceLoader.LoadAssetAsync<GameObject>(modelName, (loadedPrefab) =>
                {
                    prefab = loadedPrefab;
                    isDone = true;
                }));

                // Waits more frames until the loader's callback has set the prefab.
                while (isDone == false)
                {
                    yield return null;
                }
            }

            // If the async load gave null, LoadPoolObject falls back to loading by name; an empty
            // name logs an error and yields null.
            GameObject model = LoadPoolObject(modelName, prefab, poolType, isUsePool, parent, true);
            if (model != null)
            {
                SetupModelTransform(model, scale, isResetLocalTransform);
            }

            // The callback runs on every path, with null when no model could be made.
            if (onCompleteLoad != null)
            {
                onCompleteLoad(model);
            }
        }

        //==========================================================================================
        // 오브젝트 반환
        //==========================================================================================
        public static void ReturnToUIPool(string prefabName, GameObject uiObject)
        {
            // The prefab name must match the one used in LoadUI, since it selects the pool.
            ReturnToPool(prefabName, uiObject, ObjectPoolHandle.PoolObjectType.UI);
        }

        public static void ReturnToEtcPool(string prefabName, GameObject etcObject)
        {
            ReturnToPool(prefabName, etcObject, ObjectPoolHandle.PoolObjectType.Etc);
        }

        public static void ReturnToSfxPool(string sfxName, GameObject sfxObject)
        {
            ReturnToPool(sfxName, sfxObject, ObjectPoolHandle.PoolObjectType.Sfx);
        }

        public static void ReturnToModelPool(string modelName, GameObject modelObject)
        {
            ReturnToPool(modelName, modelObject, ObjectPoolHandle.PoolObjectType.Model);
        }

        public static void ReturnToUIModelPool(string modelName, GameObject modelObject)
        {
            ReturnToPool(modelName, modelObject, ObjectPoolHandle.PoolObjectType.UIModel);
        }

        //==========================================================================================
        // 풀 관리
        //==========================================================================================
        public void MakeDontDestroy(string id, ObjectPoolHandle.PoolObjectType type)
        {
            PoolHandle.MakeDontDestroy(id, type);
        }

        public void MakePoolbyPreLoadSfx(string sfxName, int count)
        {
            PoolHandle.MakePoolbyPreLoad(sfxName, count, ObjectPoolHandle.PoolObjectType.Sfx);
        }

        public void MakePoolbyPreLoadSfx(GameObject sfxObject, int count)
        {
            PoolHandle.MakePoolbyPreLoad(sfxObject, count, ObjectPoolHandle.PoolObjectType.Sfx);
        }

        /// <summary>
        /// Trims the pool only when it holds more ids than thresholdSize.
        /// </summary>
        public void ClearDeferPreLoads(ObjectPoolHandle.PoolObjectType type, int thresholdSize)
        {
            PoolHandle.ClearDefer(type, thresholdSize);
        }

        public void SetActiveSfxRoot(bool isActive)
        {
            // Hides or shows every effect parented under the root at once; effects loaded with
            // their own parent are left as they are.
            SfxRootTransform.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// UIs named in the DontDestroyUIList asset stay loaded across scenes.
        /// </summary>
        public bool IsDontDestroyUI(string uiName)
        {
            DontDestroyUIList dontDestroyUIList = GetDontDestroyUIList();
            if (dontDestroyUIList == null)
            {
                return false;
            }

            // A name on either the village list or the tutorial list counts; without the list
            // asset the answer is false.
            return dontDestroyUIList.VillageUINames.Contains(uiName) || dontDestroyUIList.TutorialUINames.Contains(uiName);
        }

        /// <summary>
        /// Idle pooled objects of pools not kept across scenes are destroyed and the kept assets
        /// are dropped. Objects still in use are left alone.
        /// </summary>
        public void ClearSceneResources()
        {
            // Runs the pool handle's two clearing steps in this order, then empties the asset
            // dictionary, so every later LoadAssetPool call loads through the loader again.
            PoolHandle.PrepareClearDefer();
            PoolHandle.ClearDefer();
            m_assetPool.Clear();

            // With both flags reset, the next scene runs the village preload and the battle
            // preload again.
            m_isCompletePreloadForVillageScene = false;
            m_isStartedPredictPreloadForBattleCommon = false;
        }

        //==========================================================================================
        // 마을 프리로딩
        //==========================================================================================
        public void PreparePreLoading()
        {
            // Only the UI, Model and Sfx preload rates are reset; the Etc rate is left as it is.
            m_isCompletePreloadForVillageScene = false;

            PoolHandle.ResetPreLoadAsyncRate(ObjectPoolHandle.PoolObjectType.UI);
            PoolHandle.ResetPreLoadAsyncRate(ObjectPoolHandle.PoolObjectType.Model);
            PoolHandle.ResetPreLoadAsyncRate(ObjectPoolHandle.PoolObjectType.Sfx);
        }

        /// <summary>
        /// Pools the village's screens, one of each, kept across scenes. Completes when every pool
        /// is filled.
        /// </summary>
        public IEnumerator StartPreloadForVillageScene()
        {
            DontDestroyUIList dontDestroyUIList = GetDontDestroyUIList();
            if (dontDestroyUIList != null)
            {
                // Names that already have a UI pool are skipped, so a later visit only asks for
                // screens not yet pooled.
                foreach (string uiName in dontDestroyUIList.VillageUINames)
                {
                    if (PoolHandle.IsExistPool(uiName, ObjectPoolHandle.PoolObjectType.UI))
                    {
                        continue;
                    }

                    PoolHandle.MakePoolbyPreLoadAsync(uiName, 1, ObjectPoolHandle.PoolObjectType.UI, this, true);
                }
            }

            // Waits one frame after sending the requests, then polls the UI pools' progress every
            // frame until done.
            yield return null;

            while (PoolHandle.IsDonePreloadAsync(ObjectPoolHandle.PoolObjectType.UI) == false)
            {
                yield return null;
            }

            m_isCompletePreloadForVillageScene = true;
        }

        public float PreloadForVillageSceneRate()
        {
            // Reports 1 once the flag is set; before that it reports the UI pools' async progress.
            return m_isCompletePreloadForVillageScene ? 1f : PoolHandle.GetPreloadAsyncRate(ObjectPoolHandle.PoolObjectType.UI);
        }

        public bool IsCompletePreloadForVillageScene()
        {
            return m_isCompletePreloadForVillageScene;
        }

        //==========================================================================================
        // 전투 예상 프리로딩
        //==========================================================================================
        /// <summary>
        /// Pools the labels every battle uses. Runs once until the scene resources are cleared.
        /// </summary>
        public void StartPredictPreloadForBattleCommon()
        {
            if (m_isStartedPredictPreloadForBattleCommon)
            {
                return;
            }
            m_isStartedPredictPreloadForBattleCommon = true;

            // Five names with five instances each, followed by five HUDs and five dummies: 35
            // objects requested.
            foreach (string uiName in s_battleCommonUINames)
            {
                PoolHandle.MakePoolbyPreLoadAsync(uiName, BattleLabelPreloadCount, ObjectPoolHandle.PoolObjectType.UI, this);
            }
            PoolHandle.MakePoolbyPreLoadAsync(UiNames.CharacterHudUI, BattleHudPreloadCount, ObjectPoolHandle.PoolObjectType.UI, this);
            PoolHandle.MakePoolbyPreLoadAsync(BattleLabelDummyName, BattleLabelPreloadCount, ObjectPoolHandle.PoolObjectType.Etc, this);
        }

        public void PredictPreloadModelAsset(RespawnData[] respawnDatas)
        {
            if (respawnDatas == null)
            {
                return;
            }

            // Null entries are skipped; each ChrId resolves to character data, then model data,
            // then one pooled model.
            foreach (RespawnData respawnData in respawnDatas)
            {
                if (respawnData != null)
                {
                    PredictPreloadModelAsset(Singleton<GameData>.Instance.GetCharacterData(respawnData.ChrId));
                }
            }
        }

        public void PredictPreloadModelAsset(GameCharacterInfo characterInfo)
        {
            if (characterInfo == null)
            {
                return;
            }

            PredictPreloadModelAsset(characterInfo.CharacterData);
        }

        public void PredictPreloadModelAsset(SummonedCreatureID summonedCreatureID)
        {
            // An ID with no creature data pools nothing.
            var summonedCreatureData = Singleton<GameData>.Instance.GetSummonedCreatureData(summonedCreatureID);
            if (summonedCreatureData == null)
            {
                return;
            }

            PredictPreloadModelAsset(Singleton<GameData>.Instance.GetModelData(summonedCreatureData.ModelDataID));
        }

        /// <summary>
        /// A secret dungeon fights its hero in both forms, so both models are pooled.
        /// </summary>
        public void PredictPreloadSecretWorldModelAsset(long dungeonOwnerUid, SecretDungeonID secretDungeonID)
        {
            DalnoTix.Log("PredictPreloadSecretWorldModelAsset : owner(" + dungeonOwnerUid + "), " + secretDungeonID);

            ChrID heroChrID = Singleton<GameData>.Instance.GetHeroChrID(secretDungeonID);

            ModelData modelData;
            ModelData awakenModelData;
            // Each out value goes to the ModelData overload, which pools nothing when it is null
            // or has no resource name.
            Singleton<GameData>.Instance.TryGetSecretDungeonModelIDs(heroChrID, out modelData, out awakenModelData);

            PredictPreloadModelAsset(modelData);
            PredictPreloadModelAsset(awakenModelData);
        }

        //==========================================================================================
        // private
        //==========================================================================================
        private static string GetAssetKey<T>(string assetName)
        {
            // Example: LoadSpritePool("Icon") uses key "Sprite/Icon" and LoadTexturePool("Icon")
            // uses "Texture2D/Icon", so one name loaded as two types keeps two entries.
            return typeof(T).Name + "/" + assetName;
        }

        private T GetOrLoadAsset<T>(string assetName) where T : Object
        {
            string key = GetAssetKey<T>(assetName);

            Object asset;
            // A destroyed asset leaves an entry that Unity compares as null, and that entry is
            // replaced by a fresh load.
            if (m_assetPool.TryGetValue(key, out asset) && asset != null)
            {
                return asset as T;
            }

            // Loads synchronously; a failed load returns null and leaves the dictionary unchanged.
            T loadedAsset = ResourceLoader.LoadAsset<T>(assetName);
            if (loadedAsset != null)
            {
                m_assetPool[key] = loadedAsset;
            }
            return loadedAsset;
        }

        private DontDestroyUIList GetDontDestroyUIList()
        {
            // A null result is not kept, so every call tries the load again until the list asset
            // is found.
            if (m_dontDestroyUIList == null)
            {
                m_dontDestroyUIList = ResourceLoader.LoadAsset<DontDestroyUIList>(GameConstant.DontDestroyUIListName);
            }
            return m_dontDestroyUIList;
        }

        private void PredictPreloadModelAsset(CharacterData characterData)
        {
            if (characterData == null)
            {
                return;
            }

            PredictPreloadModelAsset(Singleton<GameData>.Instance.GetModelData(characterData.ModelDataID));
        }

        /// <summary>
        /// A model already pooled is not loaded again.
        /// </summary>
        private void PredictPreloadModelAsset(ModelData modelData)
        {
            if (modelData == null || string.IsNullOrEmpty(modelData.ResourceName))
            {
                return;
            }

            // Only the Model pool is checked, so a UIModel pool of the same name does not stop
            // this preload.
            if (PoolHandle.IsExistPool(modelData.ResourceName, ObjectPoolHandle.PoolObjectType.Model))
            {
                return;
            }

            PoolHandle.MakePoolbyPreLoadAsync(modelData.ResourceName, ModelPreloadCount, ObjectPoolHandle.PoolObjectType.Model, this);
        }

        /// <summary>
        /// With a pool, the object comes from the pool of its name, which is made on first use;
        /// without one, or when the pool cannot give one, a new instance is made.
        /// </summary>
        private GameObject LoadPoolObject(string prefabName, GameObject prefab, ObjectPoolHandle.PoolObjectType type, bool isUsePool, Transform parent, bool isActive)
        {
            if (string.IsNullOrEmpty(prefabName))
            {
                DalnoTix.LogError("failed load " + type + " : name is empty.", true);
                return null;
            }

            GameObject loadObject = null;
            if (isUsePool)
            {
                // A missing pool is registered with zero instances, from the given prefab when
                // there is one and by name otherwise, before an object is asked for.
                if (PoolHandle.IsExistPool(prefabName, type) == false)
                {
                    if (prefab != null)
                    {
                        PoolHandle.MakePoolbyPreLoad(prefab, 0, type);
                    }
                    else
                    {
                        PoolHandle.MakePoolbyPreLoad(prefabName, 0, type);
                    }
                }

                loadObject = PoolHandle.GetPoolObject(prefabName, type);
            }

            // Reached with pooling off, or when the pool gave no object; the new instance comes
            // from the prefab if given, otherwise by name.
            if (loadObject == null)
            {
                loadObject = prefab != null ? ResourceLoader.InstantiatePrefab(prefab) : ResourceLoader.InstantiatePrefab(prefabName);
            }

            if (loadObject == null)
            {
                DalnoTix.LogError("failed load " + type + " : " + prefabName, true);
                return null;
            }

            if (parent != null)
            {
                // With worldPositionStays false the object keeps its local position, rotation and
                // scale, now measured from the new parent.
                loadObject.transform.SetParent(parent, false);
            }

            // Active state is set last, after parenting, for pooled and new objects alike.
            loadObject.SetActive(isActive);
            return loadObject;
        }

        private static void SetupModelTransform(GameObject model, float scale, bool isResetLocalTransform)
        {
            if (isResetLocalTransform)
            {
                model.transform.localPosition = Vector3.zero;
                model.transform.localRotation = Quaternion.identity;
            }

            // Example: a prefab with local scale (2, 2, 2) loaded with scale 0.5 ends at (1, 1,
            // 1); a scale of 1 leaves it unchanged.
            model.transform.localScale = model.transform.localScale * scale;
        }

        /// <summary>
        /// While the application quits the pools may be gone, so the object is just destroyed.
        /// </summary>
        private static void ReturnToPool(string id, GameObject poolObject, ObjectPoolHandle.PoolObjectType type)
        {
            // Returning null does nothing.
            if (poolObject == null)
            {
                return;
            }

            if (IsApplicationIsQuitting)
            {
                Destroy(poolObject);
                return;
            }

            // Goes through Instance, so the pool handle is made first if it does not exist yet.
            Instance.PoolHandle.ReturnToPool(id, poolObject, type);
        }
    }
}
