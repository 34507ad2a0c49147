/*
 * Keeps the client's view of the trial dungeon. For each difficulty level it builds a chain of
 * floors from the server's arrangement, and the dungeons on those floors unlock as earlier ones
 * are cleared; it also holds the reset time and three kinds of ranker lists. Request methods only
 * queue packets on the GameRequest singleton, and the matching Set methods, called by
 * WorldInfoManager when replies arrive, fill the dictionaries. SetTrialDungeonInfo has to come
 * first, because clears, floor ranker replies and every dungeon lookup go through the floor lists
 * it builds. Unknown levels, worlds or dungeons give null or DungeonID.None rather than an
 * exception.
 */
using Protocol;
using System;
using System.Collections.Generic;

namespace ProjectRpg
{
    /// <summary>
    /// Owns the cave of trial: its floors (one world a floor) for each difficulty level as the
    /// server arranges them, the reset time, and the ranker lists.
    /// </summary>
    public class TrialWorldManager
    {
        /// <summary>
        /// Keyed by the position in the server's arrangement list. Each list holds floors in order,
        /// linked to their neighbours by CreateTrialWorldInfoList. A level whose arrangement was
        /// None or had no data gets no key at all.
        /// </summary>
        private readonly Dictionary<int, List<TrialWorldInfo>> m_worldInfoListDictionary = new Dictionary<int, List<TrialWorldInfo>>();
        /// <summary>
        /// Full ranker list per dungeon; each reply for a dungeon replaces its earlier list whole.
        /// </summary>
        private readonly Dictionary<DungeonID, List<DungeonRankerInfo>> m_dungeonRankerListDictionary = new Dictionary<DungeonID, List<DungeonRankerInfo>>();
        /// <summary>
        /// Only keys 0 and 1 are ever written, both from a single all-clear reply.
        /// </summary>
        private readonly Dictionary<int, List<DungeonRankerInfo>> m_allClearRankerListDictionary = new Dictionary<int, List<DungeonRankerInfo>>();
        /// <summary>
        /// Levels whose floor top-ranker reply has arrived, so screens can tell whether to request
        /// again; emptied by ClearRankInfos.
        /// </summary>
        private readonly HashSet<int> m_recvFloorRankLevelSet = new HashSet<int>();
        /// <summary>
        /// Absolute end time built from the server's relative remaining time; it stays MinValue
        /// until the first info reply.
        /// </summary>
        private DateTime m_worldResetTime = DateTime.MinValue;

        public TrialWorldManager()
        {
            // Starts true so the first opening of the cave asks the server; SetTrialDungeonInfo
            // sets it false and Clear sets it back to true.
            IsNeedReqTrialDungeonInfo = true;
        }

        // 트라이얼 던전 정보를 서버에 다시 요청해야 하는지
        public bool IsNeedReqTrialDungeonInfo { get; private set; }

        public TimeSpan WorldResetRemainTime
        {
            // Recomputed from server time on each read, so nothing has to tick it down locally.
            get { return Singleton<ServerTime>.Instance.GetRemainTime(m_worldResetTime); }
        }

        public bool IsManaged(WorldType worldType)
        {
            // Lets WorldInfoManager route calls by world type; only Trial belongs here.
            return worldType == WorldType.Trial;
        }

        // 다음에 동굴을 열 때 정보를 새로 받는다
        public void Clear()
        {
            // Each floor resets its own state before the lists are dropped.
            foreach (KeyValuePair<int, List<TrialWorldInfo>> pair in m_worldInfoListDictionary)
            {
                foreach (TrialWorldInfo info in pair.Value)
                    info.Clear();
            }

            m_worldInfoListDictionary.Clear();
            ClearRankInfos();
            IsNeedReqTrialDungeonInfo = true;
        }

        /// <summary>
        /// Drops every ranker list, the received-level set and the top ranker stored on each
        /// dungeon, but keeps floors and clear state. Afterwards IsRecvFoorRankList is false for
        /// every level.
        /// </summary>
        public void ClearRankInfos()
        {
            m_dungeonRankerListDictionary.Clear();
            m_allClearRankerListDictionary.Clear();
            m_recvFloorRankLevelSet.Clear();

            foreach (KeyValuePair<int, List<TrialWorldInfo>> pair in m_worldInfoListDictionary)
            {
                foreach (TrialWorldInfo info in pair.Value)
                    info.ClearDungeonTopRankerInfos();
            }
        }

