/*
 * Builds, places and tears down battle character models and summoned creatures. The two async
 * loaders give a coroutine to the ResourceManager singleton and report the BattleObjectComponent,
 * or null on failure, through a callback. LoadBattleObject, LoadModelForTool and
 * LoadSummonedObject load synchronously onto a slot transform taken from a BattleGroundInfo by
 * side and position. The battle and tool loaders face a model left on the enemy side and right
 * otherwise, and set its mirroring to match. The destroy methods deactivate the object and then
 * either hand it back to a model pool, keyed by a resource name looked up again from game data, or
 * destroy it outright.
 */
using UnityEngine;

namespace ProjectRpg
{
    public static class ModelFactory
    {
        /// <summary>
        /// Loads the character's model for the village at the character's own scale under
        /// parentTransform. Once loaded, it initializes the model for UI and adds a blob shadow
        /// before passing it on. The call returns at once and the callback runs later from the
        /// coroutine, so callers must handle both a component and null.
        /// </summary>
        public static void LoadBattleObjectForVillageModelAsync(CharacterData characterData, Transform parentTransform, System.Action<BattleObjectComponent> onCompleteLoad)
        {
            Singleton<ResourceManager>.Instance.StartCoroutine(Singleton<ResourceManager>.Instance.LoadModelAsync(GameData.GetModelResourceName(characterData), characterData.Scale, (GameObject battleGameObject) =>
            {
                // A null model means the load failed; the callback still fires with null so the
                // caller is not left waiting.
                if (battleGameObject == null)
                {
                    DalnoTix.LogError("failed load BattleObject for UI : " + characterData.ID);
                    onCompleteLoad(null);
                    return;
                }

                var component = battleGameObject.GetComponent<BattleObjectComponent>();
                component.InitializeForUI(characterData);
                component.SetBlobShadow();

                onCompleteLoad(component);
            }, parentTransform, true, false, false));
        }

        /// <summary>
        /// Follows the same async path as the village loader but for UI previews. The final scale
        /// is the caller's scale times the character's, e.g. scale 2 with CharacterData.Scale 0.5
        /// gives 1. That product is also given to SetUiLayerRecursively, and no blob shadow is
        /// added.
        /// </summary>
        public static void LoadBattleObjectForUIAsync(CharacterData characterData, float scale, Transform parentTransform, System.Action<BattleObjectComponent> onCompleteLoad)
        {
            float modelScale = scale * characterData.Scale;
            Singleton<ResourceManager>.Instance.StartCoroutine(Singleton<ResourceManager>.Instance.LoadModelAsync(GameData.GetModelResourceName(characterData), modelScale, (GameObject battleGameObject) =>
            {
                if (battleGameObject == null)
                {
                    DalnoTix.LogError("failed load BattleObject for UI : " + characterData.ID);
                    onCompleteLoad(null);
                    return;
                }

                // Resets the local position so the model sits on parentTransform's origin.
                battleGameObject.transform.localPosition = Vector3.zero;

                BattleObjectComponent battleObjectComponent = battleGameObject.GetComponent<BattleObjectComponent>();

                // Runs before InitializeForUI, so initialization sees the UI layer and scale
                // already applied.
                battleObjectComponent.SetUiLayerRecursively(modelScale);
                battleObjectComponent.InitializeForUI(characterData);                

                onCompleteLoad(battleObjectComponent);
            }, parentTransform, true, true, true));
        }

        /// <summary>
        /// Synchronous loader for tool mode that instantiates the prefab through ResourceLoader
        /// instead of the ResourceManager model loader, and never calls Initialize. isLeft picks
        /// the enemy slot for stageIndex and position; otherwise it picks the player slot by
        /// position alone. A missing slot is logged and returns null.
        /// </summary>
        public static BattleObjectComponent LoadModelForTool(BattleGroundInfo battleGroundInfo, int stageIndex, int position, string modelID, float scale, bool isLeft)
        {
            Transform createTransform = null;
            if (isLeft)
            {
                createTransform = battleGroundInfo.GetEnemyPositionTransform(stageIndex, position);                
            }
            else
            {
                createTransform = battleGroundInfo.GetPlayerPositionTransform(position);                
            }

            if (createTransform == null)
            {
                DalnoTix.LogError("Failed BattleObject Load : not found character position. - stage(" + stageIndex + "), pos(" + position + ")");
                return null;
            }

            // HAK : Instantiate from ResourceLoader, because For ToolMode.
            var battleObject = ResourceLoader.InstantiatePrefab(modelID, createTransform, true);
            // A uniform scale overwrites whatever scale the prefab had.
            battleObject.transform.localScale = new Vector3(scale, scale, scale);

            BattleObjectComponent batComp = battleObject.GetComponent<BattleObjectComponent>();
            // Left-side models face Vector3.left and are mirrored; right-side ones face right
            // unmirrored.
            batComp.transform.forward = isLeft ? Vector3.left : Vector3.right;
            batComp.SetObjectMirror(isLeft);

            return batComp;
        }

