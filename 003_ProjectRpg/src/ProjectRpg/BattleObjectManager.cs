/*
 * Owns every battle object loaded for a battle, looked up by handle and split into player and
 * enemy lists, plus one summoned object. OnLoadedBattleResource stores the scene, ground and
 * camera that later loads use, so it must run before LoadBattleObjects. Objects already loaded at
 * that point are given the camera and moved under their position slots. LoadBattleObjects records
 * boss handles first, then creates missing objects through ModelFactory and attaches a boss or
 * character HUD to each. Adding an object wires its target-selection and skill-camera events into
 * this manager and the scene; removal unwires them, drops the object from every list and destroys
 * it.
 */
using UnityEngine;
using System.Collections.Generic;
using GameLogic;
using System;
using System.Linq;

namespace ProjectRpg
{
    public class BattleObjectManager : IBattleObjectManager
    {
        //==========================================================================================
        // Î≥ÄÏàò ÏÑ†Ïñ∏!
        //==========================================================================================
        // ÌòÑÏû¨ Î°úÎìúÎêú BattleObject Î™©Î°ù
        // KEY : BattleObject Handle, VALUE: BattleObject Component
        private readonly Dictionary<int, BattleObjectComponent> m_battleObjectDictionary = new Dictionary<int, BattleObjectComponent>();

        // ÌòÑÏû¨ Î°úÎìúÎêú ÏïÑÍµ∞ÏùÑ Î¶¨Ïä§Ìä∏Î°ú Î∞òÌôò
        private readonly List<BattleObjectComponent> m_playerObjectList = new List<BattleObjectComponent>();

        // ÌòÑÏû¨ Î°úÎìúÎêú Ï†ÅÍµ∞ Î¶¨Ïä§Ìä∏Î°ú Î∞òÌôò
        private readonly List<BattleObjectComponent> m_enemyObjectList = new List<BattleObjectComponent>();

        // ÌòÑÏû¨ Î°úÎìúÎêú Î≥¥Ïä§Ï†ÅÍµ∞ BossIndex Î¶¨Ïä§Ìä∏
        private readonly List<int> m_enemyBossHandleList = new List<int>();    

        /// <summary>
        /// Holds only one summoned object; LoadSummonedObject overwrites the reference.
        /// </summary>
        private SmonComponent m_smon = null;

        //==========================================================================================
        // ÌîÑÎ°úÌçºÌã∞ Ï†ïÏùò!
        //==========================================================================================
        // ÌòÑÏû¨ Î°úÎìúÎêú ÏïÑÍµ∞ Ïπ¥Ïö¥Ìä∏
        public int PlayerObjectCount
        {
            get { return m_playerObjectList.Count; }
        }

        // ÌòÑÏû¨ Î°úÎìúÎêú Ï†ÅÍµ∞ Ïπ¥Ïö¥Ìä∏
        public int EnemyObjectCount
        {
            get { return m_enemyObjectList.Count; }
        }

        // ÌòÑÏû¨ Î°úÎìúÎêú BattleObject Ïπ¥Ïö¥Ìä∏
        public int BattleObjectCount
        {
            // Counts list entries, so an object refused by AddBattleObject as a duplicate is not
            // counted.
            get { return PlayerObjectCount + EnemyObjectCount; }
        }

        // ÌòÑÏû¨ ÏÑ§Ï†ïÎêú Ï†ÅÍµ∞ Î≥¥Ïä§ Handle Î¶¨Ïä§Ìä∏
        public IList<int> EnemyBossHandleList
        {
            // Callers get a read-only wrapper over the live list. They see later additions and
            // removals but cannot change the list.
            get { return m_enemyBossHandleList.AsReadOnly(); }
        }

        // ÌòÑÏû¨ ÏÑ§Ï†ïÎêú scene Ï†ïÎ≥¥
        private IBattleScene m_iBattleScene = null;

        // Ï†ÑÌà¨ÏßÑÌñâ Ïû•Ïõê Ï†ïÎ≥¥
        private BattleGroundInfo m_battleGroundInfo = null;

