/*
 * Popup world map that shows one preconfigured world at a time and lets the player pick a dungeon
 * on it. Initialize registers the world UIs by WorldID and, on first load, builds one pool of
 * dungeon spot UIs and one of bonus spot UIs, each sized to the largest spot count of any world.
 * SelectWorld then shows the chosen world, and RefreshDungeonUIList places the pooled UIs on that
 * world's spot positions with the dungeon states for the chosen level. Clicking a spot opens the
 * dungeon info popup, and its selection is forwarded to the callback given to OpenWorldMap. The
 * action point text follows PlayerInfo through an event subscribed in OnChainActions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class WorldMapUI : PopupBaseUI
    {
        [SerializeField]
        private Text m_titleText;

        [SerializeField]
        private GameObject m_dropInfoRoot;

        [SerializeField]
        private Image m_dropSetItemIcon;

        [SerializeField]
        private Text m_dropSetItemName;

        [SerializeField]
        private WorldMapWorldUI[] m_worldUIs;

        [SerializeField]
        private GameObject m_dungeonSpotRoot;
        
        [SerializeField]
        private GameObject m_dungeonUIPrefab;

        [SerializeField]
        private GameObject m_bonusDungeonUIPrefab;

        [SerializeField]
        private Text m_energyText;

        [SerializeField]
        private WorldMapWorldClearRewardUI m_worldClearRewardUI;

        [SerializeField]
        private ServerEventIconContainerUI m_serverEventIconContainerUI;

        [SerializeField]
        private MiniChattingUI m_miniChattingUI;

        private WorldMapWorldUI m_curWorldUI = null;

        /// <summary>
        /// Filled in Initialize from m_worldUIs; GetWorldUI only finds worlds registered here.
        /// </summary>
        private Dictionary<WorldID, WorldMapWorldUI> m_worldUIDictionary = new Dictionary<WorldID, WorldMapWorldUI>();

        /// <summary>
        /// Pools shared by all worlds; entry i is placed on spot i of the current world.
        /// </summary>
        private List<WorldMapDungeonUI> m_dungeonUIList = new List<WorldMapDungeonUI>();
        private List<WorldMapBonusDungeonUI> m_bonusDungeonUIList = new List<WorldMapBonusDungeonUI>();

        /// <summary>
        /// Dungeon level of the shown world, passed to the state lookups, the title and the popups.
        /// </summary>
        private int m_dungeonLevel = 0;

        /// <summary>
        /// Callback from OpenWorldMap, raised when the dungeon info popup reports a selection; it
        /// is cleared on close.
        /// </summary>
        private event Action<DungeonID> OnActionSelectDungeon;
        
        // singleton
        private static WorldMapUI s_instance = null;
        public static WorldMapUI Instance
        {
            get
            {
                // Returns null once the popup is closing or closed, so callers get null rather
                // than a map that is going away.
                if (s_instance == null || s_instance.IsClosing || s_instance.IsClosedUI)
                    return null;
                return s_instance;
            }
        }

        private WorldID CurWorldID
        {
            get
            {
                if (m_curWorldUI == null)
                    return WorldID.None;
                return m_curWorldUI.WorldID;
            }
        }

        // interface
        public override void Initialize()
        {
            base.Initialize();
            s_instance = this;
            
            // 세계정복 보상 UI
            m_worldClearRewardUI.Initialize();

            // 서버 이벤트 UI
            m_serverEventIconContainerUI.Initialize();

            // 채팅
            m_miniChattingUI.Initialize();

            // World registration and pool creation run only while m_isFirstLoad is set.
            // Dictionary.Add throws if two world UIs share a WorldID.
            if (m_isFirstLoad)
            {
                // 월드 UI
                foreach (var worldUI in m_worldUIs)
                {
                    worldUI.Initialize();
                    m_worldUIDictionary.Add(worldUI.WorldID, worldUI);
                }

                // 던전 UI 생성 - World를 돌면서 가장 큰 값으로 생성한다.
                CreateDungeonUIs();
                m_isFirstLoad = false;
            }

            // 행동력
            OnRefreshActionPoint(Singleton<PlayerInfo>.Instance.ActionPoint);
        }

        public void OpenWorldMap(WorldID selectWorld, int dungeonLevel, DungeonID dungeonID, bool isQuest, Action<DungeonID> onActionSelectDungeon)
        {
            // Stored first, so a dungeon opened automatically at the end of this method already
            // reports back to this caller.
            OnActionSelectDungeon = onActionSelectDungeon;

            // 월드맵 초기화
            SelectWorld(selectWorld, dungeonLevel);

            bool isStartTutorial = Singleton<ScenarioManager>.Instance.CheckAndTryStartContentTutorialForWorldMap();

            // 튜토리얼중에는 자동시작 되지 않는다.
            if (isStartTutorial == false)
            {
                // Quest entries look the dungeon up in the scenario world even when another world
                // is selected. If no state is found, the method returns without opening anything.
                if (isQuest)
                {
                    DungeonStateInfo dungeonStateInfo = Singleton<WorldInfoManager>.Instance.ScenarioWorld.GetDungeonStateInfo(dungeonID);
                    if (dungeonStateInfo == null)
                        return;

                    if (dungeonStateInfo.State == DungeonStateInfo.DungeonState.Lock)
                    {
                        // 선행 월드를 사용하지 않을시 잠긴 던전은 열리지 않는다. 시스템 팝업 오픈후 종료.

                        WorldData worldData = Singleton<GameData>.Instance.GetWorldData(selectWorld == WorldID.None ? WorldID.BattleWorld01 : selectWorld);
                        string worldName = Singleton<GameData>.Instance.GetString(worldData.Name);
                        string dungeonName = Singleton<GameData>.Instance.GetString(dungeonStateInfo.DungeonData.Name);
                        string level = Singleton<GameData>.Instance.GetDungeonLevelString(dungeonStateInfo.DungeonData.Level);
                        // The format arguments are level, world name and dungeon name, in that
                        // order.
                        string message = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupQuestGuideEntranceNotClear), level, worldName, dungeonName);
                        UIManager.Instance.OpenSystemDialog(message);

                        return;
                    }
                }

                // DungeonID.None means no dungeon was requested, so only the world is shown.
                if (dungeonID != DungeonID.None)
                    OnSelectDungeonSpot(dungeonID);
            }
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            s_instance = null;

            OnActionSelectDungeon = null;

            // 세계정복 보상 UI
            m_worldClearRewardUI.CloseUI();

            // 서버 이벤트 UI
            m_serverEventIconContainerUI.CloseUI();

            // 채팅
            m_miniChattingUI.CloseUI();

            // Teardown of the world registrations and dungeon pools depends on m_isFirstLoad being
            // true, while Initialize sets it to false after building them.
            if (m_isFirstLoad)
            {
                m_worldUIDictionary.Clear();
                foreach (var worldUI in m_worldUIs)
                {
                    worldUI.CloseUI();
                }

                DestroyDungeonUIs();
            }
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();
            Singleton<PlayerInfo>.Instance.OnActionSetActionPoint += OnRefreshActionPoint;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();
            // Skips the unsubscribe when the PlayerInfo singleton reports that the application is
            // quitting, so its Instance is not reached then.
            if (Singleton<PlayerInfo>.IsApplicationIsQuitting == false)
                Singleton<PlayerInfo>.Instance.OnActionSetActionPoint -= OnRefreshActionPoint;
        }

        protected override void OnEventBackButton()
        {
            DestroyUI();
        }

        private void CreateDungeonUIs()
        {
            // The pool must cover the busiest world: worlds with 8 and 12 spots give 12 dungeon
            // UIs. Bonus spots are counted the same way.
            int maxDungeonCount = 0;
            int maxBonusDungeonCount = 0;
            foreach (var worldUI in m_worldUIs)
            {
                if (maxDungeonCount < worldUI.DungeonSpotCount)
                    maxDungeonCount = worldUI.DungeonSpotCount;

                if (maxBonusDungeonCount < worldUI.BonusDungeonSpotCount)
                    maxBonusDungeonCount = worldUI.BonusDungeonSpotCount;
            }

            for (int i = 0; i < maxDungeonCount; ++i)
            {
                var dungeonUI = UIManager.Instance.LoadUI<WorldMapDungeonUI>(m_dungeonUIPrefab, m_dungeonSpotRoot);
                // A failed load is skipped and leaves the pool shorter; RefreshDungeonUIList
                // checks every index against the pool size.
                if (dungeonUI == null)
                    continue;

                dungeonUI.OnActionSelectDungeon += OnSelectDungeonSpot;
                m_dungeonUIList.Add(dungeonUI);
            }

            for (int i = 0; i < maxBonusDungeonCount; ++i)
            {
                var dungeonUI = UIManager.Instance.LoadUI<WorldMapBonusDungeonUI>(m_bonusDungeonUIPrefab, m_dungeonSpotRoot);
                if (dungeonUI == null)
                    continue;

                dungeonUI.OnActionSelectDungeon += OnSelectDungeonSpot;
                m_bonusDungeonUIList.Add(dungeonUI);
            }
        }

        private void DestroyDungeonUIs()
        {
            foreach (var dungeonUI in m_dungeonUIList)
            {
                // Handlers are removed before each UI is destroyed, matching the subscriptions
                // made in CreateDungeonUIs.
                dungeonUI.OnActionSelectDungeon -= OnSelectDungeonSpot;
                dungeonUI.DestroyUI();
            }
            m_dungeonUIList.Clear();

            foreach (var dungeonUI in m_bonusDungeonUIList)
            {
                dungeonUI.OnActionSelectDungeon -= OnSelectDungeonSpot;
                dungeonUI.DestroyUI();
            }
            m_bonusDungeonUIList.Clear();
        }

        private void OnSelectDungeonSpot(DungeonID dungeonID)
        {
            WorldMapSelectDungeonInfoUI ui = UIManager.Instance.LoadUI<WorldMapSelectDungeonInfoUI>();
            // Needs a selected world, since it reads m_curWorldUI directly; the popup's choice
            // comes back through OnSelectDungeon.
            ui.SetupUI(m_curWorldUI.WorldID, m_dungeonLevel, dungeonID, OnSelectDungeon);
        }

        private void OnSelectDungeon(DungeonID dungeonID)
        {
            if (OnActionSelectDungeon != null)
                OnActionSelectDungeon(dungeonID);
        }

        private void SelectWorld(WorldID worldID, int dungeonLevel)
        {
            // A request with no world falls back to WorldID.BattleWorld01.
            if (worldID == WorldID.None)
                worldID = WorldID.BattleWorld01;

            var worldUI = GetWorldUI(worldID);
            if (worldUI == null)
            {
                // An unregistered world leaves the previous selection, visibility and pools as
                // they were.
                DalnoTix.LogError("Failed SelectWorld (" + worldID + ") : not found world UI.");
                return;
            }

            foreach (var worldUIElement in m_worldUIs)
            {
                bool isActive = worldUIElement.WorldID == worldID;
                worldUIElement.SetActive(isActive);
            }

            // Set before SetDungeonLevel and SetupWorldMapInfoUI, because both read the current
            // world through CurWorldID.
            m_curWorldUI = worldUI;

            SetDungeonLevel(dungeonLevel);
            SetupWorldMapInfoUI();

            m_worldClearRewardUI.SetupUI(worldID, dungeonLevel);
        }

        private void SetDungeonLevel(int dungeonLevel)
        {
            m_dungeonLevel = dungeonLevel;

            var worldUI = GetWorldUI(CurWorldID);
            if (worldUI != null)
                RefreshDungeonUIList(worldUI, m_dungeonLevel);
        }

        private void RefreshDungeonUIList(WorldMapWorldUI worldUI, int dungeonLevel)
        {
            var worldInfoList = GetDungeonStateInfoList(worldUI.WorldID, dungeonLevel);
            if (worldInfoList != null)
            {
                var worldSpotPositionList = worldUI.GetDungeonSpotPositionList();
                // Spot i, state i and pooled UI i are paired by index. With 10 spots, 7 states and
                // 12 pooled UIs, UIs 0 to 6 get states, UIs 7 to 9 get null at their spot
                // positions, and UIs 10 and 11 are reset with null at Vector3.zero.
                int i = 0;
                for (; i < worldSpotPositionList.Count; ++i)
                {
                    DungeonStateInfo dungeonInfo = i < worldInfoList.Count ? worldInfoList[i] : null;

                    WorldMapDungeonUI worldDungeonUI = i < m_dungeonUIList.Count ? m_dungeonUIList[i] : null;
                    if (worldDungeonUI != null)
                    {
                        worldDungeonUI.SetupUI(dungeonInfo, worldSpotPositionList[i]);
                    }
                }

                // Pool entries beyond this world's spot count are reset, so nothing left over from
                // a larger world stays set up.
                for (; i < m_dungeonUIList.Count; ++i)
                {
                    m_dungeonUIList[i].SetupUI(null, Vector3.zero);
                }
            }
            else
            {
                // 이상한 처리
                foreach (var worldDungeonUI in m_dungeonUIList)
                {
                    worldDungeonUI.SetupUI(null, Vector3.zero);
                }

                DalnoTix.LogError(string.Format("failed worldmap dungeonUI : not found dungeon info list - WorldID:{0}, DungeonLevel:{1} ", CurWorldID, m_dungeonLevel));
            }

            // 보너스 던전 
            var bonusDungeonInfoList = GetBonusDungeon(worldUI.WorldID, dungeonLevel);

            // Bonus spots use the same index pairing, with their own pool and their own positions.
            if (bonusDungeonInfoList != null)
            {
                var bonusSpotPositionList = worldUI.GetBonusDungeonSpotPositionList();
                int i = 0;
                for (; i < bonusSpotPositionList.Count; ++i)
                {
                    DungeonStateInfo dungeonInfo = i < bonusDungeonInfoList.Count ? bonusDungeonInfoList[i] : null;

                    WorldMapBonusDungeonUI worldDungeonUI = i < m_bonusDungeonUIList.Count ? m_bonusDungeonUIList[i] : null;
                    if (worldDungeonUI != null)
                    {
                        worldDungeonUI.SetupUI(dungeonInfo, bonusSpotPositionList[i]);
                    }
                }

                for (; i < m_bonusDungeonUIList.Count; ++i)
                {
                    m_bonusDungeonUIList[i].SetupUI(null, Vector3.zero);
                }
            }
            else
            {
                // Without bonus data the bonus UIs are hidden instead of being set up with null.
                // GetBonusDungeon returns null for every HellGate-type world, and the error is not
                // logged for HellGateWorld01.
                foreach (var worldDungeonUI in m_bonusDungeonUIList)
                {
                    worldDungeonUI.SetActive(false);
                }

                if (worldUI.WorldID != WorldID.HellGateWorld01)
                    DalnoTix.LogError(string.Format("failed worldmap bonus dungeonUI : not found dungeon info list - WorldID:{0}, DungeonLevel:{1} ", CurWorldID, m_dungeonLevel));
            }
        }

        private IList<DungeonStateInfo> GetDungeonStateInfoList(WorldID worldId, int dungeonLevel)
        {
            WorldData worldData = Singleton<GameData>.Instance.GetWorldData(worldId);
            if (worldData == null)
                return null;

            // Scenario worlds are filtered by dungeon level, HellGate worlds ignore the level, and
            // any other world type yields null.
            switch (worldData.WorldType)
            {
                case WorldType.Scenario:
                    return Singleton<WorldInfoManager>.Instance.ScenarioWorld.GetDungeonStateInfoList(worldId, dungeonLevel);

                case WorldType.HellGate:
                    return Singleton<WorldInfoManager>.Instance.HellGateWorld.GetDungeonStateInfoList(worldId);
            }

            return null;
        }

        private IList<DungeonStateInfo> GetBonusDungeon(WorldID worldId, int dungeonLevel)
        {
            WorldData worldData = Singleton<GameData>.Instance.GetWorldData(worldId);
            if (worldData == null)
                return null;

            switch (worldData.WorldType)
            {
                case WorldType.Scenario:
                    return Singleton<WorldInfoManager>.Instance.ScenarioWorld.GetBonusDungeonStateInfoList(worldId, dungeonLevel);

                case WorldType.HellGate:
                    break;
            }

            return null;
        }

        /// <summary>
        /// Returns null for a WorldID that was not registered in Initialize.
        /// </summary>
        private WorldMapWorldUI GetWorldUI(WorldID worldID)
        {
            WorldMapWorldUI worldUI;
            if (m_worldUIDictionary.TryGetValue(worldID, out worldUI))
                return worldUI;

            return null;
        }

        private void OnRefreshActionPoint(int ap)
        {
            // N0 adds the current culture's group separators and no decimals, so 12345 shows as
            // 12,345 under an English culture.
            m_energyText.text = string.Format("{0:N0}", ap);
        }

        private void SetupWorldMapInfoUI()
        {
            WorldData worldData = Singleton<GameData>.Instance.GetWorldData(CurWorldID);
            if (worldData == null)
                return;

            // The title is the world name followed by the level string in parentheses.
            m_titleText.text = string.Format("{0}({1})", Singleton<GameData>.Instance.GetString(worldData.Name), Singleton<GameData>.Instance.GetDungeonLevelString(m_dungeonLevel));

            // Drop info is hidden first and shown again only when the scenario world reports a set
            // item with an ID other than None, so data from the previous world does not linger.
            m_dropInfoRoot.SetActive(false);

            var scenarioWorldDropInfo = Singleton<WorldInfoManager>.Instance.ScenarioWorld.GetScenarioWorldDropInfo(CurWorldID, m_dungeonLevel);
            if (scenarioWorldDropInfo != null)
            {
                SetItemData setItemData = Singleton<GameData>.Instance.GetSetItemData(scenarioWorldDropInfo.SetItemID);
                if (setItemData != null && setItemData.ID != SetItemID.None)
                {
                    m_dropInfoRoot.SetActive(true);
                    m_dropSetItemIcon.sprite = Singleton<GameData>.Instance.GetSetItemOnIcon(setItemData);
                    m_dropSetItemName.text = Singleton<GameData>.Instance.GetString(setItemData.Name);
                }
            }
        }

        public void OnClickCloseButton()
        {
            DestroyUI();
        }

        public void OnClickWorldDropInfoPopup()
        {
            WorldMapDropInfoUI ui = UIManager.Instance.LoadUI<WorldMapDropInfoUI>();
            // Opens the drop list for the same world and level that the title shows.
            ui.SetupUI(CurWorldID, m_dungeonLevel);
        }
    }
}
