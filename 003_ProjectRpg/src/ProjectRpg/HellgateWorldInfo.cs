/*
 * Builds the dungeon list for one world, keyed and ordered by DungeonID, and links each dungeon to
 * its neighbours in that order. The constructor loads the world's dungeons from GameData and
 * chains them. SetLastClearDungeon then restores cleared progress, and WorldOpen marks the world
 * open and puts its first dungeon into battle state. Lookups return the stored DungeonStateInfo
 * objects themselves, so state changes made through them show up in this list.
 */
namespace ProjectRpg
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public class HellgateWorldInfo
	{
		#region Variable

		private readonly SortedList<DungeonID, DungeonStateInfo> m_sortedDungeonStateInfoList;
		#endregion

		#region Property

		/// <summary>
		/// Falls back to None when WorldData is null, as after Clear or a null constructor
		/// argument.
		/// </summary>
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

		public WorldType WorldType
		{
			get
			{
				if (WorldData == null)
				{
					return global::WorldType.None;
				}
				return WorldData.WorldType;
			}
		}

		public WorldData WorldData { get; private set; }
		public bool IsOpen { get; private set; }
		#endregion

		public HellgateWorldInfo(WorldData worldData)
		{
            m_sortedDungeonStateInfoList = new SortedList<DungeonID, DungeonStateInfo>();

			WorldData = worldData;

			List<DungeonData> levelDungeonDataListClone = Singleton<GameData>.Instance.GetDungeonDataList(WorldID);

			// A null or empty list leaves the world with no dungeons, so the later lookups return
			// null.
			if(levelDungeonDataListClone == null || levelDungeonDataListClone.Count <= 0)
			{
				m_sortedDungeonStateInfoList.Clear();
			}
			else
			{
				foreach (DungeonData item in levelDungeonDataListClone)
				{
                    DungeonStateInfo tempDungeonState = new DungeonStateInfo(item);
					// A duplicate ID throws here, because SortedList.Add rejects existing keys.
					m_sortedDungeonStateInfoList.Add(item.ID, tempDungeonState);
				}

                // Walks in ascending ID order, so the lowest ID gets no previous link and the
                // highest ID gets no next link.
                DungeonStateInfo prevInfo = null;
                foreach(KeyValuePair<DungeonID, DungeonStateInfo> kvp in m_sortedDungeonStateInfoList)
                {
                    kvp.Value.SetPrevDungeonInfo(prevInfo);

                    if(prevInfo != null)
                    {
                        prevInfo.SetNextDungeonInfo(kvp.Value);
                    }

                    prevInfo = kvp.Value;
                }
			}

            IsOpen = false;
		}

		public void Clear()
		{
			m_sortedDungeonStateInfoList.Clear();
			WorldData = null;
		}

		public IList<DungeonStateInfo> GetDungeonStateInfoList()
		{
			return m_sortedDungeonStateInfoList.Values;
		}

		public void SetLastClearDungeon(DungeonID lastDungeonID)
		{
			foreach (KeyValuePair<DungeonID, DungeonStateInfo> kvp in this.m_sortedDungeonStateInfoList)
			{
				// Clears every dungeon up to and including the given ID; for IDs 101, 102 and 103
				// with 102 given, the first two are cleared.
				if (kvp.Key <= lastDungeonID) {
                    kvp.Value.SetClear(true);
                }
			}
		}

		public DungeonStateInfo GetDungeonStateInfo(DungeonID dungeonID)
		{
			return m_sortedDungeonStateInfoList.ContainsKey(dungeonID) ? m_sortedDungeonStateInfoList[dungeonID] : null;
		}

		public DungeonStateInfo GetFirstDungeonStateInfo()
		{
            return m_sortedDungeonStateInfoList.Select(kvp => kvp.Value).FirstOrDefault();
		}

        public void WorldOpen()
        {
            IsOpen = true;

            // Returns after the first entry, so only the lowest-ID dungeon is set to battle state;
            // an empty world only sets IsOpen.
            foreach(KeyValuePair<DungeonID, DungeonStateInfo> kvp in m_sortedDungeonStateInfoList)
            {
                kvp.Value.SetBattleState();
                return;
            }
        }
	}
}