        // ÏÑ∏ÌåÖÎêú Ï†ÑÌà¨ Ïπ¥Î©îÎùº
        private BattleCamera m_battleCamera = null;

        // ÏûêÏú®Ï†ÑÌà¨ ÏÉÅÌÉú ÌôïÏù∏
        public bool IsAIAuto
        {
            get
            {
                // With no scene set, autonomous battle is treated as off.
                if (m_iBattleScene == null)
                {
                    return false;
                }

                return m_iBattleScene.IsAIAuto;
            }
        }

        //==========================================================================================
        // Ïù¥Î≤§Ìä∏ ÏÑ†Ïñ∏!
        //==========================================================================================
        // Ïä§ÌÇ¨ ÌÉÄÍ≤ü ÏÑ†ÌÉù Ï≤òÎ¶¨
        public event Action<int> OnEventSelectSkillTarget;

        // ÏûêÎèôÏ†ÑÌà¨ ÌÉÄÍ≤ü ÏÑ†ÌÉù Ï≤òÎ¶¨
        public event Action<int> OnEventSelectAutoTarget;

        //==========================================================================================
        // Public Î©îÏÜåÎìú ÏÑ†Ïñ∏!
        // Battle Resource Loading ÏµúÏ¥àÏóê ÌïúÎ≤à Ìò∏Ï∂úÏù¥Ïó¨Ïïº ÎêúÎã§.
        //==========================================================================================
        // ÏôÑÎ£åÎêú BattleResource Ï≤òÎ¶¨ Ïùò Ï†ïÎ≥¥ Îì±Î°ù.
        public void OnLoadedBattleResource(IBattleScene battleScene, BattleGroundInfo battleGroundInfo, BattleCamera battleCamera)
        {
            // Every later load uses these three references. LoadBattleObject reads m_battleCamera
            // without a null check.
            m_iBattleScene = battleScene;
            m_battleGroundInfo = battleGroundInfo;
            m_battleCamera = battleCamera;

            // Î∞∞ÏπòÎêú ÏûêÎ¶¨Ïóê Í≤åÏûÑÏò§Î∏åÏ†ùÌä∏ÎèôÍ∏∞Ìôî
            foreach (BattleObjectComponent compo in GetBattleObjects())
            {
                // Ï†ÑÌà¨ Ïπ¥Î©îÎùº ÏÑ§Ï†ï
                compo.SetCamera(battleCamera.TargetCamera);

                // ÌîÑÎ¶¨Ìåπ ÏúÑÏπòÏôÄ Î∂ÄÎ™®ÏôÄ ÎèôÍ∏∞ÌôîÏãúÌÇ® Î∂ÄÎ™®Í∞Ä Îã§Î•∏ Í≤ΩÏö∞.
                Transform posTr = m_battleGroundInfo.GetPlayerPositionTransform(compo.PositionIndex);
                // Objects that already sit under their slot are left alone.
                Transform currentTr = compo.transform.parent;
                if (posTr == currentTr)
                {
                    continue;
                }

                // ÏóÖÎç∞Ïù¥Ìä∏Í∞Ä Ïïà ÎêòÎäî FX Î∞è Ïú†ÎãõÏùÑ ÏúÑÌï¥Ï∂îÍ∞Ä!!
                while (currentTr.childCount > 0)
                {
                    // Taking child 0 each time works because SetParent removes that child from
                    // currentTr, so childCount falls by one per pass. Every child under the old
                    // parent moves, not just this object. Passing false keeps local position,
                    // rotation and scale, so children keep the same offsets under the new slot.
                    Transform target = currentTr.GetChild(0);
                    target.SetParent(posTr, false);
                }
            }
        }

