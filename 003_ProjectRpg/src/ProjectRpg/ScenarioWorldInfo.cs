/*
 * Holds one scenario world's dungeons split by difficulty level: normal dungeons go in a per-level
 * list sorted by DungeonID, and bonus dungeons go in a parallel per-level list. Setup has two
 * phases. InitAddDungeonInfo is called for each dungeon, then InitBuildScenarioWorldInfo links
 * neighbours within each level, records each level's last dungeon and attaches each bonus dungeon
 * to its owner. Worlds are chained through PrevInfo and NextInfo, which are set from outside.
 * Progress is restored with SetLastClearDungeon and read back through the clear and open checks.
 */
namespace ProjectRpg
{
	using System.Collections.Generic;

	public class ScenarioWorldInfo
	{
		#region Variable
		/// <summary>
		/// Indexed by dungeon level; each entry holds that level's normal dungeons keyed by ID.
		/// </summary>
		private readonly List<SortedList<DungeonID, DungeonStateInfo>> m_dungeonStateInfoListList;
		/// <summary>
		/// Highest normal dungeon ID of each non-empty level, filled by InitBuildScenarioWorldInfo.
		/// </summary>
		private readonly List<DungeonID> m_lastdungeonList;
		private readonly List<List<DungeonStateInfo>> m_bonusDungeonStateInfoListList;
		#endregion

		#region Property

		public ScenarioWorldInfo PrevInfo { get; private set; }
		public ScenarioWorldInfo NextInfo { get; private set; }

		public WorldID WorldID
		{
			get
			{
				if (WorldData == null)
                {
                    return WorldID.None;
                }
				return WorldData.ID;
			}
		}

		public WorldData WorldData { get; private set; }
		public int ClearLevel { get; private set; }
		#endregion

		public ScenarioWorldInfo(WorldData worldData)
		{
            m_dungeonStateInfoListList = new List<SortedList<DungeonID, DungeonStateInfo>>();
			m_lastdungeonList = new List<DungeonID>();
			m_bonusDungeonStateInfoListList = new List<List<DungeonStateInfo>>();
            WorldData = worldData;
			PrevInfo = null;
			NextInfo = null;
			ClearLevel = 0;
		}

		public void Clear()
		{
			m_dungeonStateInfoListList.Clear();
			m_lastdungeonList.Clear();
			m_bonusDungeonStateInfoListList.Clear();
			PrevInfo = null;
			NextInfo = null;
			WorldData = null;
		}

		public void InitAddDungeonInfo(DungeonStateInfo dungeonInfo)
		{
			// Dungeons from another world are logged and skipped.
			if (WorldID != dungeonInfo.WorldID)
			{
				DalnoTix.LogError("failed add dungeon info in world(" + WorldID + ") : invalid dungeon info (" + dungeonInfo.WorldID + ", " + dungeonInfo.DungeonID + ")", true);
				return;
			}

			// Pads both per-level lists so the level is a valid index; adding a level-2 dungeon to
			// an empty world creates entries 0, 1 and 2 in each list, keeping the two lists the
			// same length.
			while (dungeonInfo.DungeonData.Level >= m_dungeonStateInfoListList.Count)
			{
                m_dungeonStateInfoListList.Add(new SortedList<DungeonID, DungeonStateInfo>());
			}

			while (dungeonInfo.DungeonData.Level >= m_bonusDungeonStateInfoListList.Count)
			{
                m_bonusDungeonStateInfoListList.Add(new List<DungeonStateInfo>());
			}

            if (ScenarioWorldManager.IsBonusDungeonID(dungeonInfo.DungeonID))
			{
                m_bonusDungeonStateInfoListList[dungeonInfo.DungeonData.Level].Add(dungeonInfo);
			}
			else
			{
                // A duplicate ID within a level throws, because SortedList.Add rejects existing
                // keys.
                m_dungeonStateInfoListList[dungeonInfo.DungeonData.Level].Add(dungeonInfo.DungeonID, dungeonInfo);
			}
		}

