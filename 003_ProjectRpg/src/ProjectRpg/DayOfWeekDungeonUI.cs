/*
 * A day-of-week dungeon panel with one toggle per world, a countdown text refreshed every second,
 * and the dungeon list of the selected world. Opening the panel from hidden runs
 * InitSelectDungeon. That enables the toggles of the currently open worlds and turns on the recent
 * or the first one. The toggle's event then reaches SelectWorld, which fills in the description
 * and the dungeon list. Dungeon picks from the list are passed on only for dungeons in the Battle
 * state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class DayOfWeekDungeonUI : BaseUI
	{
		public event Action<DungeonID> OnActionSelectDungeonBattle;


		// field
		[SerializeField]
		private Text				m_remainTime;

		[SerializeField]
		private DayOfWeekDungeonSelectToggleUI[]	m_dayOfWeekDungeonSelectToggleUIs;

		[SerializeField]
		private DimensionDungeonListUI			m_dungeonListUI;

		[SerializeField]
		private Text				m_dungeonDescText;

		private WorldID			m_selectDayOfWeekWorldID;


		// property
		public WorldID SelectedWorldID { get { return m_selectDayOfWeekWorldID; } }


		public override void Initialize()
		{
			base.Initialize();

			DimensionWorldManager dayOfWeekWorldInfo = Singleton<WorldInfoManager>.Instance.DimensionWorld;
			// The countdown is hidden when no time remains and is shown again only by
			// OnEventRefreshDungeonInfo.
			if (dayOfWeekWorldInfo.DayOfWeekRemainTime <= TimeSpan.Zero)
			{
				m_remainTime.gameObject.SetActive(false);
			}

			foreach (var toggle in m_dayOfWeekDungeonSelectToggleUIs)
			{
				toggle.Initialize();
				// Toggles with WorldID.None skip this check and keep the visibility their own
				// Initialize gave them.
				if (toggle.WorldID != WorldID.None)
				{
					WorldData worldData = Singleton<GameData>.Instance.GetWorldData(toggle.WorldID);
					toggle.gameObject.SetActive(worldData != null && !worldData.IsDisable);
				}
			}

			SetDungeonSelectSlotEnableAll(false);

			EnableUI(false);

			// The repeating call is bound by method name, and CancelInvoke in OnWillBeClosed uses
			// the same string. Renaming OnInvokeUpdateRemainTime means changing both strings.
			InvokeRepeating("OnInvokeUpdateRemainTime", 0.0f, 1.0f);
		}

		public void EnableUI(bool isEnable)
		{
			// This is read before SetActive, which makes IsActive true. The refresh runs only on a
			// change from hidden to shown, not when the panel is already shown or is being hidden.
			bool isDungeonDayOfWeekEnable = !IsActive() && isEnable;
			SetActive(isEnable);

			if (isDungeonDayOfWeekEnable == true)
				RefreshUI();
		}

		public void RefreshUI()
		{
			InitSelectDungeon();
		}

		public void OnEventRefreshDungeonInfo()
		{ 
			m_remainTime.gameObject.SetActive(true);
		}

		private void OnEventSelectWorld(WorldID worldID)
		{
			SelectWorld(worldID);
		}

		private void OnInvokeUpdateRemainTime()
		{
			DimensionWorldManager dayOfWeekWorldInfo = Singleton<WorldInfoManager>.Instance.DimensionWorld;
			m_remainTime.text = Singleton<GameData>.Instance.GetTimeSpanString(dayOfWeekWorldInfo.DayOfWeekRemainTime, true);
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();

			CancelInvoke("OnInvokeUpdateRemainTime");

			ClearDungeonList();
			foreach (var toggle in m_dayOfWeekDungeonSelectToggleUIs)
			{
				toggle.CloseUI();
			}

			m_selectDayOfWeekWorldID = WorldID.None;
		}

		protected override void OnChainActions()
		{
			base.OnChainActions();

			m_dungeonListUI.OnActionSelectDungeonBattle += OnSelectDungeonBattle;
			foreach (var toggle in m_dayOfWeekDungeonSelectToggleUIs)
				toggle.OnActionWorldSelect += OnEventSelectWorld;
		}

		protected override void OnUnchainActions()
		{
			base.OnUnchainActions();

			m_dungeonListUI.OnActionSelectDungeonBattle -= OnSelectDungeonBattle;
			foreach (var toggle in m_dayOfWeekDungeonSelectToggleUIs)
				toggle.OnActionWorldSelect -= OnEventSelectWorld;
		}

		private void OnSelectDungeonBattle(WorldID worldID, DungeonID dungeonID)
		{
			// World and dungeon must both be set and the dungeon must be in the Battle state. The
			// raised event carries only the DungeonID.
			if (worldID == WorldID.None || dungeonID == DungeonID.None)
				return;

			DimensionWorldManager dayOfWeekWorldInfo = Singleton<WorldInfoManager>.Instance.DimensionWorld;
			DungeonStateInfo staetInfo = dayOfWeekWorldInfo.GetDungeonStateInfo(worldID, dungeonID);
			if (staetInfo == null || staetInfo.State != DungeonStateInfo.DungeonState.Battle)
				return;

			if (OnActionSelectDungeonBattle != null)
				OnActionSelectDungeonBattle(dungeonID);

		}
		
		private void InitSelectDungeon()
		{
			DimensionWorldManager dayOfWeekWorldInfo = Singleton<WorldInfoManager>.Instance.DimensionWorld;

			WorldID[] openWorldIDs = dayOfWeekWorldInfo.ActivatedDayOfWeekWorldIDs;
			
			// Every toggle is locked first, so a world that was open before but is not open now
			// stays locked.
			SetDungeonSelectSlotEnableAll(false);
			if (openWorldIDs.Length == 0)
			{
				SetToggleStateClearAll();
				ClearDungeonList();
				m_selectDayOfWeekWorldID = WorldID.None;

				return;
			}
			
			foreach (var id in openWorldIDs)
			{
				SetDungeonSelectSlotEnable(id, true);
			}

			WorldID recentWorldID = dayOfWeekWorldInfo.GetRecentPlayWorldID(WorldType.DayOfWeek);
			// Without a recently played world that is open today, the first open world is chosen.
			if (recentWorldID == WorldID.None || Array.IndexOf(openWorldIDs, recentWorldID) < 0)
				recentWorldID = openWorldIDs[0];
			InitDungeonSelectSlotStateOn(recentWorldID);
		}

		/// <summary>
		/// Records the world, shows its description and rebuilds the dungeon list. WorldID.None is
		/// logged and ignored.
		/// </summary>
		private void SelectWorld(WorldID worldID)
		{
			if (worldID == WorldID.None)
			{
				DalnoTix.LogError("failed SelectWorld : invalid world id : " + worldID, true);
				return;
			}

			m_selectDayOfWeekWorldID = worldID;
			WorldData worldData = Singleton<GameData>.Instance.GetWorldData(m_selectDayOfWeekWorldID);
			m_dungeonDescText.text = Singleton<GameData>.Instance.GetString(worldData.WorldDesc);

			SetDungeonList(m_selectDayOfWeekWorldID);
		}

		private void SetDungeonList(WorldID worldID)
		{
			// The old list is cleared even when the world is None or has no world info, so the
			// list can end up empty.
			ClearDungeonList();
			if (worldID != WorldID.None)
			{

				DimensionWorldManager dayOfWeekWorldInfo = Singleton<WorldInfoManager>.Instance.DimensionWorld;
				var worldInfo = dayOfWeekWorldInfo.GetDimensionWorldInfo(worldID);
				if (worldInfo == null)
				{
					DalnoTix.LogErrorFormat(true,"DayOfWeekDungeonUI::SetDungeonList - not found world info : {0}", worldID);
					return;
				}

				var dungeonList = worldInfo.GetDungeonStateInfoList();

				m_dungeonListUI.AddDungeonListItems(dungeonList);
			}
		}

		private void ClearDungeonList()
		{
			m_dungeonListUI.ClearListItems();
		}

		private void SetToggleStateClearAll()
		{
			foreach (var dayOfWeekDungeonSelectToggleUI in m_dayOfWeekDungeonSelectToggleUIs)
			{
				dayOfWeekDungeonSelectToggleUI.IsOn = false;
			}	
		}

		private void InitDungeonSelectSlotStateOn(WorldID worldID)
		{
			// Array.Find takes the first toggle with this WorldID; without one, nothing is
			// selected.
			DayOfWeekDungeonSelectToggleUI controller = Array.Find<DayOfWeekDungeonSelectToggleUI>(m_dayOfWeekDungeonSelectToggleUIs, (slot) =>
			{
				return slot.WorldID == worldID;
			});

			if (controller == null)
				return;


			if (controller.IsEnable == false)
			{
				DalnoTix.LogError("failed set toggle state : not interactable. (" + worldID + ")", true);
				return;
			}

			// Setting IsOn to the value it already has raises no change event, so an already-on
			// toggle is handled by calling SelectWorld directly.
			if (controller.IsOn == true)
			{
				// SetToggleOn이 enable인 상태에서 선택된 경우 선택된 이벤트가 출력되지 않도록 예외처리
				SelectWorld(worldID);
			}
			else
			{
				controller.IsOn = true;
			}
		}

		private void SetDungeonSelectSlotEnableAll(bool isInteractable)
		{
			foreach (var toggle in m_dayOfWeekDungeonSelectToggleUIs)
			{
				toggle.IsEnable = isInteractable;
			}
		}

		private void SetDungeonSelectSlotEnable(WorldID worldID, bool isInteractable)
		{
			// Only the first toggle with the WorldID is changed.
			DayOfWeekDungeonSelectToggleUI controller = Array.Find<DayOfWeekDungeonSelectToggleUI>(m_dayOfWeekDungeonSelectToggleUIs, (slot) =>
			{
				return slot.WorldID == worldID;
			});

			if (controller != null)
				controller.IsEnable = isInteractable;
		}
	}
}