        public void LoadBattleObjects(int stageIndex, IEnumerable<ChrData> chrDatas)
        {
            // Î≥¥Ïä§ Î™©Î°ù ÏÉùÏÑ±
            foreach (ChrData item in chrDatas)
            {
                // Boss handles for all characters are collected before any character is loaded.
                // This lets LoadBattleObject know whether there is more than one boss when it
                // places the first boss HUD. The list is appended to, not reset.
                if (item.IsBoss)
                {
                    // ÎßåÏïΩ Î≥¥Ïä§Î©¥ Î≥¥Ïä§ Î¶¨Ïä§Ìä∏Ïóê search indexÏôÄ Í∞ôÏù¥ Ï∂îÍ∞Ä
                    m_enemyBossHandleList.Add(item.Handle);
                }
            }
            foreach (ChrData item in chrDatas)
            {
                // ÌòÑÏû¨ Î¶¨Ïä§Ìä∏ÏóêÏÑúÎ•º Í∞ùÏ≤¥ Í≤ÄÏÉâÌïòÍ≥† Í∞ùÏ≤¥Í∞Ä ÏóÜÏùÑ Í≤ΩÏö∞ ÏÉàÎ°ú ÏÉùÏÑ±Ìï®.
                BattleObjectComponent target = GetBattleObjectComponent(item.Handle);
                if (target == null)
                {
                    // A failed load returns null, and that character is skipped.
                    target = LoadBattleObject(stageIndex, item);
                    if (target == null)
                    {
                        continue;
                    }
                }
                
                // Runs for both reused and newly loaded objects.
                target.SetStagePosition();

                // ÏûêÏú®Ï†ÑÌà¨ÏÉÅÌÉúÏùº Í≤ΩÏö∞ Ï†ÅÍµ∞ ÌÉÄÍ≤ü Î≥ÄÍ≤ΩÍ∞ÄÎä• ÏÑ§Ï†ï
                if (IsAIAuto == true && target.IsEnemy)
                {
                    // Only enemies are switched, and only while autonomous battle is on.
                    target.SetSelectableStateForAutoTarget(IsAIAuto);
                }
            }
        }