		public void InitBuildScenarioWorldInfo()
		{
			DungeonStateInfo prevInfo = null;

            foreach(SortedList<DungeonID, DungeonStateInfo> dungeonStateInfoList in m_dungeonStateInfoListList)
            {
                foreach(KeyValuePair<DungeonID, DungeonStateInfo> kvp in dungeonStateInfoList)
                {
                    // prevInfo carries across levels, but links are made only within the same
                    // level, so the first dungeon of each level has no previous link and the last
                    // has no next link.
                    if(prevInfo != null && prevInfo.DungeonData.Level == kvp.Value.DungeonData.Level)
                    {
                        prevInfo.SetNextDungeonInfo(kvp.Value);
                        kvp.Value.SetPrevDungeonInfo(prevInfo);
                    }

                    prevInfo = kvp.Value;
                }
            }

            foreach(SortedList<DungeonID, DungeonStateInfo> dungeonStateInfoList in m_dungeonStateInfoListList)
            {
                if(dungeonStateInfoList.Count <= 0)
                {
                    continue;
                }

                // Values are ordered by ID, so the last index holds the highest ID in that level.
                m_lastdungeonList.Add(dungeonStateInfoList.Values[dungeonStateInfoList.Count-1].DungeonID);
            }

            foreach(List<DungeonStateInfo> bonusDungeonStateInfoList in m_bonusDungeonStateInfoListList)
            {
                foreach(DungeonStateInfo bonusDungeonStateInfo in bonusDungeonStateInfoList)
                {
                    // The owner's ID is the bonus ID minus 10, looked up in the bonus dungeon's
                    // own level; for bonus ID 1012 the owner is 1002.
                    DungeonID ownDungeonId = (DungeonID)((int)bonusDungeonStateInfo.DungeonID - 10);
                    DungeonStateInfo ownDungeonInfo = GetDungeonStateInfo(bonusDungeonStateInfo.DungeonData.Level, ownDungeonId);
                    if(ownDungeonInfo != null)
                    {
                        ownDungeonInfo.SetBonusDungeonInfo(bonusDungeonStateInfo);
                    }
                    else
                    {
                        DalnoTix.LogError("error build scenario world info : build bonus info list : not found own dungeon info : " + bonusDungeonStateInfo.DungeonID + ", own(" + ownDungeonId + ")", true);
                    }
                }
            }
		}

		public void SetPrevWorldInfo(ScenarioWorldInfo worldInfo)
		{
			PrevInfo = worldInfo;
		}

		public void SetNextWorldInfo(ScenarioWorldInfo worldInfo)
		{
			NextInfo = worldInfo;
		}

		public IList<DungeonStateInfo> GetDungeonStateInfoList(int dungeonLevel)
		{
			// Returns null for levels that were never filled.
			if (dungeonLevel >= m_dungeonStateInfoListList.Count)
			{
				return null;
			}

			return m_dungeonStateInfoListList[dungeonLevel].Values;
		}

		public List<DungeonStateInfo> GetBonusDungeonStateInfoList(int dungeonLevel)
		{
			if (dungeonLevel >= m_bonusDungeonStateInfoListList.Count)
			{
				return null;
			}

			return m_bonusDungeonStateInfoListList[dungeonLevel];
		}

		public DungeonStateInfo GetDungeonStateInfo(int dungeonLevel, int index)
		{
			IList<DungeonStateInfo> dungeonStateInfoList = this.GetDungeonStateInfoList(dungeonLevel);
			if (dungeonStateInfoList == null)
			{
				return null;
			}

			// index is a position in ID order, not a DungeonID; an out-of-range position returns
			// null.
			if (index < 0 || index >= dungeonStateInfoList.Count)
			{
				return null;
			}

			return dungeonStateInfoList[index];
		}