        #region -- Requests --
        public void EnqueueReqTrialDungeonInfo()
        {
            // Only queues the request; the reply comes back later through
            // WorldInfoManager.OnResTrialDungeonInfo.
            Singleton<GameRequest>.Instance.EnqueueRequest(Singleton<GameRequest>.Instance.GetTrialDungeonInfo);
        }

        /// <summary>
        /// Sends one request per floor of the level, so a level with five floors queues five
        /// packets. Nothing is sent while the level has no floor list.
        /// </summary>
        public void EnqueueReqTrialDungeonFloorRankerList(int dungeonLevel)
        {
            List<TrialWorldInfo> worldInfoList = GetTrialWorldInfoList(dungeonLevel);
            if (worldInfoList == null)
                return;

            foreach (TrialWorldInfo info in worldInfoList)
            {
                PkReqTrialDungeonFloorRankerList req = new PkReqTrialDungeonFloorRankerList();
                req.TrialWorldId = (int)info.WorldID;
                req.DungeonLv = dungeonLevel;
                Singleton<GameRequest>.Instance.EnqueueRequest(Singleton<GameRequest>.Instance.GetTrialDungeonFloorRankerList, req);
            }
        }

        public void ReqTrialDungeonRankerList(DungeonID dungeonID)
        {
            PkReqTrialDungeonRankerList req = new PkReqTrialDungeonRankerList();
            req.DungeonId = (int)dungeonID;
            Singleton<GameRequest>.Instance.EnqueueRequest(Singleton<GameRequest>.Instance.GetTrialDungeonRankerList, req);
        }

        public void ReqTrialDungeonAllClearRankerList()
        {
            // A single request covers both difficulties; the reply carries a normal list and a
            // hard list.
            Singleton<GameRequest>.Instance.EnqueueRequest(Singleton<GameRequest>.Instance.GetTrialDungeonAllClearRankerList);
        }
        #endregion

        #region -- Responses --
        /// <summary>
        /// Rebuilds from scratch: Clear empties floors and all ranker data first, so ranker lists
        /// fetched before this reply must be requested again.
        /// </summary>
        public void SetTrialDungeonInfo(PkResTrialDungeonInfo pkResTrialDungeonInfo)
        {
            Clear();

            // Turns the relative remaining time into an end time through ServerTime, which
            // WorldResetRemainTime then counts against.
            m_worldResetTime = Singleton<ServerTime>.Instance.GetEndTime(pkResTrialDungeonInfo.ResetRemainTime);

            // 리스트의 순서가 난이도 (0 : 노멀, 1 : 하드), 0은 열리지 않은 난이도
            for (int level = 0; level < pkResTrialDungeonInfo.TrialArrangementIdList.Count; ++level)
            {
                // Example: with two entries where the second is None, only key 0 is added, and
                // GetTrialWorldInfoList(1) then returns null.
                TrialArrangementID arrangementID = (TrialArrangementID)pkResTrialDungeonInfo.TrialArrangementIdList[level];
                if (arrangementID == TrialArrangementID.None)
                    continue;

                TrialArrangementData arrangementData = Singleton<GameData>.Instance.GetTrialArrangementData(arrangementID);
                // A missing arrangement is logged and its level skipped, so that key is absent
                // rather than holding an empty list.
                if (arrangementData == null || arrangementData.TrialWorldIDList == null)
                {
                    DalnoTix.LogError("failed set trial dungeon info : not found arrangement data : " + arrangementID);
                    continue;
                }

                List<TrialWorldInfo> worldInfoList = CreateTrialWorldInfoList(level, arrangementData.TrialWorldIDList);

                // If the last-clear list is shorter than the arrangement list, the level counts as
                // having nothing cleared.
                DungeonID lastClearDungeonID = DungeonID.None;
                if (level < pkResTrialDungeonInfo.LastClearDungeonIdList.Count)
                    lastClearDungeonID = (DungeonID)pkResTrialDungeonInfo.LastClearDungeonIdList[level];

                SetLastClearDungeon(worldInfoList, lastClearDungeonID);
                // Add would throw on a repeated key, but Clear has emptied the dictionary and
                // level grows on each pass, so every key is new.
                m_worldInfoListDictionary.Add(level, worldInfoList);
            }

            IsNeedReqTrialDungeonInfo = false;
        }