        public BattleObjectComponent LoadBattleObject(int stageIndex, ChrData chrData)
        {
            CharacterData characterData = Singleton<GameData>.Instance.GetCharacterData(chrData.ChrID);
            float scale = characterData.Scale;

            // In a Secret world, a boss is scaled by both its own data and the SecretEnemyAwkBoss
            // data. Example: its own scale of 1.2 and that scale of 1.5 give 1.8.
            if (Singleton<BattleInfo>.Instance.WorldType == WorldType.Secret && chrData.IsBoss)
            {
                CharacterData enemyBossData = Singleton<GameData>.Instance.GetCharacterData(ChrID.SecretEnemyAwkBoss);
                scale *= enemyBossData.Scale;
            }

            BattleObjectComponent loadedPlayerObject = LoadBattleObject(stageIndex, GameData.GetModelResourceName(characterData), scale, chrData);
            if (loadedPlayerObject == null)
            {
                if (chrData == null)
                {
                    DalnoTix.LogError($"failed load battle object : chrData is null.");
                    return null;
                }

                DalnoTix.LogError($"failed load battle object : Pos{chrData.Position}, {chrData.ChrID}");
                return null;
            }
            return loadedPlayerObject;
        }
        public BattleObjectComponent LoadBattleObject(int stageIndex, string modelPrefabName, float scale, ChrData chrData)
        {
            BattleObjectComponent loadedPlayerObject = null;
            // Without a scene there is no DropItemProcess to pass, so the factory gets only the
            // death callback.
            if (m_iBattleScene == null)
            {
                loadedPlayerObject = ModelFactory.LoadBattleObject(this, m_battleGroundInfo, stageIndex, modelPrefabName, scale, chrData, m_battleCamera.TargetCamera,
                    new Action(() => 
                    {
                        // The lambda captures chrData and reads its handle only when the callback
                        // is invoked.
                        DeathBattleObject(chrData.Handle);
                    }));
            }
            else
            {
                loadedPlayerObject = ModelFactory.LoadBattleObject(this, m_battleGroundInfo, stageIndex, modelPrefabName, scale, chrData, m_battleCamera.TargetCamera,
                    new Action(() =>
                    {
                        DeathBattleObject(chrData.Handle);
                    }), new Action<float, float, Vector3, DropInfo>(m_iBattleScene.DropItemProcess));
            }
                

            if (loadedPlayerObject != null)
            {
                if(chrData.IsBoss)
                {
                    // Î≥¥Ïä§Í∞ùÏ≤¥ Ï∫êÎ¶≠ÌÑ∞ Ï†ïÎ≥¥ Î°úÎìú Î∞è ÏÖãÌåÖ
                    BossHudUI bossHudUI = UIManager.Instance.LoadUIOnHudLayer<BossHudUI>();
                    bossHudUI.SetupUI(m_battleCamera.TargetCamera, loadedPlayerObject);

                    // Î≥¥Ïä§Í∞úÏ≤¥ Ïä§ÌÅ¨Î¶∞ Î≥¥Ïä§ Ï†ïÎ≥¥ Î°úÎìú Î∞è ÏÖãÌåÖ
                    BossScreenHudUI bossScreenHudUI = null;

                    // Example: bosses with handles 11 and 12 are listed in that order. Handle 11
                    // is at index 0 and gets the right-hand mini HUD; 12 gets the left-hand one.
                    // With a single boss, the default screen HUD is used.
                    if (m_enemyBossHandleList.Count > 1)
                    {
                        if (m_enemyBossHandleList.FindIndex((handle) => handle == chrData.Handle) == 0)
                        {
                            // 2Î™ÖÏùÑ Í≤ΩÏö∞ Ìï¥Îãπ Îãπ Î≥¥Ïä§Í∞Ä Ï≤òÏùå ÏÜåÌôòÎêú Î≥¥Ïä§Ïùº Í≤ΩÏö∞ Ïö∞Ï∏°
                            bossScreenHudUI = UIManager.Instance.LoadUI<BossScreenHudUI>("BossScreenHudMiniRightUI", UILayer.RuntimeLayer);
                        }
                        else
                        {
                            // Îã§ÏùåÏóê ÏÜåÌôòÎêú Î≥¥Ïä§Îäî Ï¢åÏ∏°
                            bossScreenHudUI = UIManager.Instance.LoadUI<BossScreenHudUI>("BossScreenHudMiniLeftUI", UILayer.RuntimeLayer);
                        }
                    }
                    else
                    {
                        // Ìïú Î™ÖÏùºÍ≤ΩÏö∞ Í∞ÄÏö¥Îç∞ Ï≤òÎ¶¨
                        bossScreenHudUI = UIManager.Instance.LoadUI<BossScreenHudUI>();
                    }

                    if (bossScreenHudUI != null)
                    {
                        bossScreenHudUI.SetupUI(this, loadedPlayerObject);
                        bossScreenHudUI.SetHpBar(loadedPlayerObject.Attribute.Hp, loadedPlayerObject.Attribute.MaxHp);
                        // The attack point bar is given a fixed maximum of 1000, as for the
                        // character HUD below.
                        bossScreenHudUI.SetAttackPointBar(loadedPlayerObject.Attribute.AttackPoint, 1000);
                    }
                }
                else
                {
                    // Í∞ùÏ≤¥ Ï∫êÎ¶≠ÌÑ∞ Ï†ïÎ≥¥ Î°úÎìú Î∞è ÏÖãÌåÖ
                    CharacterHudUI characterHudUI = UIManager.Instance.LoadUIOnHudLayer<CharacterHudUI>();
                    characterHudUI.SetupUI(m_battleCamera.TargetCamera, loadedPlayerObject);
                    characterHudUI.SetLevel(chrData.Level);
                    characterHudUI.SetHpBar(loadedPlayerObject.Attribute.Hp, loadedPlayerObject.Attribute.MaxHp);
                    characterHudUI.SetAttackPointBar(loadedPlayerObject.Attribute.AttackPoint, 1000);
                }

                // Î°úÎìúÎêú Ïò§Î∏åÏ†ùÌä∏ Ï∂îÍ∞Ä
                AddBattleObject(loadedPlayerObject);
            }

            // The object is returned even when AddBattleObject refused it as a duplicate handle;
            // its HUD has been set up either way.
            return loadedPlayerObject;
        }

