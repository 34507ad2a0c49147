/*
 * Runs the world map popup. It keeps a static handle to the open instance, and pushes the chosen
 * difficulty (0 normal, 1 hard, 2 hell) to every world panel. It also passes world selections and
 * button taps back to callbacks supplied by the opener. Initialize runs first. SetupUI then stores
 * the callbacks, clears the close handler, picks the starting difficulty, initializes the world
 * panels and sets the lock states. World panels raise OnActionSelectWorld, which is wired in
 * OnChainActions and forwarded through OnEventSelectWorld after the selection marks are updated.
 * Closing clears the static handle and all callbacks and closes each child panel.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

namespace ProjectRpg
{
    public class TotalWorldMapUI : PopupBaseUI
    {
        /// <summary>
        /// Set in Initialize, cleared in OnWillBeClosed, and read through Instance.
        /// </summary>
        static TotalWorldMapUI s_instance = null;

        #region Variables
        /// <summary>
        /// Serialized group of the difficulty popup's widgets: a label, one toggle per difficulty,
        /// and lock images for hard and hell.
        /// </summary>
        [System.Serializable]
        public class LevelOfDifficulty
        {
            public GameObject DifficultyPopup;
            public Text Difficult;
            public Toggle NormalToggle;
            public Toggle HardToggle;
            public Toggle HellToggle;
            public GameObject HellLockImage;
            public GameObject HardLockImage;
        }

        [SerializeField] WealthInfoUI m_wealthInfoUI;
        [SerializeField] ServerEventIconContainerUI m_serverEventIconContainerUI;
        [SerializeField] MiniChattingUI m_miniChattingUI;
        [SerializeField] NetworkStateUI m_networkStateUI;
        [SerializeField] TotalWorldMapWorldUI[] m_worldUis;
        [SerializeField] HellgateWorldUI m_hellgateWorldUI;
        [SerializeField] LevelOfDifficulty m_levelOfDifficulty;
        [SerializeField] Button m_dimentionGateBtn;
        [SerializeField] ContentsLockUI m_dimentionLockUI;
        [SerializeField] Button m_caveOfTrialBtn;
        [SerializeField] ContentsLockUI m_caveOfTrialLockUI;
        [SerializeField] GameObject m_guildDungeonBtnRoot;
        [SerializeField] Button m_guildDungeonBtn;
        [SerializeField] ContentsLockUI m_guildDungeonLockUI;

        /// <summary>
        /// Current difficulty (0 normal, 1 hard, 2 hell), changed only through SetDungeonLevel.
        /// </summary>
        int m_dungeonLevel = 0;
        /// <summary>
        /// Makes RefreshBtnState set the lock tooltips only on its first run, since they come from
        /// fixed strings.
        /// </summary>
        bool m_isSetLockTooltip = false;

        /// <summary>
        /// Callbacks from the opener. SetupUI and SetActionClickCloseButtonHandler assign them,
        /// replacing any earlier value rather than adding to it, and OnWillBeClosed sets them to
        /// null.
        /// </summary>
        event System.Action OnActionClickCloseButton;
        event System.Action<WorldID, int, DungeonID, bool> OnActionSelectWorld;
        event System.Action OnActionClickDimentionGate;
        event System.Action OnActionClickCaveOfTrial;
        event System.Action OnActionClickGuildDungeon;

        /// <summary>
        /// Returns null before Initialize, while closing and after close, so callers must
        /// null-check.
        /// </summary>
        public static TotalWorldMapUI Instance
        {
            get
            {
                if (s_instance == null || s_instance.IsClosing || s_instance.IsClosedUI)
                {
                    return null;
                }

                return s_instance;
            }
        }
        #endregion // Variables

        #region Main
        /// <summary>
        /// Registers the static handle and initializes the fixed child panels; the world panels are
        /// initialized later, in SetupUI.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            s_instance = this;

            m_wealthInfoUI.Initialize();
            m_serverEventIconContainerUI.Initialize();
            m_miniChattingUI.Initialize();
            m_networkStateUI.Initialize();
            m_hellgateWorldUI.Initialize();
        }

        /// <summary>
        /// Takes the opener's callbacks and prepares the map. The close handler is reset to null,
        /// so SetActionClickCloseButtonHandler must be called after this to keep one.
        /// </summary>
        public void SetupUI(bool isCheckContentTutorial, System.Action<WorldID, int, DungeonID, bool> onActionSelectWorld, 
            System.Action onActionClickDimentionGate, System.Action onActionClickCaveOfTrial, System.Action onActionClickGuildDungeon)
        {
            OnActionSelectWorld = onActionSelectWorld;
            OnActionClickDimentionGate = onActionClickDimentionGate;
            OnActionClickCaveOfTrial = onActionClickCaveOfTrial;
            OnActionClickGuildDungeon = onActionClickGuildDungeon;

            SetActionClickCloseButtonHandler(null);

            // -1 means not yet chosen. The WorldClearReward content tutorial forces normal.
            // Otherwise the most recently played dungeon supplies the level and also becomes the
            // selected world; for example, a recent level-1 dungeon opens the map on hard. With no
            // recent dungeon, the level falls back to 0.
            int dungeonLevel = -1;
            if (isCheckContentTutorial && Singleton<ScenarioManager>.Instance.ActiveContentTutorialID == ContentTutorialID.WorldClearReward)
            {
                dungeonLevel = 0;
            }

            if (dungeonLevel < 0)
            {
                DungeonData data = Singleton<GameData>.Instance.GetDungeonData(Singleton<WorldInfoManager>.Instance.GetRecentPlayDungeonID());
                if (data != null && data.ID != DungeonID.None)
                {
                    dungeonLevel = data.Level;
                    Singleton<WorldInfoManager>.Instance.ScenarioWorld.SelectWorldID = data.WorldID;
                }
                else
                {
                    dungeonLevel = 0;
                }
            }

            // World panels are initialized before InitDungeonLevel because their SetDungeonLevel
            // returns early until Initialize has fetched their world info.
            for (int i = 0; i < m_worldUis.Length; ++i)
            {
                m_worldUis[i].Initialize();
            }

            InitDungeonLevel(dungeonLevel);

            RefreshBtnState();
        }

        public void SetActionClickCloseButtonHandler(System.Action onActionClickCloseButton)
        {
            OnActionClickCloseButton = onActionClickCloseButton;
        }

        public void OpenWorldMap(
            WorldID worldID,
            int dungeonLevel,
            DungeonID dungeonID = DungeonID.None,
            bool isQuest = false)
        {
            SelectWorld(worldID, dungeonLevel, dungeonID, isQuest);
        }

        /// <summary>
        /// Runs the opener's close callback before destroying the UI.
        /// </summary>
        public void OnClickCloseButton()
        {
            if (OnActionClickCloseButton != null)
            {
                OnActionClickCloseButton();
            }

            DestroyUI();
        }

        /// <summary>
        /// A GateOfDimensionUnlockTime constant of zero or less shows the preparing-update notice.
        /// Otherwise an active lock forwards the tap to the lock UI, and only an unlocked gate
        /// reaches the callback.
        /// </summary>
        public void OnClickDimentionGateButton()
        {
            float unlockTime = Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.GateOfDimensionUnlockTime);
            if (unlockTime <= 0f)
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupPreparingUpdate), null);
                return;
            }

            if (m_dimentionLockUI.IsActive())
            {
                m_dimentionLockUI.OnClickLockBtn();
                return;
            }

            if (OnActionClickDimentionGate != null)
            {
                OnActionClickDimentionGate();
            }
        }

        /// <summary>
        /// Same order of checks as the dimension gate, using TrialCaveUnlockTime.
        /// </summary>
        public void OnClickCaveOfTrialButton()
        {
            float unlockTime = Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.TrialCaveUnlockTime);
            if (unlockTime <= 0f)
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupPreparingUpdate), null);
                return;
            }

            if (m_caveOfTrialLockUI.IsActive())
            {
                m_caveOfTrialLockUI.OnClickLockBtn();
                return;
            }

            if (OnActionClickCaveOfTrial != null)
            {
                OnActionClickCaveOfTrial();
            }
        }

        /// <summary>
        /// There is no constant check here; the lock, shown while the player is not in a guild, is
        /// the only gate.
        /// </summary>
        public void OnClickGuildDungeonButton()
        {
            if (m_guildDungeonLockUI.IsActive())
            {
                m_guildDungeonLockUI.OnClickLockBtn();
                return;
            }

            // 길드 던전
            if (OnActionClickGuildDungeon != null)
            {
                OnActionClickGuildDungeon();
            }
        }

        public void OnClickDungeonLevelButton()
        {
            m_levelOfDifficulty.DifficultyPopup.SetActive(!m_levelOfDifficulty.DifficultyPopup.activeSelf);
        }

        /// <summary>
        /// Normal needs no unlock check.
        /// </summary>
        public void OnSelectDungeonLevelNormal()
        {
            SetDungeonLevel(0);
            RefreshSelectMarkByDungeonLevelSelect();

            m_levelOfDifficulty.DifficultyPopup.SetActive(false);
        }

        /// <summary>
        /// Hard is allowed only after every world is cleared on normal. A refusal puts the toggles
        /// back and shows a notice, and the popup closes either way.
        /// </summary>
        public void OnSelectDungeonLevelHard()
        {
            if (CanSelectDungeonLevel(1))
            {
                SetDungeonLevel(1);
                RefreshSelectMarkByDungeonLevelSelect();
            }
            else
            {
                RevertDifficultyToggleState(1);
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupDifficultySelect), null);
            }

            m_levelOfDifficulty.DifficultyPopup.SetActive(false);
        }

        /// <summary>
        /// Hell needs every world cleared on hard; a refusal is handled as for hard.
        /// </summary>
        public void OnSelectDungeonLevelHell()
        {
            if (CanSelectDungeonLevel(2))
            {
                SetDungeonLevel(2);
                RefreshSelectMarkByDungeonLevelSelect();
            }
            else
            {
                RevertDifficultyToggleState(2);
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupDifficultySelect), null);
            }

            m_levelOfDifficulty.DifficultyPopup.SetActive(false);
        }

        public void OnClickGameOptionUI()
        {
            UIManager.Instance.LoadUI<GameOptionUI>();
        }
        #endregion // Main

        #region Helpers
        /// <summary>
        /// Clears the static handle and callbacks so that no stale caller is invoked, then closes
        /// every child panel.
        /// </summary>
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            s_instance = null;
            OnActionClickCloseButton = null;
            OnActionSelectWorld = null;
            OnActionClickDimentionGate = null;
            OnActionClickCaveOfTrial = null;
            OnActionClickGuildDungeon = null;

            m_wealthInfoUI.CloseUI();
            m_serverEventIconContainerUI.CloseUI();
            m_miniChattingUI.CloseUI();
            m_networkStateUI.CloseUI();
            m_hellgateWorldUI.CloseUI();

            for (int i = 0; i < m_worldUis.Length; ++i)
            {
                m_worldUis[i].CloseUI();
            }
        }

        /// <summary>
        /// Subscribes to every world panel and the hellgate panel. OnUnchainActions removes the
        /// same handlers, so the two lists must stay matched.
        /// </summary>
        protected override void OnChainActions()
        {
            base.OnChainActions();

            for (int i = 0; i < m_worldUis.Length; ++i)
            {
                m_worldUis[i].OnActionSelectWorld += OnEventSelectWorld;
            }

            m_hellgateWorldUI.OnActionSelectWorld += OnEventSelectWorld;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            for (int i = 0; i < m_worldUis.Length; ++i)
            {
                m_worldUis[i].OnActionSelectWorld -= OnEventSelectWorld;
            }

            m_hellgateWorldUI.OnActionSelectWorld -= OnEventSelectWorld;
        }

        protected override void OnEventBackButton()
        {
            OnClickCloseButton();
        }

        /// <summary>
        /// The marks are refreshed from ScenarioWorld.SelectWorldID, which TotalWorldMapWorldUI
        /// sets before raising the event.
        /// </summary>
        void OnEventSelectWorld(WorldID selectWorld, int dungeonLevel, DungeonID dungeonID, bool isQuest)
        {
            SoundManager.PlaySFX("SE_Common_World_Select");
            
            for (int i = 0; i < m_worldUis.Length; ++i)
            {
                m_worldUis[i].RefreshSelectMark();
            }
            m_hellgateWorldUI.RefreshSelectMark();

            if (OnActionSelectWorld != null)
            {
                OnActionSelectWorld(selectWorld, dungeonLevel, dungeonID, isQuest);
            }
        }

        /// <summary>
        /// Forwards to the first panel whose WorldID matches; an unknown ID does nothing. The panel
        /// itself refuses with a notice when the world is not open at that level.
        /// </summary>
        void SelectWorld(
            WorldID worldID,
            int dungeonLevel,
            DungeonID dungeonID = DungeonID.None,
            bool isQuest = false)
        {
            for (int i = 0; i < m_worldUis.Length; ++i)
            {
                TotalWorldMapWorldUI worldUi = m_worldUis[i];
                if(worldUi.WorldID == worldID)
                {
                    worldUi.SelectWorld(dungeonLevel, dungeonID, isQuest);
                    break;
                }
            }
        }

        /// <summary>
        /// Shows lock images for the difficulties that cannot be picked yet and turns on the one
        /// matching toggle. A level outside 0 to 2 leaves all three toggles off.
        /// </summary>
        void InitDungeonLevel(int dungeonLevel)
        {
            m_levelOfDifficulty.DifficultyPopup.SetActive(false);
            m_levelOfDifficulty.HardLockImage.SetActive(!CanSelectDungeonLevel(1));
            m_levelOfDifficulty.HellLockImage.SetActive(!CanSelectDungeonLevel(2));

            m_levelOfDifficulty.NormalToggle.isOn = dungeonLevel == 0;
            m_levelOfDifficulty.HardToggle.isOn = dungeonLevel == 1;
            m_levelOfDifficulty.HellToggle.isOn = dungeonLevel == 2;

            SetDungeonLevel(dungeonLevel);
        }

        /// <summary>
        /// Pushes the level to every world panel and the hellgate panel so that each can update its
        /// open state.
        /// </summary>
        void SetDungeonLevel(int dungeonLevel)
        {
            m_dungeonLevel = dungeonLevel;
            SetDungeonLevelText();

            for (int i = 0; i < m_worldUis.Length; ++i)
            {
                m_worldUis[i].SetDungeonLevel(dungeonLevel);
            }

            m_hellgateWorldUI.SetDungeonLevel(dungeonLevel);
        }

        void SetDungeonLevelText()
        {
            m_levelOfDifficulty.Difficult.text = Singleton<GameData>.Instance.GetDungeonLevelString(m_dungeonLevel);
        }

        /// <summary>
        /// Level n needs all worlds cleared at level n - 1: hard (1) checks normal (0), and hell
        /// (2) checks hard (1).
        /// </summary>
        bool CanSelectDungeonLevel(int dungeonLevel)
        {
            return Singleton<WorldInfoManager>.Instance.ScenarioWorld.IsClearAllWorldInLevel(dungeonLevel - 1);
        }

        /// <summary>
        /// Undoes a rejected toggle. For hard, normal is turned back on. For hell, normal or hard
        /// is restored from m_dungeonLevel; for example, a current level of 1 turns hard back on.
        /// </summary>
        void RevertDifficultyToggleState(int dungeonLevel)
        {
            switch (dungeonLevel)
            {
                case 1:
                    m_levelOfDifficulty.HardToggle.isOn = false;
                    m_levelOfDifficulty.NormalToggle.isOn = true;
                    break;
                case 2:
                    m_levelOfDifficulty.HellToggle.isOn = false;
                    m_levelOfDifficulty.NormalToggle.isOn = m_dungeonLevel == 0;
                    m_levelOfDifficulty.HardToggle.isOn = m_dungeonLevel == 1;
                    break;
            }
        }

        /// <summary>
        /// Recomputes the lock states. Each unlock constant is cast to a DungeonID, and the lock
        /// stays on until that dungeon is cleared, including when no state exists for it. A
        /// constant of zero or less keeps the lock on.
        /// </summary>
        void RefreshBtnState()
        {
            m_dimentionLockUI.SetActive(false);
            m_caveOfTrialLockUI.SetActive(false);

            float unlockTime = Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.GateOfDimensionUnlockTime);
            if (unlockTime > 0f)
            {
                DungeonID unlockDungeonId = (DungeonID)unlockTime;
                DungeonStateInfo dungeonStateInfo = Singleton<WorldInfoManager>.Instance.ScenarioWorld.GetDungeonStateInfo(unlockDungeonId);
                m_dimentionLockUI.SetActive(dungeonStateInfo == null || !dungeonStateInfo.IsClear);
            }
            else
            {
                m_dimentionLockUI.SetActive(true);
            }

            unlockTime = Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.TrialCaveUnlockTime);
            if (unlockTime > 0f)
            {
                DungeonID unlockDungeonId = (DungeonID)Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.TrialCaveUnlockTime);
                DungeonStateInfo dungeonStateInfo = Singleton<WorldInfoManager>.Instance.ScenarioWorld.GetDungeonStateInfo(unlockDungeonId);
                m_caveOfTrialLockUI.SetActive(dungeonStateInfo == null || !dungeonStateInfo.IsClear);
            }
            else
            {
                m_caveOfTrialLockUI.SetActive(true);
            }

            // The guild dungeon button appears only while the global content flag is active, and
            // it is locked while the player is not in a guild.
            m_guildDungeonBtnRoot.SetActive(GlobalVariable.ActiveGuildDungeonContents.IsActive);
            m_guildDungeonLockUI.SetActive(!Singleton<GuildManager>.Instance.IsJoinedGuild);

            if (m_isSetLockTooltip == false)
            {
                m_caveOfTrialLockUI.SetTooltipDesc(Singleton<GameData>.Instance.GetString(StringID.AchievementContentText08));
                m_dimentionLockUI.SetTooltipDesc(Singleton<GameData>.Instance.GetString(StringID.AchievementContentText02));
                m_guildDungeonLockUI.SetTooltipDesc(Singleton<GameData>.Instance.GetString(StringID.UiPopupGuildDungeonOpenConditionDesc));
                m_isSetLockTooltip = true;
            }
        }

        /// <summary>
        /// Moves the selection mark after a difficulty change, starting from the recent dungeon's
        /// world. If the chosen level is above that dungeon's level, it uses the world of the
        /// highest cleared dungeon when that dungeon is on the chosen level, and BattleWorld01
        /// otherwise. Example: the recent dungeon is on normal and hard is chosen. If the highest
        /// cleared dungeon is on hard in world W, W is marked; if it is still on normal,
        /// BattleWorld01 is marked.
        /// </summary>
        void RefreshSelectMarkByDungeonLevelSelect()
        {
            DungeonData dungeonData = Singleton<GameData>.Instance.GetDungeonData(Singleton<WorldInfoManager>.Instance.ScenarioWorld.GetRecentPlayDungeonID());
            if (dungeonData == null || dungeonData.ID == DungeonID.None)
            {
                return;
            }

            WorldID worldID = dungeonData.WorldID;

            if (m_dungeonLevel > dungeonData.Level)
            {
                DungeonData maxdungeonData = Singleton<GameData>.Instance.GetDungeonData(Singleton<WorldInfoManager>.Instance.ScenarioWorld.MaxClearDungeonID);
                if (maxdungeonData == null || maxdungeonData.ID == DungeonID.None)
                {
                    return;
                }

                worldID = maxdungeonData.WorldID;
                if (m_dungeonLevel != maxdungeonData.Level)
                {
                    worldID = WorldID.BattleWorld01;
                }
            }
            
            for (int i = 0; i < m_worldUis.Length; ++i)
            {
                TotalWorldMapWorldUI worldUi = m_worldUis[i];
                worldUi.SetSelectMark(worldUi.WorldID == worldID);
            }

            // Below hell the hellgate mark is cleared; on hell it is left as it was.
            if (m_dungeonLevel < 2)
            {
                m_hellgateWorldUI.SetSelectMark(false);
            }
        }
        #endregion // Helpers
    }
}
