/*
 * A panel that pairs the event-world list with a dungeon list. Showing the panel runs RefreshUI.
 * It loads the event worlds, builds the world list with the first world marked, and loads that
 * world's dungeons. A world choice from the list replaces the dungeon items. A battle choice from
 * the dungeon list is checked against the world manager and passed on as a dungeon ID. The list
 * handlers are attached in OnChainActions and removed in OnUnchainActions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ProjectRpg
{
    class EventDungeonUI : BaseUI
    {
        [SerializeField] private DimensionWorldEventListUI m_worldListUI;
        [SerializeField] private DimensionDungeonListUI m_dungeonListUI;
        [SerializeField] private GameObject m_noExistDungeonMark;

        //--------------------------------------------------------------------------
        private WorldID m_selectedWorldID;

        //--------------------------------------------------------------------------
        public event System.Action<DungeonID> OnActionSelectDungeonBattle;

        //--------------------------------------------------------------------------
        public override void Initialize()
        {
            base.Initialize();

            // The panel starts hidden. A later EnableUI(true) shows it and refreshes it.
            EnableUI(false);
        }

        //--------------------------------------------------------------------------
        public void EnableUI(bool isEnable)
        {
            // The refresh runs only on a change from hidden to shown, so calling EnableUI(true)
            // again while visible does not rebuild the lists.
            bool isShow = (IsActive() == false) && (isEnable == true);
            SetActive(isEnable);
            if (isShow == true)
                RefreshUI();
        }

        //--------------------------------------------------------------------------
        public void RefreshUI()
        {
            // Resetting to None comes before OnSelectWorld. Otherwise the same-world check would
            // skip reloading the dungeons of the first world.
            m_selectedWorldID = WorldID.None;

            List<DimensionWorldInfo> eventWorldInfoList = Singleton<WorldInfoManager>.Instance.DimensionWorld.GetEventWorldInfoList();

            // 존재할 경우, 월드리스트에 표시될 첫번째 월드 ID를 가져오고, 월드리스트를 세팅하며, 첫번째 월드를 선택하게해준다.
            m_noExistDungeonMark.SetActive(eventWorldInfoList.Count == 0);
            // With no event worlds this is None. OnSelectWorld then returns at once and the
            // dungeon list stays empty.
            WorldID firstWorldID = (eventWorldInfoList.Count > 0) ? eventWorldInfoList[0].WorldID : WorldID.None;
            m_worldListUI.SetupWorldList(eventWorldInfoList, firstWorldID);

            m_dungeonListUI.ClearListItems();

            OnSelectWorld(firstWorldID);
        }

        //--------------------------------------------------------------------------
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            // Both lists are emptied on close, and the next opening rebuilds them in RefreshUI.
            m_worldListUI.ClearListItems();
            m_dungeonListUI.ClearListItems();
        }

        //--------------------------------------------------------------------------
        protected override void OnChainActions()
        {
            base.OnChainActions();

            m_worldListUI.OnActionSelectWorld += OnSelectWorld;
            m_dungeonListUI.OnActionSelectDungeonBattle += OnSelectDungeonBattle;
        }

        //--------------------------------------------------------------------------
        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            m_worldListUI.OnActionSelectWorld -= OnSelectWorld;
            m_dungeonListUI.OnActionSelectDungeonBattle -= OnSelectDungeonBattle;
        }

        //--------------------------------------------------------------------------
        private void OnSelectWorld(WorldID worldID)
        {
            // None means nothing to select, which happens when there are no event worlds.
            if(worldID == WorldID.None)
                return;

            DimensionWorldInfo worldInfo = Singleton<WorldInfoManager>.Instance.DimensionWorld.GetDimensionWorldInfo(worldID);
            if(worldInfo == null)
            {
                DalnoTix.LogError("failed select world : " + worldID);
                return;
            }

            // Picking the world that is already selected keeps the current dungeon list. This
            // check runs after the lookup, so an unknown ID is still logged.
            if(m_selectedWorldID == worldID)
                return;

            m_selectedWorldID = worldID;

            m_dungeonListUI.ClearListItems();

            IList<DungeonStateInfo> dungeonStateInfoList = worldInfo.GetDungeonStateInfoList();

            m_dungeonListUI.AddDungeonListItems(dungeonStateInfoList);
        }

        private void OnSelectDungeonBattle(WorldID worldID, DungeonID dungeonID)
        {
            if(worldID == WorldID.None || dungeonID == DungeonID.None)
                return;

            DungeonStateInfo dungeonStateInfo = Singleton<WorldInfoManager>.Instance.DimensionWorld.GetDungeonStateInfo(worldID, dungeonID);
            // Only dungeons whose state is Battle are passed on. Listeners receive just the
            // dungeon ID, not the world ID.
            if(dungeonStateInfo == null ||dungeonStateInfo.State != DungeonStateInfo.DungeonState.Battle)
                return;

            if(OnActionSelectDungeonBattle != null)
            {
                OnActionSelectDungeonBattle(dungeonID);
            }
        }
    }
}