        public SmonComponent LoadSummonedObject(SummonedCreatureID id)
        {
            // RemoveSummonedObject is handed to the factory as the finish callback, which clears
            // and destroys the summon when it is invoked.
            m_smon = ModelFactory.LoadSummonedObject(m_battleGroundInfo, id, m_battleCamera.TargetCamera,
                RemoveSummonedObject);

            return m_smon;
        }

        public BattleObjectComponent GetBattleObjectComponent(int handle)
        {
            BattleObjectComponent battleObject;
            if (m_battleObjectDictionary.TryGetValue(handle, out battleObject) == true)
            {
                return battleObject;
            }

            return null;
        }

        public bool IsPlayer(int handle)
        {
            // Unknown handles also report false, so false does not prove the handle is an enemy.
            BattleObjectComponent battleObject = GetBattleObjectComponent(handle);

            // ÏòàÏô∏ Ï≤òÎ¶¨
            if (battleObject == null)
            {
                return false;
            }

            return !battleObject.IsEnemy;
        }

        public IEnumerable<BattleObjectComponent> GetBattleObjects()
        {
            // Yields lazily, players first and then enemies. The lists must not change while a
            // caller is still enumerating, or List throws.
            foreach (BattleObjectComponent battleObjectComponent in m_playerObjectList)
            {
                yield return battleObjectComponent;
            }

            foreach (BattleObjectComponent battleObjectComponent in m_enemyObjectList)
            {
                yield return battleObjectComponent;
            }
        }

        public IEnumerable<BattleObjectComponent> GetPlayerObjects()
        {
            foreach (BattleObjectComponent battleObjectComponent in m_playerObjectList)
            {
                yield return battleObjectComponent;
            }
        }

        public IEnumerable<BattleObjectComponent> GetEnemyObjects()
        {
            foreach (BattleObjectComponent battleObjectComponent in m_enemyObjectList)
            {
                yield return battleObjectComponent;
            }
        }

        public SmonComponent GetSummonedObject()
        {
            return m_smon;
        }

        public int GetDeathPlayerCount()
        {
            // Counts only dead players that are still registered; removed players are not counted.
            int deathCount = 0;

            foreach (var battleObj in m_playerObjectList)
            {
                if (battleObj.IsDead)
                {
                    ++deathCount;
                }
            }

            return deathCount;
        }


        //==========================================================================================
        // Public Î©îÏÜåÎìú ÏÑ†Ïñ∏!
        //==========================================================================================
        // Action Ï≤òÎ¶¨ ÏÉÅÌÉú
        public void NotifySummonProcessEvent(bool isActive)
        {
            // Every registered object, player or enemy, is told the summon process state.
            foreach(BattleObjectComponent battleObject in GetBattleObjects())
            {
                // ÌÉÄÏûÑÎùºÏù∏ Ï≤òÎ¶¨ ÏÉÅÌÉú ÌÜµÎ≥¥
                battleObject.OnSummonProcessState(isActive);
            }
        }

        // Î°úÎìúÎêú Î™¨Ïä§ÌÑ∞ Ï†úÍ±∞
        public void RemoveEnemyBattleObject()
        {
            // Each call removes the head element of m_enemyObjectList, so the loop ends when the
            // list is empty. Bosses are dropped from the boss handle list along the way.
            while (m_enemyObjectList.Count > 0)
            {
                RemoveBattleObject(m_enemyObjectList[0].Handle);
            }
        }