        /// <summary>
        /// Loads a battle model synchronously onto its slot, orients it by side and initializes it
        /// with the manager, character data, camera and the optional remove and drop callbacks.
        /// Each failure (no slot, no model, no BattleObjectComponent) is sent as a secure log,
        /// logged locally and returns null, so callers must null-check the result.
        /// </summary>
        public static BattleObjectComponent LoadBattleObject(BattleObjectManager battleObjectManager, BattleGroundInfo battleGroundInfo, int stageIndex, string modelPrefabName, float scale, GameLogic.ChrData chrData, Camera battleCamera, System.Action actionRemoveObject = null, System.Action<float, float, Vector3, DropInfo> actionDropItem = null)
        {
            Transform createTransform = null;
            // Enemies use a stage-specific slot; players use a slot chosen by position alone.
            if (chrData.IsEnemy)
            {
                createTransform = battleGroundInfo.GetEnemyPositionTransform(stageIndex, chrData.Position);                
            }
            else
            {
                createTransform = battleGroundInfo.GetPlayerPositionTransform(chrData.Position);                
            }

            if (createTransform == null)
            {
                string errorMessage = string.Format("Failed BattleObject Load : not found character position. - stage({0}), pos({1}", stageIndex, chrData.Position);
                ErrorReportManager.Instance().SendSecureLog(errorMessage, string.Empty);
                DalnoTix.LogError(errorMessage);
                return null;
            }

            // 캐릭터 위치정보 로그.
            DalnoTix.Log("Charactor Pos Idx : " + chrData.Position + ", Handle(" + chrData.Handle + ")", false);

            var battleObject = Singleton<ResourceManager>.Instance.LoadModel(modelPrefabName, scale, createTransform, true, true);

            if (battleObject == null)
            {
                string errorMessage = string.Format("Failed BattleObject Load Model : [{0}] ({1})", modelPrefabName, scale);
                ErrorReportManager.Instance().SendSecureLog(errorMessage, string.Empty);
                DalnoTix.LogError(errorMessage);
                return null;
            }

            BattleObjectComponent batComp = battleObject.GetComponent<BattleObjectComponent>();

            if (batComp == null)
            {
                string errorMessage = string.Format("Failed BattleObject Load : not found battle object comp. : [{0}]", modelPrefabName);
                ErrorReportManager.Instance().SendSecureLog(errorMessage, string.Empty);
                DalnoTix.LogError(errorMessage);
                return null;
            }

            batComp.transform.forward = chrData.IsEnemy ? Vector3.left : Vector3.right;
            // Enemies are mirrored unless their GameObject name starts with Model_05_Boss; player
            // models are never mirrored.
            batComp.SetObjectMirror(!batComp.gameObject.name.StartsWith("Model_05_Boss") && chrData.IsEnemy);

            // Initialize runs last, after facing and mirroring are already set.
            batComp.Initialize(battleObjectManager, chrData, battleCamera, actionRemoveObject, actionDropItem);

            return batComp;
        }

