/*
 * Popup describing one dungeon before entering it. SetupUI records the world, level and dungeon,
 * then fills the world name with the level text, the dungeon name and the enemy slots. It stores
 * the battle callback and sets the adventure buttons by lock state, along with the action point
 * cost. OnSelectBattle reads the dungeon state again and fires the callback only when that state
 * is Battle, then calls DestroyUIbyCreateOtherUI. OnWillBeClosed clears the stored callback.
 */
namespace ProjectRpg
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class WorldMapSelectDungeonInfoUI : PopupBaseUI
    {
        [SerializeField]
        private GameObject m_btn;
        [SerializeField]
        private GameObject m_lockBtn;

        [SerializeField]
        private Text m_worldName;
        [SerializeField]
        private Text m_reqEnergyCount;
        [SerializeField]
        private Text m_dungeonName;
        [SerializeField]
        private WorldMapSelectDungeonEnemySlot[] m_enemySlotUIs;

        /// <summary>
        /// Reused on every SetupUI. It keeps the first respawn entry seen for each character, so
        /// each enemy fills at most one slot.
        /// </summary>
        private readonly Dictionary<ChrID, RespawnData> m_enemyDictionary = new Dictionary<ChrID, RespawnData>();

        private System.Action<DungeonID> OnActionSelectDungeonBattle;

        public WorldID WorldID
        {
            get;
            private set;
        }

        public DungeonID DungeonID
        {
            get;
            private set;
        }

        public int DungeonLevel
        {
            get;
            private set;
        }

        /// <summary>
        /// If the world data is missing, the method stops after storing the IDs, so the texts,
        /// enemies, callback and buttons keep their earlier state.
        /// </summary>
        public void SetupUI(WorldID worldID, int dungeonLevel, DungeonID dungeonID, System.Action<DungeonID> onActionSelectDungeon)
        {
            this.WorldID = worldID;
            this.DungeonLevel = dungeonLevel;
            this.DungeonID = dungeonID;

            WorldData worldData = Singleton<GameData>.Instance.GetWorldData(this.WorldID);
            if (worldData == null)
            {
                DalnoTix.LogFormat(true, "not found WorldData : {0}", this.WorldID);
                return;
            }

            m_worldName.text = string.Format("{0}({1})", Singleton<GameData>.Instance.GetString(worldData.Name), Singleton<GameData>.Instance.GetDungeonLevelString(this.DungeonLevel));
            SetDungeonName(dungeonID);
            SetDungeonEnemy(dungeonID);

            this.OnActionSelectDungeonBattle = onActionSelectDungeon;

            SetAdventureBtnState();
        }

        /// <summary>
        /// When no dungeon state is found, neither button changes and the cost text is not updated.
        /// </summary>
        private void SetAdventureBtnState()
        {
            DungeonStateInfo dungeonInfo = GetDungeonStateInfo();
            if (dungeonInfo == null)
            {
                return;
            }

            bool isLockState = dungeonInfo.State == DungeonStateInfo.DungeonState.Lock;

            m_btn.SetActive(!isLockState);
            m_lockBtn.SetActive(isLockState);

            // 필요한 행동력 표시
            int requireActionPointCount = Singleton<BattleInfo>.Instance.GetNeedActionPointForBattle(DungeonID);
            m_reqEnergyCount.text = requireActionPointCount.ToString();
        }

        private void SetDungeonName(DungeonID dungeonID)
        {
            DungeonData dungeonData = Singleton<GameData>.Instance.GetDungeonData(dungeonID);
            m_dungeonName.text = Singleton<GameData>.Instance.GetString(dungeonData.Name);
        }

        /// <summary>
        /// All slots are hidden first so that unused slots stay off. Enemies are collected across
        /// every stage and deduplicated by character ID: two stages spawning the same character
        /// produce one slot, using the entry met first. Filling stops at the slot count or at the
        /// first null slot.
        /// </summary>
        private void SetDungeonEnemy(DungeonID dungeonID)
        {
            foreach (var slot in m_enemySlotUIs)
                slot.SetActive(false);

            DungeonLevelData dungeonLevelData = Singleton<GameData>.Instance.GetDungeonLevelData(dungeonID);
            if (dungeonLevelData == null)
            {
                DalnoTix.LogError("not found dungeonLevelData : " + dungeonID);
                return;
            }

            m_enemyDictionary.Clear();
            foreach (StageData stage in dungeonLevelData.StageDatas)
            {
                foreach (RespawnData enemy in stage.RespawnDatas)
                {
                    if (!m_enemyDictionary.ContainsKey(enemy.ChrId))
                    {
                        m_enemyDictionary.Add(enemy.ChrId, enemy);
                    }
                }
            }

            int count = 0;
            foreach (RespawnData data in m_enemyDictionary.Values)
            {
                if (count >= m_enemySlotUIs.Length)
                {
                    break;
                }

                if (m_enemySlotUIs[count] == null)
                {
                    break;
                }
                m_enemySlotUIs[count].SetCharacter(data);
                count++;
            }
        }

        /// <summary>
        /// Asks the manager for this world's type for the state. Other types return null, which
        /// stops both the button setup and battle selection.
        /// </summary>
        private DungeonStateInfo GetDungeonStateInfo()
        {
            WorldData worldData = Singleton<GameData>.Instance.GetWorldData(this.WorldID);
            if (worldData == null)
                return null;

            switch (worldData.WorldType)
            {
                case WorldType.Scenario:
                    return Singleton<WorldInfoManager>.Instance.ScenarioWorld.GetDungeonStateInfo(this.DungeonID);

                case WorldType.HellGate:
                    return Singleton<WorldInfoManager>.Instance.HellGateWorld.GetDungeonStateInfo(this.DungeonID);
            }

            return null;
        }

        public void OnClickClose()
        {
            DestroyUI();
        }

        /// <summary>
        /// Only the Battle state proceeds; Lock and any other state do nothing. The callback runs
        /// before the popup is torn down.
        /// </summary>
        public void OnSelectBattle()
        {
            DungeonStateInfo dungeonInfo = GetDungeonStateInfo();
            if (dungeonInfo == null || dungeonInfo.State != DungeonStateInfo.DungeonState.Battle)
            {
                return;
            }

            if (this.OnActionSelectDungeonBattle != null)
                this.OnActionSelectDungeonBattle(dungeonInfo.DungeonID);

            DestroyUIbyCreateOtherUI();
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            this.OnActionSelectDungeonBattle = null;
        }

        protected override void OnEventBackButton()
        {
            DestroyUI();
        }
    }
}