        // Î°úÎìúÎêú Î™®Îì† Í∞ùÏ≤¥ Î∞è Ï†ïÎ≥¥ Ï†úÍ±∞
        public void RemoveAllBattleObjects()
        {
            // Enemies go first, then players, then the summoned object if one exists.
            RemoveEnemyBattleObject();

            while (m_playerObjectList.Count > 0)
            {
                RemoveBattleObject(m_playerObjectList[0].Handle);
            }

            if (m_smon != null)
            {
                RemoveSummonedObject();
            }
        }

        // Ïª§Îß®Îìú Ïã§ÌñâÏÉÅÌÉú Í∞±Ïã† Ï≤òÎ¶¨
        public void UpdateBattleObjectCommands()
        {
            foreach (BattleObjectComponent battleObject in m_playerObjectList)
            {
                // Players run their commands before enemies on every update.
                battleObject.UpdateCommandExecute();
            }
            foreach (BattleObjectComponent battleObject in m_enemyObjectList)
            {
                battleObject.UpdateCommandExecute();
            }
        }

        //==========================================================================================
        // private Î©îÏÜåÎìú ÏÑ†Ïñ∏!
        //==========================================================================================
        // Í∞ùÏ≤¥Í∞Ä Ï£ΩÏóàÏùÑÏãú Ï≤òÎ¶¨
        private void DeathBattleObject(int handle)
        {
            // Ïú†ÎãõÏù¥ ÏóÜÏùÑ Í≤ΩÏö∞ ÏòàÏô∏ Ï≤òÎ¶¨(Ïòà: ÏÑ†ÏÜå ÏÜåÌôòÏãú Í≤ΩÏù¥ ÏàúÌôòÎ°úÎìú Ïú†Î∞ú ÌòπÏùÄ Íµ¨Í∞ÑÏù¥ÎèôÏã¨Î¶¨Ïä§ ÏÜåÌôòÏãú ÌòπÏùÄ ÏßÄÏ†ïÎêú Î™¨Ïä§ÌÑ∞ÌÉ≠ Ï†ÑÌà¨Ïãú)
            BattleObjectComponent battleObject = GetBattleObjectComponent(handle);
            // Reached through the death callback given to the factory; a handle that is no longer
            // registered returns early.
            if (battleObject == null)
            {
                return;
            }
        }

        // Ï†ÑÌà¨ Ïò§Î∏åÏ†ùÌä∏ Ï∂îÍ∞Ä
        private void AddBattleObject(BattleObjectComponent battleObject)
        {
            // A duplicate handle returns before any event is subscribed, so the first object
            // registered with that handle keeps its wiring.
            if (m_battleObjectDictionary.ContainsKey(battleObject.Handle) == true)
            {
                DalnoTix.LogError("BattleObject[" + battleObject.Handle + "] is already exist.");
                return;
            }

            // Ïä§ÌÇ¨ Í±∞ÎûòÎêòÎäî ÌÉÄÍ≤üÏò§Î∏åÏ†ùÌä∏ÏóêÍ≤å Î∞®ÌÉÄÎ≤ÑÌäº ÌÅ¥Î¶≠Ïù¥Î≤§Ìä∏ Ï†ÑÎã¨
            battleObject.OnEventSelectForSkillTarget += OnEventSelectSkillTarget;

            // ÏûêÎèôÏ†ÑÌà¨Ï§ëÏùºÎïåÎßå ÌÉÄÍ≤üÏò§Î∏åÏ†ùÌä∏ Î≥ÄÍ≤ΩÌï† Ïàò ÏûàÎèÑÎ°ù Ïù¥Î≤§Ìä∏ Ï†ÑÎã¨
            battleObject.OnEventSelectForAutoTarget += OnEventSelectAutoTarget;

            // Ïä§ÌÇ¨ Ïπ¥Î©îÎùº Ï†ÑÌôòÌï∏Îì§Îü¨ ÏÉùÏÑ±
            if (m_iBattleScene != null)
            {
                // Added only if a scene exists now; RemoveBattleObject checks the scene again at
                // removal time. For the two target events above, += copies the manager's current
                // subscriber list, so handlers added to the manager later do not reach objects
                // already registered.
                battleObject.OnEventActiveSkillCamera += m_iBattleScene.OnEventSkillCamera;
            }

            // Registration in the dictionary and in one list happens after the subscriptions.
            m_battleObjectDictionary.Add(battleObject.Handle, battleObject);
            if (battleObject.IsEnemy)
            {
                m_enemyObjectList.Add(battleObject);
            }
            else
            {
                m_playerObjectList.Add(battleObject);
            }
        }