		public void SetLastClearDungeon(int lastLevel, DungeonID lastDungeonID)
		{
			// Every dungeon in the levels below lastLevel is marked cleared.
			for (int i = 0; i < lastLevel; ++i)
			{
				IList<DungeonStateInfo> dungeonStateInfoList = this.GetDungeonStateInfoList(i);
				if (dungeonStateInfoList == null)
				{
					continue;
				}

				for (int j = 0; j < dungeonStateInfoList.Count; ++j)
				{
					dungeonStateInfoList[j].SetClear(true);
				}
			}

			IList<DungeonStateInfo> currentLevelDungeonStateInfoList = this.GetDungeonStateInfoList(lastLevel);
			if (currentLevelDungeonStateInfoList != null)
			{
				for (int i = 0; i < currentLevelDungeonStateInfoList.Count; ++i)
				{
					currentLevelDungeonStateInfoList[i].SetClear(true);

					// In lastLevel, dungeons are cleared in ID order up to and including
					// lastDungeonID; with None, or an ID not in that level, the whole level is
					// cleared. For IDs 1, 2 and 3 with lastDungeonID 2, dungeons 1 and 2 are
					// cleared.
					if (lastDungeonID != DungeonID.None && lastDungeonID == currentLevelDungeonStateInfoList[i].DungeonID)
					{
						break;
					}
				}
			}
		}

		public int GetWorldClearLevel()
		{
			// Checks from the highest difficulty down and returns the first fully cleared level,
			// or -1 if none is.
			if (this.IsClearAllDungeonsInLevel((int)DungeonLevel.Hard))
			{
				return (int)DungeonLevel.Hard;
			}

			if (this.IsClearAllDungeonsInLevel((int)DungeonLevel.Normal))
			{
				return (int)DungeonLevel.Normal;
			}

			if (this.IsClearAllDungeonsInLevel((int)DungeonLevel.Easy))
			{
				return (int)DungeonLevel.Easy;
			}

			return -1;
		}

		public bool IsOpen()
		{
			for (int i = 0; i < m_dungeonStateInfoListList.Count; ++i)
			{
				// Only the Easy level is examined: the world counts as open when its first dungeon
				// is in battle state, and the result is false when that level is missing or empty.
				if (i == (int)DungeonLevel.Easy)
				{
					SortedList<DungeonID, DungeonStateInfo> stateInfoList = m_dungeonStateInfoListList[(int)DungeonLevel.Easy];
					if (stateInfoList != null && stateInfoList.Count > 0)
					{
						return stateInfoList.Values[0].State == DungeonStateInfo.DungeonState.Battle;
					}
				}
			}

			return false;
		}

		public bool IsOpen(int dungeonLevel)
		{
			IList<DungeonStateInfo> dungeonStateInfoList = GetDungeonStateInfoList(dungeonLevel);
			if (dungeonStateInfoList != null && dungeonStateInfoList.Count > 0)
			{
				return dungeonStateInfoList[0].State == DungeonStateInfo.DungeonState.Battle;
			}

			return false;
		}

		public bool IsClearAllDungeonsInLevel(int dungeonLevel)
		{
			IList<DungeonStateInfo> dungeonStateInfoList = GetDungeonStateInfoList(dungeonLevel);
			if (dungeonStateInfoList == null || dungeonStateInfoList.Count == 0)
			{
				return false;
			}

			// A level counts as fully cleared when its highest-ID dungeon is cleared; the earlier
			// dungeons are not checked.
			return dungeonStateInfoList[dungeonStateInfoList.Count - 1].IsClear;
		}

		public bool IsEndDungeonInWorld(DungeonID dungeonID)
		{
			// True when the ID is the last dungeon of any level.
			foreach (DungeonID lastDungeonID in m_lastdungeonList)
			{
				if (lastDungeonID == dungeonID)
				{
					return true;
				}
			}

			return false;
		}

		private DungeonStateInfo GetDungeonStateInfo(int dungeonLevel, DungeonID dungeonID)
		{
			IList<DungeonStateInfo> dungeonStateInfoList = this.GetDungeonStateInfoList(dungeonLevel);
			if (dungeonStateInfoList == null)
			{
				return null;
			}

			// Linear search of one level's normal dungeons; bonus dungeons are not searched.
			foreach (DungeonStateInfo dungeonStateInfo in dungeonStateInfoList)
			{
				if (dungeonStateInfo.DungeonID == dungeonID)
				{
					return dungeonStateInfo;
				}
			}

			return null;
		}
	}
}
