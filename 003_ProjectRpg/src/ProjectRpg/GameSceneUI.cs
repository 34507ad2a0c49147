/*
 * Routes the game scene's menus toward battle. It opens the total world map and, from its
 * callbacks or from quest shortcuts, the world map, dimension gate, cave of trial and guild
 * dungeon screens, each loaded through m_uiManager unless an instance is already open. A chosen
 * dungeon or arena match is recorded in the BattleInfo singleton and then handed to
 * OpenSelectBattleCharacterUI, which this class only logs from, so a derived scene UI has to
 * override it for a battle to start. Many entry points first open the total world map, whose out
 * flag tells callers whether a content tutorial allows world selection.
 */
using System;
using Protocol;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ProjectRpg
{
    public class GameSceneUI : SceneUI
    {
        public void OpenTotalWorldMapUI()
        {
            // The tutorial flag is discarded; this entry point only makes sure the total world map
            // is open.
            bool _;
            OpenTotalWorldMapUI(true, out _);
        }

        public void OpenTotalWorldMapUI(WorldID worldID, int dungeonLevel)
        {
            bool _;
            OpenTotalWorldMapUI(true, out _);

            // Navigation is skipped when a WorldClearReward content tutorial was just started,
            // because the flag is then false; if the map was already open the flag stays true and
            // navigation happens.
            if (TotalWorldMapUI.Instance != null && _)
                TotalWorldMapUI.Instance.OpenWorldMap(worldID, dungeonLevel);
        }

        /// <summary>
        /// Returns false only for DungeonID.None or a dungeon with no state in the scenario world,
        /// otherwise true even when the tutorial flag blocked navigation, and OnEventQuestShortCut
        /// closes the quest list on that true.
        /// </summary>
        public bool TryOpenWorldMapUI(DungeonID dungeonID, bool isQuest = false)
        {
            if (dungeonID == DungeonID.None)
                return false;

            DungeonStateInfo dungeonStateInfo = Singleton<WorldInfoManager>.Instance.ScenarioWorld.GetDungeonStateInfo(dungeonID);
            if (dungeonStateInfo == null)
                return false;

            bool _;
            OpenTotalWorldMapUI(true, out _);

            if (TotalWorldMapUI.Instance != null && _)
            {
                // World, level and ID all come from the dungeon's data, not from the caller.
                DungeonData data = dungeonStateInfo.DungeonData;
                TotalWorldMapUI.Instance.OpenWorldMap(data.WorldID, data.Level, data.ID, isQuest);
            }

            return true;
        }

        /// <summary>
        /// Does nothing while a dimension gate UI exists, so repeated calls never open a second
        /// one; the world map opens without the tutorial check, and dungeon picks in the gate go to
        /// OnSelectNormalBattle.
        /// </summary>
        public void OpenDimentionGateUI(WorldType worldType, WorldID worldID)
        {
            if (DimensionGateUI.Instance != null)
                return;

            bool _;
            OpenTotalWorldMapUI(false, out _);

            var dimensionGateUI = m_uiManager.LoadUI<DimensionGateUI>();
            dimensionGateUI.OnActionSelectDungeon += OnSelectNormalBattle;
            dimensionGateUI.Open(worldType, worldID);
        }

        /// <summary>
        /// The defaults WorldID.None and level -1 are passed unchanged to CaveOfTrialUI.SetupUI; as
        /// with the gate, an existing instance makes this a no-op.
        /// </summary>
        public void OpenCaveOfTrialUI(WorldID worldID = WorldID.None, int dungeonLevel = -1)
        {
            if (CaveOfTrialUI.Instance != null)
                return;

            bool _;
            OpenTotalWorldMapUI(false, out _);

            var caveOfTrialUI = m_uiManager.LoadUI<CaveOfTrialUI>();
            caveOfTrialUI.SetupUI(dungeonLevel, worldID);
            caveOfTrialUI.OnActionSelectDungeon += OnSelectNormalBattle;
        }

        public void OpenQuestListUI(int questID = 0)
        {
            if (QuestUI.Instance != null)
                return;

            var questUI = m_uiManager.LoadUI<QuestUI>();
            // Both callbacks close the quest list after acting: the dungeon shortcut only when
            // TryOpenWorldMapUI succeeds, the move-ID shortcut always.
            questUI.SetupQuestList(questID, OnEventQuestShortCut, OnEventQuestShorCutByMoveId);
        }

        /// <summary>
        /// isAllowSelectWorld starts true and stays true if the map is already open or the tutorial
        /// check is off; it turns false only when a content tutorial was just started and its
        /// active ID is WorldClearReward. The battle preload starts only when the map is newly
        /// created.
        /// </summary>
        protected virtual void OpenTotalWorldMapUI(bool isCheckStartContentTutorial, out bool isAllowSelectWorld)
        {
            isAllowSelectWorld = true;

            if (TotalWorldMapUI.Instance != null)
                return;

            Singleton<ResourceManager>.Instance.StartPredictPreloadForBattleCommon();

            if (isCheckStartContentTutorial && Singleton<ScenarioManager>.Instance.CheckAndTryStartContentTutorialForTotalWorldMap())
                isAllowSelectWorld = Singleton<ScenarioManager>.Instance.ActiveContentTutorialID != ContentTutorialID.WorldClearReward;

            var totalWorldUi = m_uiManager.LoadUI<TotalWorldMapUI>();
            // World selection goes to OpenWorldMapUI, the gate button to the day-of-week dimension
            // gate with no world, the cave button to the cave of trial with its defaults, and the
            // guild button to OpenGuildDungeonUI.
            totalWorldUi.SetupUI(isCheckStartContentTutorial, OpenWorldMapUI, () =>
            {
                OpenDimentionGateUI(WorldType.DayOfWeek, WorldID.None);
            }, () =>
            {
                OpenCaveOfTrialUI();
            }, OpenGuildDungeonUI);
        }

        protected void OpenWorldMapUI(WorldID selectWorld, int dungeonLevel, DungeonID dungeonID, bool isQuest)
        {
            // Reuses an open world map instead of loading another; either way dungeon choices are
            // routed to OnSelectNormalBattle.
            var worldMapUI = WorldMapUI.Instance != null ? WorldMapUI.Instance : m_uiManager.LoadUI<WorldMapUI>();
            worldMapUI.OpenWorldMap(selectWorld, dungeonLevel, dungeonID, isQuest, OnSelectNormalBattle);
        }

        protected void OpenDimentionGatebyShortCut(WorldType worldType = WorldType.DayOfWeek, WorldID worldId = WorldID.None)
        {
            try
            {
                bool _;
                OpenTotalWorldMapUI(false, out _);

                // A float constant is cast to the DungeonID that gates access; the dimension gate
                // opens only once that dungeon's state is clear, otherwise a system dialog shows
                // the open condition.
                DungeonID dungeonID = (DungeonID)Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.GateOfDimensionUnlockTime);
                DungeonStateInfo dungeonStateInfo = Singleton<WorldInfoManager>.Instance.ScenarioWorld.GetDungeonStateInfo(dungeonID);

                if (dungeonStateInfo.IsClear)
                {
                    OpenDimentionGateUI(worldType, worldId);
                }
                else
                {
                    UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiPopupEventDungeonOpenConditionDesc));
                }
            }
            catch (System.Exception e)
            {
                // Any exception from the lookups or UI calls is logged here instead of
                // propagating, and the total world map may already be open by then.
                DalnoTix.LogError("Err - OpenDimentionGatebyShortCut :" + e, true);
            }
        }
        
        protected void OpenGuildDungeonUIbyShortCut()
        {
            try
            {
                bool _;
                OpenTotalWorldMapUI(false, out _);

                DungeonID dungeonID = (DungeonID)Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.GateOfDimensionUnlockTime);
                DungeonStateInfo dungeonStateInfo = Singleton<WorldInfoManager>.Instance.ScenarioWorld.GetDungeonStateInfo(dungeonID);

                // Access depends only on guild membership; without a guild a system dialog is
                // shown instead.
                if (Singleton<GuildManager>.Instance.IsJoinedGuild)
                {
                    OpenGuildDungeonUI();
                }
                else
                {
                    UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiPopupGuildSkillJoinAlertDesc));
                }
            }
            catch (System.Exception e)
            {
                DalnoTix.LogError("Err - OpenGuildDungeonUIbyShortCut :" + e, true);
            }
        }

        protected void OpenGuildDungeonUiOnTotalWorldMap()
        {
            bool _;
            OpenTotalWorldMapUI(false, out _);
            OpenGuildDungeonUI();
        }

        protected void OpenGuildDungeonUI()
        {
            // An existing guild dungeon UI is reused but SetupUI still runs on it, so guild
            // battles always route to OnSelectGuildDungeonBattle.
            GuildDungeonUI guildDungeonUi = GuildDungeonUI.Instance != null ? GuildDungeonUI.Instance : m_uiManager.LoadUI<GuildDungeonUI>();
            guildDungeonUi.SetupUI(OnSelectGuildDungeonBattle);
        }

        /// <summary>
        /// Validates the dungeon, records it in BattleInfo, then checks that a deck exists for
        /// BattleInfo's DeckType before asking for character selection.
        /// </summary>
        protected void OnSelectNormalBattle(DungeonID dungeonID)
        {
            DungeonData dungeonData = Singleton<GameData>.Instance.GetDungeonData(dungeonID);
            if (dungeonData == null || dungeonID == DungeonID.None)
            {
                DalnoTix.LogError("error select dungeon : invalid dungeon : " + dungeonID);
                return;
            }

            Singleton<BattleInfo>.Instance.SelectNormalBattle(dungeonData);

            // DeckType is read only after SelectNormalBattle has run; if no deck matches, the
            // selection stays recorded in BattleInfo but no character UI opens.
            CharacterDeckInfo deckInfo = Singleton<GameCharacterManager>.Instance.GetDeckInfo(Singleton<BattleInfo>.Instance.DeckType);
            if (deckInfo == null)
            {
                DalnoTix.LogError("error select dungeon : invalid deck type : " + Singleton<BattleInfo>.Instance.DeckType);
                return;
            }

            OpenSelectBattleCharacterUI(dungeonID, SelectBattleCharacterUI.BattleType.Battle_Dungeon, default(ArenaMatchType));
        }

        protected void OnSelectArenaBattle(ArenaMatchType arenaMatchType, long enemyUid, int rivalDataId, long defenceUid)
        {
            Singleton<BattleInfo>.Instance.SelectArenaBattle(arenaMatchType, enemyUid, rivalDataId, defenceUid);
            // The dungeon ID is read back from BattleInfo after SelectArenaBattle, since the arena
            // call supplies none.
            OpenSelectBattleCharacterUI(Singleton<BattleInfo>.Instance.DungeonID, SelectBattleCharacterUI.BattleType.Battle_Arena, arenaMatchType);
        }

        /// <summary>
        /// Same checks and order as OnSelectNormalBattle, but records a guild dungeon battle and
        /// opens selection with the guild dungeon battle type.
        /// </summary>
        public void OnSelectGuildDungeonBattle(DungeonID dungeonID)
        {
            DungeonData dungeonData = Singleton<GameData>.Instance.GetDungeonData(dungeonID);
            if (dungeonData == null || dungeonID == DungeonID.None)
            {
                DalnoTix.LogError("error select dungeon : invalid dungeon : " + dungeonID);
                return;
            }

            Singleton<BattleInfo>.Instance.SelectGuildDungeonBattle(dungeonData);

            CharacterDeckInfo deckInfo = Singleton<GameCharacterManager>.Instance.GetDeckInfo(Singleton<BattleInfo>.Instance.DeckType);
            if (deckInfo == null)
            {
                DalnoTix.LogError("error select dungeon : invalid deck type : " + Singleton<BattleInfo>.Instance.DeckType);
                return;
            }

            OpenSelectBattleCharacterUI(dungeonID, SelectBattleCharacterUI.BattleType.Battle_GuildDungeon, default(ArenaMatchType));
        }

        /// <summary>
        /// The base version only logs an error naming the active scene, so every battle selection
        /// path above ends here unless a derived scene UI overrides it.
        /// </summary>
        protected virtual void OpenSelectBattleCharacterUI(DungeonID dungeonID, SelectBattleCharacterUI.BattleType battleType, ArenaMatchType arenaMatchType = default(ArenaMatchType))
        {
            Scene activeScene = SceneManager.GetActiveScene();
            var sceneName = activeScene.name;
            DalnoTix.LogError("failed OpenSelectBattleCharacterUI : can call in Scene(" + sceneName + ")");
        }

        void CloseQuestUIByCreateOtherUI()
        {
            // No-op when no quest list is open.
            if (QuestUI.Instance == null)
                return;

            QuestUI.Instance.DestroyUIbyCreateOtherUI();
        }

        void OnEventQuestShortCut(DungeonID dungeonID)
        {
            if (TryOpenWorldMapUI(dungeonID, true))
                CloseQuestUIByCreateOtherUI();
        }

        void OnEventQuestShorCutByMoveId(MissionMoveID missionMoveID)
        {
            // The base mission shortcut does nothing, yet the quest list is closed regardless.
            OnEventMissionShortCut(missionMoveID);
            CloseQuestUIByCreateOtherUI();
        }

        /// <summary>
        /// Hook for derived scene UIs to act on a mission move ID; empty here.
        /// </summary>
        protected virtual void OnEventMissionShortCut(MissionMoveID missionMoveID)
        {

        }
    }
}