        // Ï†ÑÌà¨ Ïò§Î∏åÏ†ùÌä∏ Ï†úÍ±∞
        private void RemoveBattleObject(int handle)
        {
            // Unknown handles are logged and nothing else changes.
            BattleObjectComponent battleObject = GetBattleObjectComponent(handle);
            if (battleObject == null)
            {
                DalnoTix.LogError("Failed remove battle object : Not found BattleObject [" + handle + "]");
                return;
            }

            // Ïä§ÌÇ¨ Í±∞ÎûòÎêòÎäî ÌÉÄÍ≤üÏò§Î∏åÏ†ùÌä∏ÏóêÍ≤å Î∞®ÌÉÄÎ≤ÑÌäº ÌÅ¥Î¶≠Ïù¥Î≤§Ìä∏ Ìï¥Ï†ú
            battleObject.OnEventSelectForSkillTarget -= OnEventSelectSkillTarget;

            // ÏûêÎèôÏ†ÑÌà¨Ï≤òÎ¶¨Ï¢ÖÎ£åÏãú ÌÉÄÍ≤üÏò§Î∏åÏ†ùÌä∏ Î≥ÄÍ≤Ω Ïù¥Î≤§Ìä∏ Ìï¥Ï†ú
            battleObject.OnEventSelectForAutoTarget -= OnEventSelectAutoTarget;

            if (m_iBattleScene != null)
            {
                battleObject.OnEventActiveSkillCamera -= m_iBattleScene.OnEventSkillCamera;
            }

            // Í¥ÄÎ¶¨ Î¶¨Ïä§Ìä∏ÏóêÏÑú ÏÇ≠Ï†ú
            m_battleObjectDictionary.Remove(handle);
            if (battleObject.IsEnemy)
            {
                m_enemyObjectList.Remove(battleObject);
                // Boss handles are removed only for enemies.
                m_enemyBossHandleList.Remove(handle);
            }
            else
            {
                m_playerObjectList.Remove(battleObject);
            }

            // The object is destroyed only after every reference to it here has been dropped.
            ModelFactory.DestroyBattleObject(battleObject, true);
        }

        // ÏÜåÌôòÍ∞ùÏ≤¥ Ï†úÍ±∞
        private void RemoveSummonedObject()
        {
            // Renderer state is reset before the factory destroys the object, and the field is
            // cleared so GetSummonedObject returns null afterwards.
            m_smon.Clear();
            ModelFactory.DestroySummonObject(m_smon);
            m_smon = null;
        }

        public Vector3 GetPlayerCenter()
        {
            return GetObjectsCenter(m_playerObjectList);
        }
        public Vector3 GetEnemyCenter()
        {
            return GetObjectsCenter(m_enemyObjectList);
        }

        /// <summary>
        /// Averages world positions. Example: objects at (0,0,0) and (2,0,4) give (1,0,2).
        /// </summary>
        private static Vector3 GetObjectsCenter(List<BattleObjectComponent> objs)
        {
            Vector3 posSum = Vector3.zero;

            foreach (var obj in objs)
            {
                posSum += obj.transform.position;
            }
            // Ïó¨Í∏∞ÏÑú ÎùÑÏö∞Îäî Ï§ëÏïô ÏûêÏ≤¥ ÎèÑ Íµ¨Î¶¨Í∏∞ ÌïÑÏöî ÌïòÍ≤†Îã§.
            posSum /= objs.Count();

            return posSum;
        }
    }
}
