/*
 * Owns the single hellgate world, HellGateWorld01, and routes lookups and progress updates to its
 * HellgateWorldInfo. Initialize must run first: it builds the world info from GameData and creates
 * the drop info. The world then stays closed until SetLastClearHellgateDungeon receives a nonzero
 * ID or HellGateWorldOpen is called. Next-dungeon lookups follow the links that HellgateWorldInfo
 * set up.
 */
namespace ProjectRpg
{
    using System.Collections.Generic;

	public class HellgateWorldManager
	{
		#region Variable

		private HellgateWorldInfo m_hellgateWorldInfo;
		private ScenarioWorldDropInfo m_dropInfo;
        #endregion

		#region Property

		public HellgateWorldInfo HellgateWorldInfo { get { return m_hellgateWorldInfo; } }
		public ScenarioWorldDropInfo HellgateWorldDropInfo { get { return m_dropInfo; } }
		public bool IsOpend { get; private set; }
		#endregion

		#region Method

		public void Initialize()
		{
			this.SetUpHellgateWorldInfo();
			this.CreateWorldDropInfoDictionary();
            this.IsOpend = false;
		}

		public bool IsManaged(WorldType worldType)
		{
            return worldType == WorldType.HellGate;
		}

        public void SetLastClearHellgateDungeon(int lastClearHellgateDungeonId)
        {
            // A nonzero ID means some progress exists, so the world is opened before the clears
            // are applied; with zero the open state is unchanged but the clear pass still runs
            // with ID 0.
            if (lastClearHellgateDungeonId != 0)
            {
                IsOpend = true;
                m_hellgateWorldInfo.WorldOpen();
            }
            m_hellgateWorldInfo.SetLastClearDungeon((DungeonID)lastClearHellgateDungeonId);
		}

        public void HellGateWorldOpen()
        {
            this.IsOpend = true;
            m_hellgateWorldInfo.WorldOpen();
        }

		public void SetDungeonClear(DungeonID dungeonID)
		{
			DungeonStateInfo dungeonInfo = GetDungeonStateInfo(dungeonID);
			// An unknown ID is logged and ignored rather than thrown.
			if (dungeonInfo == null)
			{
				DalnoTix.LogError("failed set helgate dungeon clear : not found dungeon state info :" + dungeonID, true);
				return;
			}
			dungeonInfo.SetClear(true);
		}

		public DungeonStateInfo GetDungeonStateInfo(DungeonID dungeonID)
        {
            // Reads the world info without a null check, so this relies on Initialize having run.
            return m_hellgateWorldInfo.GetDungeonStateInfo(dungeonID);
		}

		public DungeonStateInfo GetFirstDungeonStateInfo()
		{
			if (m_hellgateWorldInfo == null)
			{
				return null;
			}
			return m_hellgateWorldInfo.GetFirstDungeonStateInfo();
		}

		public DungeonID GetNextDungeonID(DungeonID curDungeonID)
		{
			DungeonStateInfo nextInfo = GetNextDungeonInfo(curDungeonID);
			// Returns None both when the current ID is unknown, which also logs, and when it is
			// the highest-ID dungeon.
			return nextInfo != null ? nextInfo.DungeonID : DungeonID.None;
		}

        public IList<DungeonStateInfo> GetDungeonStateInfoList(WorldID worldId)
        {
            // Any world other than HellGateWorld01 yields null, since this manager holds only that
            // world.
            if (worldId != WorldID.HellGateWorld01)
            {
                return null;
            }

            if (HellgateWorldInfo == null)
            {
                return null;
            }

            return HellgateWorldInfo.GetDungeonStateInfoList();
        }

		public void Clear()
		{
		}

		private void SetUpHellgateWorldInfo()
		{
			WorldData worldData = Singleton<GameData>.Instance.GetWorldData(WorldID.HellGateWorld01);
            m_hellgateWorldInfo = new HellgateWorldInfo(worldData);
		}

		private DungeonStateInfo GetNextDungeonInfo(DungeonID curDungeonID)
		{
			DungeonStateInfo currentInfo = GetDungeonStateInfo(curDungeonID);
			if (currentInfo == null)
			{
				DalnoTix.LogError("failed get next hellgate dungeon : not found cur dungeon info : " + curDungeonID, true);
				return null;
            }

            if(currentInfo.NextInfo != null)
            {
                return currentInfo.NextInfo;
            }

			return null;
		}

		#region Drop Data

		private void CreateWorldDropInfoDictionary()
		{
			m_dropInfo = new ScenarioWorldDropInfo(WorldID.HellGateWorld01, 2);
		}
		#endregion

		#endregion
	}
}