        /// <summary>
        /// Creates a fresh empty Summon parent under the ground's mover object on every call. It
        /// loads the creature's model under it at scale 1, then moves the model to the ground point
        /// beneath player slot 0. Finally it initializes the model facing right and unmirrored, and
        /// copies the creature data's IgnoreEffectEvent flag onto it.
        /// </summary>
        public static SmonComponent LoadSummonedObject(BattleGroundInfo battleGroundInfo, SummonedCreatureID summonedCreatureID, Camera battleCamera, System.Action actionFinishObject = null)
        {
            var summonedCreatureData = Singleton<GameData>.Instance.GetSummonedCreatureData(summonedCreatureID);
            GameObject goMoverObject = battleGroundInfo.MoverObject;
            GameObject goSummonParentObject = new GameObject("Summon");

            goSummonParentObject.transform.parent = goMoverObject.transform;
            goSummonParentObject.transform.localPosition = Vector3.zero;

            GameObject smonObject = Singleton<ResourceManager>.Instance.LoadModel(summonedCreatureData.ModelDataID, 1f, goSummonParentObject.transform, true, true);
            // HACK : 소환수의 위치를 소환 전 모습과 동일하게 하려고 위치를 수정 함.
            // 다른 스킬들과 달리 밖으로 나오는 연출을 위해 Parent를 분리 함.
            smonObject.transform.position = BattleGroundUtil.GroundPosition(battleGroundInfo.GetPlayerPositionTransform(0).position);
            SmonComponent smonComponent = smonObject.GetComponent<SmonComponent>();

            smonComponent.Initialize(summonedCreatureID, battleCamera, actionFinishObject);

            smonComponent.transform.forward = Vector3.right;
            smonComponent.SetObjectMirror(false);

            smonComponent.SetIgnoreEffectEvent(summonedCreatureData.IgnoreEffectEvent);

            return smonComponent;
        }

        /// <summary>
        /// Calls OnRemoveObject and deactivates the object, then either returns it to the UI or
        /// battle model pool or, when returnToPool is false, destroys it. Pooling is skipped while
        /// the application is quitting and when no character data exists for CharacterID. In those
        /// cases the object stays deactivated and is not destroyed.
        /// </summary>
        public static void DestroyBattleObject(BattleObjectComponent battleObject, bool returnToPool = true, bool isUIModel = false)
        {
            if (battleObject.gameObject == null)
            {
                return;
            }

            // OnRemoveObject runs while the object is still active, before SetActive(false).
            battleObject.OnRemoveObject();

            battleObject.gameObject.SetActive(false);

            if (returnToPool)
            {
                if (!Singleton<GameData>.IsApplicationIsQuitting) // HACK : 종료시 오브젝트 Pool 생성 방지.
                {
                    CharacterData battleObjectData = Singleton<GameData>.Instance.GetCharacterData(battleObject.CharacterID);

                    if (battleObjectData != null)
                    {
                        // The pool key comes from GameData.GetModelResourceName, the same call the
                        // async loaders use when loading.
                        string modelResourceName = GameData.GetModelResourceName(battleObjectData);

                        // isUIModel chooses between the separate UI and battle model pools.
                        if (isUIModel)
                        {
                            ResourceManager.ReturnToUIModelPool(modelResourceName, battleObject.gameObject);
                        }
                        else
                        {
                            ResourceManager.ReturnToModelPool(modelResourceName, battleObject.gameObject);
                        }
                    }
                }
            }
            else
            {
                Object.Destroy(battleObject.gameObject);

                if (!Singleton<GameData>.IsApplicationIsQuitting)
                {
                    Singleton<ResourceManager>.Instance.ClearDeferPreLoads(ObjectPoolHandle.PoolObjectType.Sfx, 3); // 모델 제거의 시점에 Defer Load한 것들 제거하자.
                }
            }

        }

        /// <summary>
        /// Deactivates the summon and returns it to the model pool under its model data's
        /// ResourceName. If no summon data exists, the object stays deactivated and is neither
        /// pooled nor destroyed. Unlike DestroyBattleObject, this method does not check whether the
        /// application is quitting.
        /// </summary>
        public static void DestroySummonObject(SmonComponent smon)
        {
            if (smon.gameObject == null)
            {
                return;
            }

            smon.gameObject.SetActive(false);

            var summonData = Singleton<GameData>.Instance.GetSummonedCreatureData(smon.SummonedCreatureID);
            if (summonData == null)
            {
                return;
            }

            var modelData = Singleton<GameData>.Instance.GetModelData(summonData.ModelDataID);
            string modelResourceName = modelData.ResourceName;

            ResourceManager.ReturnToModelPool(modelResourceName, smon.gameObject);
        }
    }
}
