/*
 * Horizontal snapping list of trial worlds, one page per floor, for a single difficulty level.
 * SetupUI loads that level's world list, binds each world to a TrialDungeonMapUI and sizes the
 * snap pages, then SetWorld scrolls to a chosen world. Taps on each page's spots are raised again
 * through this list's own events.
 */
using System.Collections.Generic;

using UnityEngine;

namespace ProjectRpg
{

	public class TrialDungeonMapListUI : CustomScrollListBoxUI<TrialWorldInfo, TrialDungeonMapUI>
	{
		/// <summary>
		/// Set to -1 by Initialize, so the cave popup's first level change always rebuilds the
		/// list.
		/// </summary>
		public int DungeonLevel { get; private set; }

		[SerializeField]
		private UnityEngine.UI.Extensions.HorizontalScrollSnap m_scrollSnap = null;
		
		public event System.Action<DungeonID> OnActionSelectDungeon;
		public event System.Action<DungeonID, int, int> OnActionSelectBestPlayer;


		public override void Initialize()
		{
			base.Initialize();

			DungeonLevel = -1;
		}

		public void SetupUI(int level, WorldID worldID)
		{
			DungeonLevel = level;

			ResetList();

			List<TrialWorldInfo> list = Singleton<WorldInfoManager>.Instance.TrialWorld.GetTrialWorldInfoList(level);
			if (null == list)
			{
				// A missing list becomes empty so the rest still runs, and the snap still gets one
				// page.
				list = new List<TrialWorldInfo>();
			}

			SetDataList(list);

			int maxSnapSize = Mathf.Max(1, list.Count);
			// One page step is the item width plus spacing plus padding, truncated to an int.
			int pageStep = (int)(m_customContent.ItemRect.width + m_customContent.SpacingX + m_customContent.GetPaddingSize());
			m_scrollSnap.Setup(maxSnapSize, pageStep);

			SetWorld(worldID);
		}

		public void SetWorld(WorldID worldID)
		{
			if (0 == m_dataList.Count)
			{
				return;
			}

			int setIndex = -1;

			if (WorldID.None != worldID)
			{
				setIndex = m_dataList.FindIndex((TrialWorldInfo info) => { return info.WorldID == worldID; });
			}

			// worldID가 없으면 직전식 클리어된 월드로 이동
			if (setIndex < 0)
			{
				setIndex = m_dataList.FindIndex((TrialWorldInfo info) => { return !info.IsClearWorld(); });
			}


			// When the world is not found and every world is cleared, it falls back to the last
			// one; with 3 cleared worlds it moves to index 2.
			int index = (setIndex >= 0) ? setIndex : (m_dataList.Count - 1);
			MoveToSelectItem(index);
		}

		public void RefreshDungeonBestPlayerInfo(int dungeonLevel)
		{
			if (DungeonLevel != dungeonLevel)
			{
				return;
			}

			foreach (TrialDungeonMapUI ui in m_itemList)
			{
				ui.RefreshDungeonBestPlayer();
			}
		}

		private void OnEventSelectDungeon(DungeonID dungeonID)
		{
			if (null != OnActionSelectDungeon)
			{
				OnActionSelectDungeon(dungeonID);
			}
		}

		private void OnEventSelectBestPlayer(DungeonID dungeonID, int floor, int stage)
		{
			if (null != OnActionSelectBestPlayer)
			{
				OnActionSelectBestPlayer(dungeonID, floor, stage);
			}
		}

		protected override void SetItemData(TrialWorldInfo itemData, TrialDungeonMapUI item)
		{
			// The index plus 1 makes the first world show as floor 1. The item's SetupUI clears
			// its events before these handlers are added, so a reused item keeps no old
			// subscribers.
			item.SetupUI(m_dataList.IndexOf(itemData) + 1, itemData);
			item.OnActionSelectDungeon += OnEventSelectDungeon;
			item.OnActionSelectBestPlayer += OnEventSelectBestPlayer;
		}

	}

}
