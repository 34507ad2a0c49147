/*
 * Tracks the day-of-week, devil, event and secret dungeon worlds, building one DimensionWorldInfo
 * per world into a dictionary keyed by WorldID and keeping per-type lists beside it. Initialize
 * builds the day-of-week and devil worlds from game data. The Set methods then apply server
 * packets for cleared dungeons, open weekdays, event worlds and secret dungeons. The day-of-week
 * and devil setters need Initialize to have run first; otherwise their lookups fail and each entry
 * is logged and skipped. Clears recorded through SetDungeonClear or the last-clear setters also
 * update the most recently played dungeon per world, and SetDungeonClear also updates the most
 * recent world per type. The file also holds DungeonRankerInfo, a read-only record of one ranker
 * built from a packet or from local values.
 */
using Firebase.Analytics;
using Protocol;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ProjectRpg
{
    public class DimensionWorldManager
    {
        /// <summary>
        /// Index 0 is AlldayWorld and indexes 1 to 7 run Sunday to Saturday. Bit n of
        /// ActivateDayEnum therefore maps to index n + 1, and index i of the last-clear list in
        /// SetLastClearDayOfWeekDungeons maps to index i.
        /// </summary>
        public static readonly WorldID[] DayOfWeekWorldIDs = new WorldID[]
        {
            WorldID.AlldayWorld, WorldID.SundayWorld, WorldID.MondayWorld, WorldID.TuesdayWorld, 
            WorldID.WednesdayWorld, WorldID.ThursdayWorld, WorldID.FridayWorld, WorldID.SaturdayWorld
        };

        /// <summary>
        /// Bit mask of open weekdays as passed in activatedDayOfWeek. The member names match
        /// WorldID names, but only the bit values are used.
        /// </summary>
        [Flags]
        enum ActivateDayEnum
        {
            SundayWorld     = 1 << 0,
            MondayWorld     = 1 << 1,
            TuesdayWorld    = 1 << 2,
            WednesdayWorld  = 1 << 3,
            ThursdayWorld   = 1 << 4,
            FridayWorld     = 1 << 5,
            SaturdayWorld   = 1 << 6,
        }

        /// <summary>
        /// Single lookup for every managed world. The per-type lists below hold the same instances,
        /// and each list setup removes its old entries from here before replacing them.
        /// </summary>
        private readonly Dictionary<WorldID, DimensionWorldInfo> m_worldInfoDictionary = new Dictionary<WorldID, DimensionWorldInfo>();
        private readonly List<DimensionWorldInfo> m_devilWorldInfoList = new List<DimensionWorldInfo>();
        private readonly List<DimensionWorldInfo> m_eventWorldInfoList = new List<DimensionWorldInfo>();
        private readonly List<SecretDungeonStateInfo> m_secretDungeonInfoList = new List<SecretDungeonStateInfo>();
        private readonly List<WorldID> m_activatedDayOfWeekWorldIDList = new List<WorldID>();
        /// <summary>
        /// Stays MinValue until SetActivatedDayOfWeekWorld sets it.
        /// </summary>
        private DateTime m_dayOfWeekFinishTime = DateTime.MinValue;
        /// <summary>
        /// Most recently played world per world type, and below it the most recent dungeon per
        /// world. Initialize empties both; Clear does not.
        /// </summary>
        private readonly Dictionary<WorldType, WorldID> m_recentPlayWorldDictionary = new Dictionary<WorldType, WorldID>();
        private readonly Dictionary<WorldID, DungeonID> m_recentPlayDungeonDictionary = new Dictionary<WorldID, DungeonID>();

        public DimensionWorldManager()
        {
        }

        public TimeSpan DayOfWeekRemainTime { get { return Singleton<ServerTime>.Instance.GetRemainTime(m_dayOfWeekFinishTime); } }
        /// <summary>
        /// ToArray returns a copy, so callers cannot change the activated list.
        /// </summary>
        public WorldID[] ActivatedDayOfWeekWorldIDs { get { return m_activatedDayOfWeekWorldIDList.ToArray(); } }
        public int SecretDungeonCount { get { return m_secretDungeonInfoList.Count; } }
        public int EventWorldCount { get { return m_eventWorldInfoList.Count; } }

        #region -- Public Methods --
        public bool IsManaged(WorldType worldType)
        {
            return WorldType.DayOfWeek == worldType || WorldType.Secret == worldType || WorldType.Devil == worldType || WorldType.Event == worldType;            
        }

        public void Clear()
        {
            m_activatedDayOfWeekWorldIDList.Clear();
            m_secretDungeonInfoList.Clear();
            m_devilWorldInfoList.Clear();
            m_eventWorldInfoList.Clear();

            // Each world drops its dungeons and data before the dictionary lets go of it.
            foreach (KeyValuePair<WorldID, DimensionWorldInfo> world in m_worldInfoDictionary)
            {
                world.Value.Clear();
            }

            m_worldInfoDictionary.Clear();
        }

        public void Initialize()
        {
            m_recentPlayWorldDictionary.Clear();
            m_recentPlayDungeonDictionary.Clear();

            // Day-of-week worlds are kept only in the dictionary. The local list serves just to
            // collect them for the first-dungeon unlock inside the setup.
            List<DimensionWorldInfo> dummyList = new List<DimensionWorldInfo>();
            SetupWorldInfoListFromWorldType(WorldType.DayOfWeek, dummyList);
            SetupWorldInfoListFromWorldType(WorldType.Devil, m_devilWorldInfoList);
        }

        public void SetLastClearDayOfWeekDungeons(List<int> lastClearDayOfWeekDungeonIdList)
        {
            if (null == lastClearDayOfWeekDungeonIdList)
            {
                return;
            }

            for (int i = 0; i < lastClearDayOfWeekDungeonIdList.Count; ++i)
            {
                // Entries past the eighth have no matching world, so they are logged and skipped;
                // earlier entries are still applied.
                if (i >= DayOfWeekWorldIDs.Length)
                {
                    DalnoTix.LogError("error set last clear day of week dungeons : invalid last clear list count : " + lastClearDayOfWeekDungeonIdList.Count);
                    continue;
                }

                WorldID worldID = DayOfWeekWorldIDs[i];
                DimensionWorldInfo info = GetDimensionWorldInfo(worldID);
                if (null == info)
                {
                    DalnoTix.LogError("error set last clear day of week dungeons : not found world info : " + worldID);
                    continue;
                }

                // Enum.IsDefined on the raw int rejects ids with no DungeonID member before the
                // cast.
                if (!Enum.IsDefined(typeof(DungeonID), lastClearDayOfWeekDungeonIdList[i]))
                {
                    DalnoTix.LogError("error set last clear day of week dungeons : invaild dungeon id : idx(" + i + ") : " + lastClearDayOfWeekDungeonIdList[i]);
                    continue;
                }

                info.SetLastClearDungeon((DungeonID) lastClearDayOfWeekDungeonIdList[i]);
                // The recent dungeon becomes the last cleared one, not the next one to play.
                SetRecentPlayDungeonID(info.WorldID, (DungeonID) lastClearDayOfWeekDungeonIdList[i]);
            }
        }

        /// <summary>
        /// 오픈된 요일별 던전 셋업.
        /// </summary>
        /// <param name="activatedDayOfWeek"></param>
        public void SetActivatedDayOfWeekWorld(int activatedDayOfWeek, TimeSpan dayOfWeekRemainTime)
        {
            // Converts the relative remain time into an absolute server end time, which
            // DayOfWeekRemainTime counts down to.
            m_dayOfWeekFinishTime = Singleton<ServerTime>.Instance.GetEndTime(dayOfWeekRemainTime);
            m_activatedDayOfWeekWorldIDList.Clear();

            // 올데이 던전은 월드가 없으므로 일단 올데이 던전의 월드로 고정 시켜 둔다.
            m_activatedDayOfWeekWorldIDList.Add(WorldID.AlldayWorld);
            WorldID recentPlayWorldID = m_activatedDayOfWeekWorldIDList[0];

            int activeWorldCount = 0;
            int dayCount = 0;
            // Enum.GetValues returns members sorted by value, so days are visited Sunday first.
            // dayCount is incremented before use, so Sunday (bit 1) reads DayOfWeekWorldIDs[1],
            // and AlldayWorld at index 0 is never read here.
            foreach (int dayOfWeek in Enum.GetValues(typeof(ActivateDayEnum)))
            {
                ++dayCount;
                // Keeps dayCount within the array.
                if (dayCount > DayOfWeekWorldIDs.Length)
                {
                    break;
                }

                if (0 != (activatedDayOfWeek & dayOfWeek))
                {
                    WorldData worldData = Singleton<GameData>.Instance.GetWorldData(DayOfWeekWorldIDs[dayCount]);
                    // An open weekday is listed only if its world data exists and is not disabled.
                    if (null != worldData && false == worldData.IsDisable)
                    {
                        m_activatedDayOfWeekWorldIDList.Add(DayOfWeekWorldIDs[dayCount]);
                        recentPlayWorldID = DayOfWeekWorldIDs[dayCount];
                        ++activeWorldCount;
                    }
                }
            }

            // 올데이 월드 이외에 월드가 여러 개 오픈되어있을 시 리스트 설정을 이곳에서 한다.
            if (activeWorldCount > 1)
            {
                recentPlayWorldID = WorldID.AlldayWorld;
            }

            // Only a default: a recent world already recorded for DayOfWeek, for example by
            // SetDungeonClear, is kept.
            if (WorldID.None == GetRecentPlayWorldID(WorldType.DayOfWeek))
            {
                SetRecentPlayWorldID(WorldType.DayOfWeek, recentPlayWorldID);
            }
        }

        public bool IsActivatedDayOfWeekWorld(WorldID worldID)
        {
            return m_activatedDayOfWeekWorldIDList.Contains(worldID);
        }

        public WorldID GetActivatedDayOfWeekWorldID(int index)
        {
            if (index < 0 || index >= m_activatedDayOfWeekWorldIDList.Count)
            {
                return WorldID.None;
            }
            return m_activatedDayOfWeekWorldIDList[index];
        }

        /// <summary>
        /// 마지막 클리어 악마던전 셋업.
        /// </summary>
        /// <param name="pkDevilWorldList"></param>
        public void SetLastClearDevilWorlds(List<PkEventDungeonInfo> pkDevilWorldList)
        {
            if (null == pkDevilWorldList)
            {
                return;
            }

            foreach (PkEventDungeonInfo pkDevilWorld in pkDevilWorldList)
            {
                // The world id and the last dungeon id are both checked against their enums. A
                // failing entry is logged and skipped without affecting the others.
                if (false == Enum.IsDefined(typeof(WorldID), pkDevilWorld.WorldId))
                {
                    DalnoTix.LogError("error set last clear devil world : devil world list's world id is invalid : " + pkDevilWorld.WorldId);
                    continue;
                }

                if (false == Enum.IsDefined(typeof(DungeonID), pkDevilWorld.LastDungeonId))
                {
                    DalnoTix.LogError("error set last clear devil world : devil world list's last dungeon id is invalid : " + pkDevilWorld.LastDungeonId);
                    continue;
                }

                // Devil worlds must already exist from Initialize; this method only updates them.
                DimensionWorldInfo info = GetDimensionWorldInfo((WorldID) pkDevilWorld.WorldId);
                if (null == info)
                {
                    DalnoTix.LogError("error set last clear devil world : not found world info : " + (WorldID) pkDevilWorld.WorldId);
                    continue;
                }

                info.SetLastClearDungeon((DungeonID) pkDevilWorld.LastDungeonId);
                // Reports the last cleared devil dungeon name as a Firebase Analytics user
                // property; with several entries, the last one processed wins.
                FirebaseAnalytics.SetUserProperty("LAST_CLEAR_DEVILWORLD", ((DungeonID) pkDevilWorld.LastDungeonId).ToString());
                SetRecentPlayDungeonID(info.WorldID, (DungeonID) pkDevilWorld.LastDungeonId);
            }
        }

        public List<DimensionWorldInfo> GetDevilWorldInfoList()
        {
            // Returns the live list, not a copy.
            return m_devilWorldInfoList;
        }

        public void SetEventWorlds(List<PkEventDungeonInfo> pkEventWorldList)
        {
            // Replaces all event worlds: the previous ones are removed from the dictionary and
            // cleared first.
            SetupWorldInfoListFromPkEventDungeonInfoList(pkEventWorldList, m_eventWorldInfoList);
        }

        public List<DimensionWorldInfo> GetEventWorldInfoList()
        {
            return m_eventWorldInfoList;
        }

        /// <summary>
        /// 비밀 던전 정보 셋업.
        /// </summary>
        /// <param name="pkSecretDungeonList"></param>
        public void SetSecretDungeons(List<PkSecretDungeonInfo> pkSecretDungeonList)
        {
            // Cleared before the null check, so a null argument leaves no secret dungeons.
            m_secretDungeonInfoList.Clear();
            if (null == pkSecretDungeonList)
            {
                return;
            }

            foreach (PkSecretDungeonInfo pkSecretDungeon in pkSecretDungeonList)
            {
                if (false == Enum.IsDefined(typeof(SecretDungeonID), pkSecretDungeon.SecretDungeonId))
                {
                    DalnoTix.LogError("error set secret dungeons : secret dungeon info's dungeon id is invalid : " + pkSecretDungeon.SecretDungeonId);
                    continue;
                }

                // Every secret dungeon entry is built from the same DungeonDaySecret dungeon data.
                // Entries differ only in remain time, spawner and secret dungeon id.
                DungeonData dungeonData = Singleton<GameData>.Instance.GetDungeonData(DungeonID.DungeonDaySecret);
                SecretDungeonStateInfo info = new SecretDungeonStateInfo(dungeonData);
                info.SetRemainTime(pkSecretDungeon.RemainTime);
                info.SetSpawner(pkSecretDungeon.Nickname, pkSecretDungeon.OwnerUid);
                info.SetSecretDungonId((SecretDungeonID)pkSecretDungeon.SecretDungeonId);
                // Secret dungeons start playable rather than locked.
                info.SetBattleState();
                m_secretDungeonInfoList.Add(info);
            }
        }

        public List<SecretDungeonStateInfo> GetSecretDungeonStateInfoList()
        {
            return m_secretDungeonInfoList;
        }

        public SecretDungeonStateInfo GetSecretDungeonStateInfo(long ownerUid, SecretDungeonID secretDungonId)
        {
            // Linear search: the first entry matching both owner and id wins, or null if none
            // does.
            foreach (SecretDungeonStateInfo info in m_secretDungeonInfoList)
            {
                if (info.SpawnerUid == ownerUid && info.SecretDungonId == secretDungonId)
                {
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// 다음 플레이할 던전아이디 반환.
        /// </summary>
        /// <param name="curDungeonID"></param>
        /// <returns></returns>
        public DungeonID GetNextDungeonID(DungeonID curDungeonID)
        {
            // The world is found through the dungeon data's WorldID, so the dungeon must belong to
            // a world already in the dictionary.
            DungeonData dungeonData = Singleton<GameData>.Instance.GetDungeonData(curDungeonID);
            if (null == dungeonData)
            {
                DalnoTix.LogError("failed get next play dungeon : not found dungeon data : " + curDungeonID);
                return DungeonID.None;
            }

            DimensionWorldInfo info = GetDimensionWorldInfo(dungeonData.WorldID);
            if (null == info)
            {
                DalnoTix.LogError("failed get next play dungeon : not found world info : " + dungeonData.ID + ", " + dungeonData.WorldID);
                return DungeonID.None;
            }

            DungeonStateInfo stateInfo = info.GetDungeonStateInfo(curDungeonID);
            if (null == stateInfo)
            {
                DalnoTix.LogError("failed get next play dungeon : not found dungeon info : " + info.WorldID + ", " + curDungeonID);
                return DungeonID.None;
            }

            // The last dungeon of a world has no NextInfo, so it yields None, the same value as
            // the error cases above.
            if (null == stateInfo.NextInfo)
            {
                return DungeonID.None;
            }

            // "Next" means the following DungeonID in ascending order within the same world, as
            // linked by DimensionWorldInfo.
            return stateInfo.NextInfo.DungeonID;
        }

        public DimensionWorldInfo GetDimensionWorldInfo(WorldID worldID)
        {
            DimensionWorldInfo ret = null;
            // TryGetValue leaves ret null when the key is missing, so an unknown world returns
            // null.
            if (m_worldInfoDictionary.TryGetValue(worldID, out ret))
            {
                return ret;
            }
            return null;
        }

        public DungeonStateInfo GetDungeonStateInfo(WorldID worldID, DungeonID dungeonID)
        {
            DimensionWorldInfo worldInfo = GetDimensionWorldInfo(worldID);
            if (null != worldInfo)
            {
                return worldInfo.GetDungeonStateInfo(dungeonID);
            }
            else
            {
                // Worlds without a DimensionWorldInfo fall back to the secret dungeon list,
                // matched by DungeonID only. The first match is returned, or null.
                return m_secretDungeonInfoList.Find(info => info.DungeonID == dungeonID);
            }
        }

        public void SetDungeonClear(WorldID worldID, DungeonID dungeonID)
        {
            DungeonStateInfo dungeonStateInfo = GetDungeonStateInfo(worldID, dungeonID);
            if (null == dungeonStateInfo)
            {
                DalnoTix.LogError("failed set dimension dungeon clear : not found dungeon state info : " + worldID + ", " + dungeonID);
                return;
            }

            // SetClear also unlocks the next dungeon and any bonus dungeon.
            dungeonStateInfo.SetClear(true);
            // The recent world is keyed by the dungeon's own WorldType, which was looked up from
            // game data when the state was built.
            SetRecentPlayWorldID(dungeonStateInfo.WorldType, worldID);
            SetRecentPlayDungeonID(worldID, dungeonID);
        }

        public WorldID GetRecentPlayWorldID(WorldType worldType)
        {
            WorldID worldID;
            if (m_recentPlayWorldDictionary.TryGetValue(worldType, out worldID))
            {
                return worldID;
            }

            return WorldID.None;
        }

        public DungeonID GetRecentPlayDungeonID(WorldID worldID)
        {
            DungeonID dungeonID;
            if (m_recentPlayDungeonDictionary.TryGetValue(worldID, out dungeonID))
            {
                return dungeonID;
            }

            return DungeonID.None;
        }

        #endregion

        #region -- Private Methods --

        // 월드 정보 생성과 동시에 맵에 등록.
        private DimensionWorldInfo CreateAndAddWorldInfoToDictionary(WorldData worldData)
        {
            // Rejects a missing world and WorldID.None before anything is built.
            if (null == worldData || WorldID.None == worldData.ID)
            {
                DalnoTix.LogError("faile create dimension world info : world data is null or none");
                return null;
            }

            // Both the DimensionWorldInfo constructor and Dictionary.Add can throw, for example on
            // a repeated DungeonID in the world's data or a WorldID already in the dictionary.
            // Either way the error is logged with the world id and null is returned, so callers
            // skip the world and any existing entry stays.
            try
            {
                DimensionWorldInfo info = new DimensionWorldInfo(worldData);
                m_worldInfoDictionary.Add(worldData.ID, info);
                return info;
            }
            catch (Exception e)
            {
                DalnoTix.LogError(string.Format("{0} : world_id({1})", e, worldData.ID));
                return null;
            }
        }


        // 월드 타입으로 월드 정보들 셋업.
        private void SetupWorldInfoListFromWorldType(WorldType worldType, List<DimensionWorldInfo> toWorldInfoList)
        {
            // Old worlds are removed by WorldID before Clear, because Clear nulls WorldData and
            // WorldID would then read None.
            if (toWorldInfoList.Count > 0)
            {
                foreach (DimensionWorldInfo info in toWorldInfoList)
                {
                    m_worldInfoDictionary.Remove(info.WorldID);
                    info.Clear();
                }

                toWorldInfoList.Clear();
            }

            List<WorldData> worldDatas = Singleton<GameData>.Instance.GetWorldDataList(worldType);
            foreach (WorldData worldData in worldDatas)
            {
                // Skips data rows for WorldID.None.
                if (WorldID.None == worldData.ID)
                {
                    continue;
                }

                DimensionWorldInfo info = CreateAndAddWorldInfoToDictionary(worldData);
                if (null == info)
                {
                    continue;
                }

                toWorldInfoList.Add(info);
            }

            // Opens the lowest-ID dungeon of each world so every world has a playable first
            // dungeon; later dungeons stay locked until a clear unlocks them.
            foreach (DimensionWorldInfo info in toWorldInfoList)
            {
                DungeonStateInfo dungeonInfo = info.GetDungeonStateInfoByIndex(0);
                if (null == dungeonInfo)
                {
                    continue;
                }

                if (DungeonStateInfo.DungeonState.Lock == dungeonInfo.State)
                {
                    dungeonInfo.SetBattleState();
                }
            }
        }

        // 이벤트 던전 정보 리스트로 월드 정보들 셋업.
        private void SetupWorldInfoListFromPkEventDungeonInfoList(List<PkEventDungeonInfo> pkEventWorldList, List<DimensionWorldInfo> toWorldInfoList)
        {
            if (toWorldInfoList.Count > 0)
            {
                foreach (DimensionWorldInfo info in toWorldInfoList)
                {
                    m_worldInfoDictionary.Remove(info.WorldID);
                    info.Clear();
                }

                toWorldInfoList.Clear();
            }

            if (null == pkEventWorldList)
            {
                return;
            }

            // Each entry is validated like the devil list: the world id and last dungeon id must
            // be defined enum values.
            foreach (PkEventDungeonInfo pkEventWorld in pkEventWorldList)
            {
                if (false == Enum.IsDefined(typeof(WorldID), pkEventWorld.WorldId))
                {
                    DalnoTix.LogError("error set worlds : event world list's world id is invalid : " + pkEventWorld.WorldId);
                    continue;
                }

                if (false == Enum.IsDefined(typeof(DungeonID), pkEventWorld.LastDungeonId))
                {
                    DalnoTix.LogError("error set worlds : event world list's last dungeon id is invalid : " + pkEventWorld.LastDungeonId);
                    continue;
                }

                // GetWorldData may yield null for a world missing from game data.
                // CreateAndAddWorldInfoToDictionary then logs and returns null, and the entry is
                // skipped.
                WorldData data = Singleton<GameData>.Instance.GetWorldData((WorldID) pkEventWorld.WorldId);
                DimensionWorldInfo info = CreateAndAddWorldInfoToDictionary(data);
                if (null == info)
                {
                    continue;
                }

                // SetRemainTime takes effect only for worlds of type Event; any other world keeps
                // its construction-time close time.
                info.SetRemainTime(pkEventWorld.RemainTime);
                info.SetLastClearDungeon((DungeonID) pkEventWorld.LastDungeonId);
                info.SetEventDungeonInfo(pkEventWorld.PlayableNum, pkEventWorld.CurrentPlayNum);
                toWorldInfoList.Add(info);
            }

            // Same first-dungeon unlock as in SetupWorldInfoListFromWorldType. It runs after
            // SetLastClearDungeon, so a world whose last id clears nothing still opens its first
            // dungeon.
            foreach (DimensionWorldInfo info in toWorldInfoList)
            {
                DungeonStateInfo dungeonInfo = info.GetDungeonStateInfoByIndex(0);
                if (null == dungeonInfo)
                {
                    continue;
                }

                if (DungeonStateInfo.DungeonState.Lock == dungeonInfo.State)
                {
                    dungeonInfo.SetBattleState();
                }
            }
        }

        #region -- Recent Hisotry --
        /// <summary>
        /// Overwrites any earlier world recorded for the type.
        /// </summary>
        public void SetRecentPlayWorldID(WorldType worldType, WorldID worldID)
        {
            if (m_recentPlayWorldDictionary.ContainsKey(worldType))
            {
                m_recentPlayWorldDictionary[worldType] = worldID;
            }
            else
            {
                m_recentPlayWorldDictionary.Add(worldType, worldID);
            }
        }

        /// <summary>
        /// Overwrites any earlier dungeon recorded for the world.
        /// </summary>
        private void SetRecentPlayDungeonID(WorldID worldID, DungeonID dungeonID)
        {
            if (m_recentPlayDungeonDictionary.ContainsKey(worldID))
            {
                m_recentPlayDungeonDictionary[worldID] = dungeonID;
            }
            else
            {
                m_recentPlayDungeonDictionary.Add(worldID, dungeonID);
            }
        }
        #endregion

        #endregion
    }

    #region -- Ranking Info --
    /// <summary>
    /// Cannot be changed after construction, because all setters are private.
    /// </summary>
    public class DungeonRankerInfo
    {
        public DungeonRankerInfo(PkTrialDungeonRankerInfo pkTrialDungeonRankerInfo)
        {
            SetDungeonRankerInfo(pkTrialDungeonRankerInfo.PlayerUid, pkTrialDungeonRankerInfo.Nickname, pkTrialDungeonRankerInfo.Lv, pkTrialDungeonRankerInfo.ClearTime, pkTrialDungeonRankerInfo.Ranking);

            // A packet without a representative character leaves RepresentativeCharacterInfo null.
            PkCharacterInfo pkCharacterInfo = pkTrialDungeonRankerInfo.RepresentativeCharacterInfo;
            if (null != pkCharacterInfo)
            {
                SetRepresentativeCharacterInfo((ChrID)pkCharacterInfo.CharacterId, pkCharacterInfo.Rank, pkCharacterInfo.Lv, pkCharacterInfo.StrengthenLv);
            }
            else
            {
                RepresentativeCharacterInfo = null;
            }
        }

        public DungeonRankerInfo(long uid, string nickname, int lv, TimeSpan clearTime, int ranking, GameCharacterInfo representativeCharacterInfo)
        {
            SetDungeonRankerInfo(uid, nickname, lv, clearTime, ranking);

            if (null != representativeCharacterInfo)
            {
                // Copies the given character's id, rank, level and strengthen level into a new
                // GameCharacterInfo rather than keeping the passed object.
                SetRepresentativeCharacterInfo(representativeCharacterInfo.CharacterID, representativeCharacterInfo.Rank, representativeCharacterInfo.Level, representativeCharacterInfo.StrengthenLevel);
            }
            else
            {
                RepresentativeCharacterInfo = null;
            }
        }

        #region -- Public Properties --
        public long PlayerUid { get; private set; }
        public string Nickname { get; private set; }
        public int Level { get; private set; }
        public TimeSpan ClearTime { get; private set; }
        public int Ranking { get; private set; }

        // 대표 캐릭터 정보
        public GameCharacterInfo RepresentativeCharacterInfo { get; private set; }
        #endregion

        #region -- private --
        private void SetDungeonRankerInfo(long uid, string nickname, int lv, TimeSpan clearTime, int ranking)
        {
            PlayerUid = uid;
            Nickname = nickname;
            Level = lv;
            ClearTime = clearTime;
            Ranking = ranking;
        }

        private void SetRepresentativeCharacterInfo(ChrID chrID, int rank, int level, int strengthenLv)
        {
            RepresentativeCharacterInfo = new GameCharacterInfo(chrID, rank, level, strengthenLv);
        }
        #endregion
    }
    #endregion
}