        /// <summary>
        /// The two parallel lists are matched by index and the loop stops at the shorter one, so
        /// extra ids or rankers are ignored. Ids not found on the current floors are skipped.
        /// </summary>
        public void SetTrialDungeonFloorRankerList(PkResTrialDungeonFloorRankerList pkRes)
        {
            int count = Math.Min(pkRes.DungeonIdList.Count, pkRes.TopRankerList.Count);
            for (int i = 0; i < count; ++i)
            {
                DungeonStateInfo stateInfo = GetDungeonStateInfo((DungeonID)pkRes.DungeonIdList[i]);
                if (stateInfo != null)
                    stateInfo.SetTopRankerInfo(pkRes.TopRankerList[i]);
            }

            // The level is marked as received even when no entry matched a dungeon.
            m_recvFloorRankLevelSet.Add(pkRes.DungeonLv);
        }

        public void SetTrialDungeonRankerList(PkResTrialDungeonRankerList pkRes)
        {
            // Indexer assignment replaces any earlier list for the same dungeon.
            m_dungeonRankerListDictionary[(DungeonID)pkRes.DungeonId] = CreateRankerInfoList(pkRes.RankerList);
        }

        public void SetTrialDungeonAllClearRankerList(PkResTrialDungeonAllClearRankerList pkRes)
        {
            // Keys 0 and 1 are the same difficulty levels used for the floor lists, so
            // GetTrialAllClearRankerList(level) reads them directly. A null packet list is stored
            // as an empty list.
            m_allClearRankerListDictionary[0] = CreateRankerInfoList(pkRes.NormalRankerList);
            m_allClearRankerListDictionary[1] = CreateRankerInfoList(pkRes.HardRankerList);
        }
        #endregion

        public bool IsRecvFoorRankList(int dungeonLevel)
        {
            return m_recvFloorRankLevelSet.Contains(dungeonLevel);
        }

        /// <summary>
        /// Null until a ranker reply for this dungeon has arrived.
        /// </summary>
        public List<DungeonRankerInfo> GetTrialDungeonBestRankerList(DungeonID dungeonID)
        {
            List<DungeonRankerInfo> list;
            if (m_dungeonRankerListDictionary.TryGetValue(dungeonID, out list))
                return list;
            return null;
        }

        public List<DungeonRankerInfo> GetTrialAllClearRankerList(int dungeonLevel)
        {
            List<DungeonRankerInfo> list;
            if (m_allClearRankerListDictionary.TryGetValue(dungeonLevel, out list))
                return list;
            return null;
        }

        public List<TrialWorldInfo> GetTrialWorldInfoList(int dungeonLevel)
        {
            List<TrialWorldInfo> list;
            if (m_worldInfoListDictionary.TryGetValue(dungeonLevel, out list))
                return list;
            return null;
        }

        /// <summary>
        /// True only when the level was arranged and at least one of its world ids had world data.
        /// </summary>
        public bool IsExistTrialWorldInfo(int dungeonLevel)
        {
            List<TrialWorldInfo> list = GetTrialWorldInfoList(dungeonLevel);
            return list != null && list.Count > 0;
        }

        /// <summary>
        /// A level with no floors counts as not cleared; otherwise every floor must report
        /// IsClearWorld.
        /// </summary>
        public bool IsLevelClearAll(int dungeonLevel)
        {
            List<TrialWorldInfo> list = GetTrialWorldInfoList(dungeonLevel);
            if (list == null || list.Count <= 0)
                return false;

            foreach (TrialWorldInfo info in list)
            {
                if (info.IsClearWorld() == false)
                    return false;
            }
            return true;
        }

