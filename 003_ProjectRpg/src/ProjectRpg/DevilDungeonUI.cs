/*
 * A devil dungeon panel: a world list from GetDevilWorldInfoList and the dungeon list of the
 * selected world. Opening it from hidden selects the recently played devil world, or the first
 * listed one. Dungeon picks are passed on only for dungeons in the Battle state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ProjectRpg
{
	class DevilDungeonUI : BaseUI
	{
		public event Action<DungeonID> OnActionSelectDungeonBattle;


		// field
		[SerializeField] 
		private DimensionWorldListUI			m_worldListUI;

		[SerializeField]
		private DimensionDungeonListUI			m_dungeonListUI;

		[SerializeField]
		private GameObject				m_noExistDungeonMark;

		private WorldID					m_selectedWorldID;


		// property
		public WorldID SelectedWorldID { get { return m_selectedWorldID; } }


		public override void Initialize()
		{
			base.Initialize();

			m_selectedWorldID = WorldID.None;
	
			EnableUI(false);
		}
		
		public void EnableUI(bool isEnable)
		{
			// This is computed before SetActive, so only a change from hidden to shown triggers
			// RefreshUI.
			bool isDungeonDayOfWeekEnable = !IsActive() && isEnable;
			SetActive(isEnable);

			if (isDungeonDayOfWeekEnable == true)
				RefreshUI();
		}

		public void RefreshUI()
		{
			// Clearing the selection first makes OnSelectedWorld reload the list even when the
			// same world is chosen again.
			m_selectedWorldID = WorldID.None;

			var worldInfos = Singleton<WorldInfoManager>.Instance.DimensionWorld.GetDevilWorldInfoList();
			// The empty mark shows for a null or empty world list.
			m_noExistDungeonMark.SetActive(worldInfos == null || worldInfos.Count == 0);

			WorldID recentWorldID = Singleton<WorldInfoManager>.Instance.DimensionWorld.GetRecentPlayWorldID(WorldType.Devil);
			// A recorded recent world is used as is; only when none is recorded does the first
			// listed world stand in.
			if(recentWorldID == WorldID.None)
			{
				if(worldInfos != null && worldInfos.Count > 0)
				{
					recentWorldID = worldInfos[0].WorldID;
				}
			}

			m_worldListUI.SetupWorldList(worldInfos, recentWorldID);

			m_dungeonListUI.ClearListItems();
			OnSelectedWorld(recentWorldID);
		}
		
		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();

			m_worldListUI.ClearListItems();
			m_dungeonListUI.ClearListItems();
		}

		protected override void OnChainActions()
		{
			base.OnChainActions();

			m_worldListUI.OnActionSelectWorld += OnSelectedWorld;
			m_dungeonListUI.OnActionSelectDungeonBattle += OnSelectDungeonBattle;
		}

		protected override void OnUnchainActions()
		{
			base.OnUnchainActions();

			m_worldListUI.OnActionSelectWorld -= OnSelectedWorld;
			m_dungeonListUI.OnActionSelectDungeonBattle -= OnSelectDungeonBattle;
		}
		
		private void OnSelectedWorld(WorldID worldID)
		{
			DimensionWorldManager dayOfWeekWorldInfo = Singleton<WorldInfoManager>.Instance.DimensionWorld;
			
			var worldInfo = dayOfWeekWorldInfo.GetDimensionWorldInfo(worldID);
			if (worldInfo == null)
			{
				DalnoTix.LogError("failed select world : " + worldID, true);
				return;
			}

			// The lookup runs before the duplicate check, so an unknown world is logged every
			// time. Choosing the current world again leaves the list as it is.
			if (m_selectedWorldID == worldID)
				return;

			m_selectedWorldID = worldID;

			m_dungeonListUI.ClearListItems();

			IList<DungeonStateInfo> dungeonList = worldInfo.GetDungeonStateInfoList();
			m_dungeonListUI.AddDungeonListItems(dungeonList);
		}

		private void OnSelectDungeonBattle(WorldID worldID, DungeonID dungeonID)
		{
			// Both IDs must be set and the dungeon must be in the Battle state; only the DungeonID
			// is passed on.
			if (worldID == WorldID.None || dungeonID == DungeonID.None)
				return;

			DimensionWorldManager dayOfWeekWorldInfo = Singleton<WorldInfoManager>.Instance.DimensionWorld;
			DungeonStateInfo staetInfo = dayOfWeekWorldInfo.GetDungeonStateInfo(worldID, dungeonID);
			if (staetInfo == null || staetInfo.State != DungeonStateInfo.DungeonState.Battle)
				return;

			if (OnActionSelectDungeonBattle != null)
				OnActionSelectDungeonBattle(dungeonID);

		}
	}
}