        public TrialWorldInfo GetTrialWorldInfo(DungeonData dungeonData)
        {
            if (dungeonData == null)
                return null;
            // The floor is found from the dungeon's own Level and WorldID in game data.
            return GetTrialWorldInfo(dungeonData.Level, dungeonData.WorldID);
        }

        public TrialWorldInfo GetTrialWorldInfo(int dungeonLevel, WorldID worldID)
        {
            List<TrialWorldInfo> list = GetTrialWorldInfoList(dungeonLevel);
            if (list == null)
                return null;
            // List.Find returns null when no floor has that world id.
            return list.Find(info => info.WorldID == worldID);
        }

        public DungeonStateInfo GetDungeonStateInfo(DungeonID dungeonID)
        {
            // A dungeon id without data gives null from GetDungeonData, and the overload above
            // turns that into null here.
            TrialWorldInfo worldInfo = GetTrialWorldInfo(Singleton<GameData>.Instance.GetDungeonData(dungeonID));
            if (worldInfo == null)
                return null;
            return worldInfo.GetDungeonStateInfo(dungeonID);
        }

        // floor는 층, stage는 층 안에서 몇 번째 던전인지 (1부터)
        public bool TryGetDungeonFloorAndStage(DungeonID dungeonID, out int floor, out int stage)
        {
            // Outputs are zeroed first, so every false return leaves floor and stage at 0.
            floor = 0;
            stage = 0;

            TrialWorldInfo worldInfo = GetTrialWorldInfo(Singleton<GameData>.Instance.GetDungeonData(dungeonID));
            if (worldInfo == null)
                return false;

            IList<DungeonStateInfo> list = worldInfo.GetDungeonStateInfoList();
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].DungeonID == dungeonID)
                {
                    floor = worldInfo.Floor;
                    // Stage is the 1-based position in the floor's dungeon list, so the third
                    // entry gives stage 3. Floor comes from the floor object, not from the list
                    // index.
                    stage = i + 1;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the next dungeon on the same floor, or else the first dungeon of the next floor.
        /// It returns None at the last dungeon of the last floor or when the current dungeon is
        /// unknown. It does not check whether the next dungeon is unlocked.
        /// </summary>
        public DungeonID GetNextDungeonID(DungeonID curDungeonID)
        {
            DungeonStateInfo stateInfo = GetDungeonStateInfo(curDungeonID);
            if (stateInfo == null)
            {
                DalnoTix.LogError("failed get next trial dungeon : not found dungeon state info : " + curDungeonID);
                return DungeonID.None;
            }

            // NextInfo links dungeons within one floor; a null NextInfo means this is the floor's
            // last dungeon.
            if (stateInfo.NextInfo != null)
                return stateInfo.NextInfo.DungeonID;

            // 층의 마지막 던전이면 다음 층의 첫 던전
            TrialWorldInfo worldInfo = GetTrialWorldInfo(stateInfo.DungeonData);
            if (worldInfo == null || worldInfo.NextInfo == null)
                return DungeonID.None;

            // Index 0 is the next floor's first dungeon. An empty floor yields None.
            DungeonStateInfo nextInfo = worldInfo.NextInfo.GetDungeonStateInfoByIndex(0);
            return nextInfo != null ? nextInfo.DungeonID : DungeonID.None;
        }

        public void SetDungeonClear(DungeonID dungeonID)
        {
            // Looked up through GameData, so the dungeon must belong to a floor of a currently
            // loaded level.
            DungeonStateInfo stateInfo = GetDungeonStateInfo(dungeonID);
            if (stateInfo == null)
            {
                DalnoTix.LogError("failed set trial dungeon clear : not found dungeon state info : " + dungeonID);
                return;
            }

            stateInfo.SetClear(true);
            // Unlocks the next floor only if this clear finished the whole floor; OpenNextWorld
            // checks that.
            OpenNextWorld(GetTrialWorldInfo(stateInfo.DungeonData));
        }

        /// <summary>
        /// Builds one floor per world id, in list order, and links each floor to its neighbours. A
        /// world id without data is logged and skipped, so the floors on either side of it are
        /// linked to each other.
        /// </summary>
        private List<TrialWorldInfo> CreateTrialWorldInfoList(int dungeonLevel, List<WorldID> worldIDList)
        {
            List<TrialWorldInfo> worldInfoList = new List<TrialWorldInfo>();
            TrialWorldInfo prevInfo = null;
            for (int i = 0; i < worldIDList.Count; ++i)
            {
                WorldData worldData = Singleton<GameData>.Instance.GetWorldData(worldIDList[i]);
                if (worldData == null)
                {
                    DalnoTix.LogError("failed create trial world info : not found world data : " + worldIDList[i]);
                    continue;
                }

                // i번째 월드가 i + 1층
                TrialFloorLevelData floorLevelData = Singleton<GameData>.Instance.GetTrialFloorLevelData((TrialFloorLevelID)(i + 1));
                TrialWorldInfo info = new TrialWorldInfo(worldData, dungeonLevel, floorLevelData);

                // The first floor gets a null previous link.
                info.SetPrevWorldInfo(prevInfo);
                if (prevInfo != null)
                    prevInfo.SetNextWorldInfo(info);
                prevInfo = info;

                worldInfoList.Add(info);
            }

            // 첫 층의 첫 던전은 항상 열려 있다
            if (worldInfoList.Count > 0)
            {
                // If every world id failed, the list is empty and nothing is opened.
                DungeonStateInfo firstInfo = worldInfoList[0].GetDungeonStateInfoByIndex(0);
                if (firstInfo != null)
                    firstInfo.SetBattleState();
            }

            return worldInfoList;
        }

        /// <summary>
        /// Walks the floors in order. Each floor before the one that holds lastClearDungeonID gets
        /// SetLastClearDungeon(None), the matching floor gets the id and may open the next floor,
        /// and later floors are left alone. If no floor matches, every floor gets None.
        /// </summary>
        private void SetLastClearDungeon(List<TrialWorldInfo> worldInfoList, DungeonID lastClearDungeonID)
        {
            // With no recorded clear, floors keep the state from CreateTrialWorldInfoList, where
            // only the first dungeon is in battle state.
            if (lastClearDungeonID == DungeonID.None)
                return;

            DungeonData lastClearData = Singleton<GameData>.Instance.GetDungeonData(lastClearDungeonID);
            if (lastClearData == null)
                return;

            // 마지막 클리어 던전이 있는 층까지 클리어 처리
            foreach (TrialWorldInfo info in worldInfoList)
            {
                // The match is by world id only, using the world from the dungeon's game data.
                if (info.WorldID == lastClearData.WorldID)
                {
                    info.SetLastClearDungeon(lastClearDungeonID);
                    OpenNextWorld(info);
                    break;
                }

                info.SetLastClearDungeon(DungeonID.None);
            }
        }

        /// <summary>
        /// Opens the next floor's first dungeon only when this floor is fully cleared.
        /// </summary>
        private void OpenNextWorld(TrialWorldInfo worldInfo)
        {
            if (worldInfo == null || worldInfo.NextInfo == null || worldInfo.IsClearWorld() == false)
                return;

            DungeonStateInfo nextInfo = worldInfo.NextInfo.GetDungeonStateInfoByIndex(0);
            // The dungeon changes only while it is still Lock, so a dungeon already opened or
            // cleared keeps its state.
            if (nextInfo != null && nextInfo.State == DungeonStateInfo.DungeonState.Lock)
                nextInfo.SetBattleState();
        }

        /// <summary>
        /// Always returns a list, empty for a null packet list, so stored ranker lists are never
        /// null.
        /// </summary>
        private static List<DungeonRankerInfo> CreateRankerInfoList(List<PkTrialDungeonRankerInfo> pkRankerList)
        {
            List<DungeonRankerInfo> list = new List<DungeonRankerInfo>();
            if (pkRankerList == null)
                return list;

            foreach (PkTrialDungeonRankerInfo pkRanker in pkRankerList)
                list.Add(new DungeonRankerInfo(pkRanker));
            return list;
        }
    }
}
