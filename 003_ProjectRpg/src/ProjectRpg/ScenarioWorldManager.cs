/*
 * Tracks scenario-mode progress. ScenarioWorldManager loads every scenario world and its dungeons
 * from GameData and links the worlds in WorldID order. It keeps each dungeon's state reachable
 * both by DungeonID and through its world. Saved progress comes in through SetLastClearDungeon and
 * SetDungeonClearRankList after Initialize, and live clears come in through SetDungeonClear;
 * either can unlock the next world's first dungeon or, after the last world, the next difficulty
 * level. Those unlocks only raise pending flags, which CheckOpenNewScenarioWorld and
 * CheckOpenNewTreasureDungeon later turn into one dialog each. The file also defines
 * SecretDungeonStateInfo, a dungeon state with spawner and hero data, and TrialWorldInfo, which
 * chains one world's dungeons at a single level in ID order.
 */
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

namespace ProjectRpg
{
    /// <summary>
    /// Expected call order is Clear when re-entering, then Initialize, then the save-data setters,
    /// then SetDungeonClear for each finished dungeon.
    /// </summary>
    public class ScenarioWorldManager
    {
        public const int WorldPositionalNumber = 100;            // 월드 구분을 위한 자리값
        public const int BonusDungeonPositionalNumber = 10;    // 보너스 던전 구분을 위한 자리값, 이 값보다 크면 보너스 던전

        // CheckOpenNewScenarioWorld()을 통해 확인했을 때는 내부에서 false로
        private bool m_isNewWorldOpen;
        /// <summary>
        /// Raised by OpenNewBonusDungeon when a cleared dungeon still has a locked bonus dungeon,
        /// and reset by NoticeNewBonusDungeonOpen.
        /// </summary>
        private bool m_isNewBonusDungeonOpen;
        /// <summary>
        /// World and level from the latest OpenNewScenarioWorld call; a second unlock before the
        /// notice is shown overwrites them, so only one dialog appears.
        /// </summary>
        private WorldID m_newOpenWorldID;
        private int m_newOpenWorldLevel;

        /// <summary>
        /// Holds the same ScenarioWorldInfo instances as m_worldInfoDictionary; the sorted copy
        /// supplies WorldID order for prev/next linking, first and last world lookups and the list
        /// returned to callers.
        /// </summary>
        private readonly SortedList<WorldID, ScenarioWorldInfo> m_sortedWorldInfoList = new SortedList<WorldID, ScenarioWorldInfo>();
        private readonly Dictionary<WorldID, ScenarioWorldInfo> m_worldInfoDictionary = new Dictionary<WorldID, ScenarioWorldInfo>();
        /// <summary>
        /// Every dungeon of every scenario world keyed by ID, so SetDungeonClear and the rank
        /// setters can find a dungeon without knowing its world.
        /// </summary>
        private readonly Dictionary<DungeonID, DungeonStateInfo> m_dungeonInfoDictionary = new Dictionary<DungeonID, DungeonStateInfo>();

        /// <summary>
        /// Per world, a map from dungeon level 0, 1 and 2 to drop info; Clear leaves it intact and
        /// CreateWorldDropInfoDictionary skips worlds already present.
        /// </summary>
        private readonly Dictionary<WorldID, Dictionary<int, ScenarioWorldDropInfo>> m_worldDropInfoDictionary =
            new Dictionary<WorldID, Dictionary<int, ScenarioWorldDropInfo>>();

        /// <summary>
        /// Public field written by most progress methods; Initialize sets it to BattleWorld01 but
        /// Clear does not reset it.
        /// </summary>
        public WorldID SelectWorldID;

        /// <summary>
        /// Both IDs start as the saved last-cleared dungeon; this one then follows the player's
        /// selection, while MaxClearDungeonID only grows on non-bonus clears.
        /// </summary>
        public DungeonID RecentPlayScenarioDungeonID { get; private set; }
        public DungeonID MaxClearDungeonID { get; private set; }
        /// <summary>
        /// Set only by SetLastClearDungeon; NoticeOpenNewScenarioWorld compares it with the opened
        /// level.
        /// </summary>
        public int DifficultLevel { get; private set; }

        public bool IsNewWorldOpen
        {
            get { return m_isNewWorldOpen; }
        }

        /// <summary>
        /// True only when the last dungeon of BattleWorld08 at dungeon level 2 exists and is
        /// cleared; a missing world or empty level gives false.
        /// </summary>
        public bool IsLastDungeonClear
        {
            get
            {
                DungeonStateInfo lastDungeon = GetLastDungeonStateInfo(WorldID.BattleWorld08, 2);
                if (lastDungeon == null)
                    return false;

                return lastDungeon.IsClear;
            }
        }

        /// <summary>
        /// The remainder after dividing by WorldPositionalNumber gives the in-world slot: an ID of
        /// 1311 leaves 11, above BonusDungeonPositionalNumber, so it is bonus; 1307 leaves 7, so it
        /// is not; a remainder of exactly 10 is not bonus.
        /// </summary>
        public static bool IsBonusDungeonID(DungeonID dungeonID)
        {
            int dungeonIndex = (int) dungeonID;
            return (dungeonIndex % WorldPositionalNumber) > BonusDungeonPositionalNumber;
        }

        public bool IsManaged(WorldType worldType)
        {
            return worldType == WorldType.Scenario;
        }

        // 게임 최초 실행할 때 불리는 초기화 함수와는 별도로 지역 입장, 지역 퇴장 할 때 WorldManager에 의해 호출됨
        public void Clear()
        {
            // Drop info is not emptied here. Initialize after Clear keeps the existing drop info
            // for worlds already in that map.
            foreach (KeyValuePair<WorldID, ScenarioWorldInfo> info in m_sortedWorldInfoList)
                info.Value.Clear();

            // Each world's own Clear has already run in the loop above, which needs the sorted
            // list still filled.
            m_sortedWorldInfoList.Clear();
            m_worldInfoDictionary.Clear();
            m_dungeonInfoDictionary.Clear();
            // SelectWorldID, DifficultLevel and the pending notice flags survive Clear; only these
            // two progress IDs fall back to None.
            RecentPlayScenarioDungeonID = MaxClearDungeonID = DungeonID.None;
        }

        // ScenarioWorldManager를 초기화 한 다음 DungeonInfo의 SetBattleState() 함수를 호출하면 실제 세팅이 됨. 
        public void Initialize()
        {
            // Requires an emptied manager: a world already present makes Dictionary.Add throw
            // inside CreateAndAddWorldInfoToDictionary, which logs and returns null, so that world
            // and its dungeons are skipped.
            List<WorldData> worldDataList = Singleton<GameData>.Instance.GetWorldDataList(WorldType.Scenario);
            SelectWorldID = WorldID.BattleWorld01;

            foreach (WorldData worldData in worldDataList)
            {
                if (worldData.ID == WorldID.None)
                    continue;

                // A null result means the world could not be added, so its dungeons are not
                // loaded.
                ScenarioWorldInfo pScenarioWorldInfo = CreateAndAddWorldInfoToDictionary(worldData);
                if (pScenarioWorldInfo == null)
                    continue;

                List<DungeonData> pDungeonDataList = Singleton<GameData>.Instance.GetDungeonDataList(worldData.ID);
                if (pDungeonDataList.Count <= 0)
                {
                    DalnoTix.LogWarning("[" + worldData.ID + "]'s dungeon data is not exist.");
                    continue;
                }

                foreach (DungeonData dungeonData in pDungeonDataList)
                {
                    var stateInfo = new DungeonStateInfo(dungeonData);

                    // Dungeon IDs must be unique across all worlds; a repeat is logged and kept
                    // out of both the global map and its world.
                    if (m_dungeonInfoDictionary.ContainsKey(stateInfo.DungeonID))
                    {
                        DalnoTix.LogError("duplicated dungeon state info : " + stateInfo.DungeonID);
                        continue;
                    }

                    // 전체 던전 데이터
                    m_dungeonInfoDictionary.Add(stateInfo.DungeonID, stateInfo);
                    // 월드별 던전 데이터
                    pScenarioWorldInfo.InitAddDungeonInfo( stateInfo);

                }
            }

            // 던전 끼리의 관계 매핑 루틴 분리
            // 월드별 던전 리스트가 다 만들어진 다음 진행해야 정상적으로 매핑이 됨
            InitBuildScenarioWorldInfos();
            // Drop info is created only for worlds that made it into the sorted list.
            InitBuildScenarioWorldDropInfos();
        }

        /// <summary>
        /// Returns null when the world has no drop map or the level is not one of the keys created
        /// for it, which are 0, 1 and 2.
        /// </summary>
        public ScenarioWorldDropInfo GetScenarioWorldDropInfo(WorldID worldId, int dungeonLevel)
        {
            Dictionary<int,ScenarioWorldDropInfo> worldDropInfo;
            if (m_worldDropInfoDictionary.TryGetValue(worldId, out worldDropInfo))
            {
                if (worldDropInfo == null)
                    return null;

                ScenarioWorldDropInfo dropInfo;
                if (worldDropInfo.TryGetValue(dungeonLevel, out dropInfo))
                {
                    return dropInfo;
                }
            }
            return null;
        }

        /// <summary>
        /// Walks the worlds in ascending WorldID. Each world builds its own dungeon relations
        /// first, then receives the previous world, and that previous world receives it as next.
        /// The first world's previous is null, and the last world's next is never set here.
        /// </summary>
        private void InitBuildScenarioWorldInfos()
        {
            ScenarioWorldInfo pPrevWorldInfo = null;
            foreach(KeyValuePair<WorldID, ScenarioWorldInfo> item in m_sortedWorldInfoList)
            {
                item.Value.InitBuildScenarioWorldInfo();
                item.Value.SetPrevWorldInfo(pPrevWorldInfo);
                if (pPrevWorldInfo != null)
                    pPrevWorldInfo.SetNextWorldInfo (item.Value);
                pPrevWorldInfo = item.Value;
            }
        }

        private void InitBuildScenarioWorldDropInfos()
        {
            foreach (KeyValuePair<WorldID, ScenarioWorldInfo> item in m_sortedWorldInfoList)
            {
                CreateWorldDropInfoDictionary(item.Key);
            }
        }

        /// <summary>
        /// SortedList.Values is a read-only live view in WorldID order, so it empties when Clear
        /// runs.
        /// </summary>
        public IList<ScenarioWorldInfo> GetScenarioWorldInfoList()
        {
            return m_sortedWorldInfoList.Values;
        }

        public ScenarioWorldInfo GetScenarioWorldInfo(WorldID worldID)
        {
            ScenarioWorldInfo pWorldInfo = null;
            if (m_worldInfoDictionary.TryGetValue(worldID, out pWorldInfo))
                return pWorldInfo;
            return null;
        }

        /// <summary>
        /// The world with the smallest WorldID, or null before Initialize.
        /// </summary>
        public ScenarioWorldInfo GetFirstScenarioWorldInfo()
        {
            if (m_sortedWorldInfoList.Count <= 0)
                return null;
            return m_sortedWorldInfoList.Values[0];
        }


        /// <summary>
        /// Null when the world is unknown; otherwise the world's own list for that level.
        /// </summary>
        public IList<DungeonStateInfo> GetDungeonStateInfoList(WorldID worldID, int dungeonLevel)
        {
            ScenarioWorldInfo scenarioWorldInfo = GetScenarioWorldInfo(worldID);
            if (scenarioWorldInfo == null)
                return null;
            return scenarioWorldInfo.GetDungeonStateInfoList(dungeonLevel);
        }

        public List<DungeonStateInfo> GetBonusDungeonStateInfoList(WorldID worldID, int dungeonLevel)
        {
            ScenarioWorldInfo scenarioWorldInfo = GetScenarioWorldInfo(worldID);
            if (scenarioWorldInfo == null)
                return null;
            return scenarioWorldInfo.GetBonusDungeonStateInfoList(dungeonLevel);
        }

        public DungeonStateInfo GetDungeonStateInfo(DungeonID dungeonID)
        {
            DungeonStateInfo info;
            if (m_dungeonInfoDictionary.TryGetValue(dungeonID, out info))
                return info;
            return null;
        }

        public DungeonStateInfo GetDungeonStateInfo(WorldID worldID, int dungeonLevel, int index)
        {
            ScenarioWorldInfo scenarioWorldInfo = GetScenarioWorldInfo(worldID);
            if (scenarioWorldInfo == null)
                return null;
            return scenarioWorldInfo.GetDungeonStateInfo(dungeonLevel, index);
        }

        /// <summary>
        /// Picks the final entry of that world's list for the level; null when the world is unknown
        /// or the list is missing or empty.
        /// </summary>
        public DungeonStateInfo GetLastDungeonStateInfo(WorldID worldID, int dungeonLevel)
        {
            ScenarioWorldInfo worldInfo = GetScenarioWorldInfo(worldID);
            if (worldInfo == null)
                return null;

            IList<DungeonStateInfo> dungeonInfoList = worldInfo.GetDungeonStateInfoList(dungeonLevel);
            if (dungeonInfoList == null || dungeonInfoList.Count <= 0)
                return null;

            return dungeonInfoList[dungeonInfoList.Count - 1];
        }

        // 캐릭터 인게임 저장 데이터 로드 완료 되었을 때 호출됨
        public void SetLastClearDungeon(int dungeonID)
        {
            // Rebuilds every world's clear state from the single last-cleared dungeon ID in the
            // save. An ID not found in GameData, or with ID 0, skips straight to
            // CheckNextLevelWorldOpen.
            DungeonData data = Singleton<GameData>.Instance.GetDungeonData((DungeonID) dungeonID);
            if (data != null && (int)data.ID != 0)
            {
                foreach (KeyValuePair<WorldID, ScenarioWorldInfo> item in m_sortedWorldInfoList)
                {
                    // Worlds up to the saved dungeon's world are cleared up to that dungeon at its
                    // level, and later worlds only get the level below. Example: a dungeon in the
                    // third world at level 1 gives the first three worlds (1, id) and the rest (0,
                    // None). At level 0 the loop stops at the first later world.
                    if ((int)item.Key <= (int)data.WorldID)
                        item.Value.SetLastClearDungeon(data.Level, data.ID);
                    else
                    {
                        int id_int = data.Level - 1;
                        if (id_int < 0)
                            break;

                        item.Value.SetLastClearDungeon(id_int, DungeonID.None);
                    }
                }

                SelectWorldID = data.WorldID;

                // 마지막 클리어 던전이 월드의 마지막 던전일 경우 마무리 처리
                ScenarioWorldInfo scenarioWorldInfo = GetScenarioWorldInfo(data.WorldID);
                // If the saved dungeon finished its world's level, the next world's first dungeon
                // at that level is opened and selected, as SetDungeonClear does after a live
                // clear.
                if (scenarioWorldInfo != null && scenarioWorldInfo.IsClearAllDungeonsInLevel(data.Level) && scenarioWorldInfo.NextInfo != null)
                {
                    DungeonStateInfo stateInfo = scenarioWorldInfo.NextInfo.GetDungeonStateInfo(data.Level, 0);
                    if (stateInfo != null)
                    {
                        stateInfo.SetBattleState();

                        // 다음 월드의 id로 돌린다
                        SelectWorldID = stateInfo.WorldID;
                    }
                }

                RecentPlayScenarioDungeonID = MaxClearDungeonID = data.ID;
                DifficultLevel = data.Level;

                // 가장 마지막 플레이한 던전의 id 보다 이후의 던전으로 난이도가 변경되었을 경우 변경되었을 난이도에서 가장 마지막 던전의 id를 저장
                int iLatestPlayDungeonID = Singleton<GameOptionInfo>.Instance.LastPlayDungeonId;
                // A nonzero LastPlayDungeonId from options, written by
                // SetRecentPlayScenarioDungeon, that is numerically below the last cleared dungeon
                // replaces the recent dungeon, world and difficulty. MaxClearDungeonID keeps the
                // cleared ID, so GetRecentPlayDungeonID then returns that earlier dungeon as is.
                if (iLatestPlayDungeonID != 0 && iLatestPlayDungeonID < (int) RecentPlayScenarioDungeonID)
                {
                    DungeonData pDungeonData = Singleton<GameData>.Instance.GetDungeonData((DungeonID)iLatestPlayDungeonID);
                    if (pDungeonData == null)
                    {
                        // Returning here also skips CheckNextLevelWorldOpen below.
                        return;
                    }

                    RecentPlayScenarioDungeonID = pDungeonData.ID;
                    SelectWorldID = pDungeonData.WorldID;
                    DifficultLevel = pDungeonData.Level;
                }
            }

            // Called without a notice request, so levels opened while loading never raise the
            // new-world dialog.
            CheckNextLevelWorldOpen();
        }

        public void SetDungeonClearRankList(List<int> dungeonClearRankIdList, List<int> dungeonClearRankList)
        {
            // Both lists are read in parallel by index; if either is null or empty, nothing is
            // applied.
            if (dungeonClearRankIdList == null || dungeonClearRankIdList.Count == 0 ||
                dungeonClearRankList == null || dungeonClearRankList.Count == 0)
                return;

            int listCount = dungeonClearRankList.Count;

            // 던전 리스트 순회 돔다
            for (int i = 0; i < dungeonClearRankIdList.Count; i++)
            {
                // 보너스 클리어 정보는 무시
                if (i >= listCount)
                    break;

                // IDs not defined in DungeonID, bonus dungeon IDs and dungeons not loaded are
                // skipped, and their ranks are dropped.
                int iDungeonID = dungeonClearRankIdList[i];
                if (Enum.IsDefined(typeof(DungeonID), iDungeonID) == false)
                    continue;

                if (IsBonusDungeonID((DungeonID)iDungeonID))
                    continue;

                DungeonStateInfo info;
                m_dungeonInfoDictionary.TryGetValue((DungeonID)iDungeonID, out info);
                if (info != null)
                    info.SetClearRank(dungeonClearRankList[i]);
            }
        }

        // InGameMode.ExitDungeon() 호출 하면 데이터 셋팅 되고 InGameMode.LoadProcessCompleted() 호출 하면 실제 UI까지 바뀜
        public void SetDungeonClear(DungeonID dungeonID, TimeSpan clearTime, int deathPlayerCount)
        {
            // An unknown dungeon resets the selection to BattleWorld01 and leaves all other state
            // unchanged.
            DungeonStateInfo stateInfo = GetDungeonStateInfo(dungeonID);
            if (stateInfo == null)
            {
                SelectWorldID = WorldID.BattleWorld01;
                DalnoTix.LogError("failed set scenario dungeon clear : not found dungeon state info : " + dungeonID);
                return;
            }

            // The notice flag is raised only while the attached bonus dungeon is still locked, and
            // its state is read before SetClear runs.
            if (stateInfo.BonusDungeonInfo != null && stateInfo.BonusDungeonInfo.State == DungeonStateInfo.DungeonState.Lock)
                OpenNewBonusDungeon();

            stateInfo.SetClear(true);

            // Bonus dungeons get no clear rank, matching SetDungeonClearRankList, which skips
            // them.
            if (IsBonusDungeonID(dungeonID) == false)
            {
                stateInfo.SetClearRank(deathPlayerCount, clearTime);
            }

            // The cleared dungeon's world is selected first; an end-dungeon clear below may move
            // the selection on to the next world.
            SelectWorldID = stateInfo.WorldID;
            ScenarioWorldInfo worldInfo = GetScenarioWorldInfo(stateInfo.WorldID);
            bool isEndDungeon = worldInfo.IsEndDungeonInWorld(stateInfo.DungeonID);

            // On a world's end dungeon, progress moves to the next world's first dungeon at the
            // same level. From the last world it moves instead to the next difficulty, through
            // CheckNextLevelWorldOpen with the notice requested.
            if (isEndDungeon)
            {
                if (worldInfo.NextInfo != null)
                {
                    DungeonStateInfo nextWorldDungeonInfo = worldInfo.NextInfo.GetDungeonStateInfo(stateInfo.DungeonData.Level, 0);
                    if (nextWorldDungeonInfo != null)
                    {
                        // Only a still-locked dungeon raises the new-world notice, so clearing an
                        // end dungeon again just reselects the next world.
                        if (nextWorldDungeonInfo.State == DungeonStateInfo.DungeonState.Lock)
                        {
                            nextWorldDungeonInfo.SetBattleState();

                            OpenNewScenarioWorld(nextWorldDungeonInfo.WorldID, nextWorldDungeonInfo.DungeonData.Level);
                        }

                        SelectWorldID = nextWorldDungeonInfo.WorldID;
                    }
                }
                else
                {
                    CheckNextLevelWorldOpen(true);
                }
            }

            RecentPlayScenarioDungeonID = stateInfo.DungeonID;

            // Enum comparison uses the underlying numbers, so MaxClearDungeonID holds the highest
            // non-bonus ID cleared so far.
            if (RecentPlayScenarioDungeonID > MaxClearDungeonID && IsBonusDungeonID(RecentPlayScenarioDungeonID) == false)
            {
                MaxClearDungeonID = RecentPlayScenarioDungeonID;
                if (isEndDungeon)
                {
                    var sessionString = GetDungeonSessionString(Singleton<BattleInfo>.Instance.DungeonID);
					if (sessionString != string.Empty)
					{
					}
                }
            }  
        }

        /// <summary>
        /// Maps each of the 24 listed dungeon IDs to a string; every other ID yields string.Empty.
        /// </summary>
        string GetDungeonSessionString(DungeonID dungeonID)
        {
            switch (dungeonID)
            {
                case DungeonID.DungeonW01L01D07: return "ClearNormal1";
                case DungeonID.DungeonW02L01D07: return "ClearNormal2";
                case DungeonID.DungeonW03L01D07: return "ClearNormal3";
                case DungeonID.DungeonW04L01D07: return "ClearNormal4";
                case DungeonID.DungeonW05L01D07: return "ClearNormal5";
                case DungeonID.DungeonW06L01D07: return "ClearNormal6";
                case DungeonID.DungeonW07L01D07: return "ClearNormal7";
                case DungeonID.DungeonW08L01D07: return "ClearNormal8";

                case DungeonID.DungeonW01L02D07: return "ClearHard1";
                case DungeonID.DungeonW02L02D07: return "ClearHard2";
                case DungeonID.DungeonW03L02D07: return "ClearHard3";
                case DungeonID.DungeonW04L02D07: return "ClearHard4";
                case DungeonID.DungeonW05L02D07: return "ClearHard5";
                case DungeonID.DungeonW06L02D07: return "ClearHard6";
                case DungeonID.DungeonW07L02D07: return "ClearHard7";
                case DungeonID.DungeonW08L02D07: return "ClearHard8";

                case DungeonID.DungeonW01L03D07: return "ClearHell1";
                case DungeonID.DungeonW02L03D07: return "ClearHell2";
                case DungeonID.DungeonW03L03D07: return "ClearHell3";
                case DungeonID.DungeonW04L03D07: return "ClearHell4";
                case DungeonID.DungeonW05L03D07: return "ClearHell5";
                case DungeonID.DungeonW06L03D07: return "ClearHell6";
                case DungeonID.DungeonW07L03D07: return "ClearHell7";
                case DungeonID.DungeonW08L03D07: return "ClearHell8";
            }

            return string.Empty;
        }

        /// <summary>
        /// When the recent dungeon is also the furthest cleared, returns the one after it;
        /// otherwise returns the recent dungeon as is, which may be None.
        /// </summary>
        public DungeonID GetRecentPlayDungeonID()
        {
            // 최근에 플레이한 던전 넘어간다

            if (RecentPlayScenarioDungeonID != DungeonID.None && RecentPlayScenarioDungeonID == MaxClearDungeonID)
            {
                return GetNextDungeonID(RecentPlayScenarioDungeonID);
            }
            else
            {
                return RecentPlayScenarioDungeonID;
            }
        }

        /// <summary>
        /// Resolves the following dungeon in order: the dungeon's own next link; else, for a
        /// world's end dungeon, the next world's first dungeon at the same level; else, from the
        /// last world, the first world's first dungeon at level + 1. Example: the end of the last
        /// world at level 0 leads to the first world, level 1, index 0. Any other case gives None.
        /// </summary>
        public DungeonID GetNextDungeonID(DungeonID curDungeonID)
        {
            DungeonStateInfo curdDungeonInfo = GetDungeonStateInfo(curDungeonID);
            if (curdDungeonInfo == null)
            {
                DalnoTix.LogError("failed get next play dungeon : not found dungeon state info : " + curDungeonID);
                return DungeonID.None;
            }

            if (curdDungeonInfo.NextInfo != null)
                return curdDungeonInfo.NextInfo.DungeonID;

            ScenarioWorldInfo worldInfo = GetScenarioWorldInfo(curdDungeonInfo.WorldID);
            if (worldInfo == null || worldInfo.WorldData == null)
            {
                DalnoTix.LogError("failed get next play dungeon : not found world info : " + curDungeonID + ", " + curdDungeonInfo.WorldID);
                return DungeonID.None;
            }

            if (worldInfo.IsEndDungeonInWorld(curDungeonID))
            {
                if (worldInfo.NextInfo != null)
                {
                    DungeonStateInfo nextWorldDungeonInfo = worldInfo.NextInfo.GetDungeonStateInfo(curdDungeonInfo.DungeonData.Level, 0);
                    if (nextWorldDungeonInfo == null)
                    {
                        DalnoTix.LogError("failed get next play dungeon : not found dungeon info : " + worldInfo.WorldID + ", " + curdDungeonInfo.DungeonData.Level);
                        return DungeonID.None;
                    }

                    return nextWorldDungeonInfo.DungeonID;
                }
                else
                {
                    int newLevel = curdDungeonInfo.DungeonData.Level + 1;
                    ScenarioWorldInfo worldInfo1 = GetFirstScenarioWorldInfo();
                    // None follows when the first world has no dungeon at index 0 of level + 1.
                    curdDungeonInfo = worldInfo1.GetDungeonStateInfo(newLevel, 0);

                    if (curdDungeonInfo != null)
                        return curdDungeonInfo.DungeonID;
                }
            }

            return DungeonID.None;
        }

        // 시나리오 던전을 선택했을 때 RecentPlayScenarioDungeonID 갱신
        public void SetRecentPlayScenarioDungeon(DungeonID dungeonID)
        {
            DungeonStateInfo dungeonInfo = GetDungeonStateInfo(dungeonID);
            if (dungeonInfo == null)
                return;

            // Non-scenario dungeons are ignored, so neither the selection nor the saved option
            // value ever points outside scenario mode.
            if (dungeonInfo.WorldType != WorldType.Scenario)
                return;

            RecentPlayScenarioDungeonID = dungeonID;
            SelectWorldID = dungeonInfo.WorldID;

            // Persisted so that SetLastClearDungeon can restore this choice on the next load.
            Singleton<GameOptionInfo>.Instance.SetLastPlayDungenId((int) dungeonID);
        }

        /// <summary>
        /// Shows at most one pending new-world dialog; true tells the caller a dialog was opened.
        /// </summary>
        public bool CheckOpenNewScenarioWorld()
        {
            if (m_isNewWorldOpen)
            {
                NoticeOpenNewScenarioWorld();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same pattern as CheckOpenNewScenarioWorld, applied to the bonus dungeon flag.
        /// </summary>
        public bool CheckOpenNewTreasureDungeon()
        {
            if (m_isNewBonusDungeonOpen)
            {
                NoticeNewBonusDungeonOpen();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the last world in WorldID order is checked, so its progress stands for all worlds
        /// at that level; with no worlds the result is false.
        /// </summary>
        public bool IsClearAllWorldInLevel(int level)
        {
            if (m_sortedWorldInfoList.Count <= 0)
                return false;

            ScenarioWorldInfo lastWorldInfo = m_sortedWorldInfoList.Values[m_sortedWorldInfoList.Count - 1];
            return lastWorldInfo.IsClearAllDungeonsInLevel(level);
        }
        
        private ScenarioWorldInfo CreateAndAddWorldInfoToDictionary(WorldData worldData)
        {
            // Returns null on bad data or a failed Add; Initialize then skips the world's
            // dungeons.
            if (worldData == null || worldData.ID == WorldID.None)
            {
                DalnoTix.LogError("faile create scenario world info : world data is null or none");
                return null;
            }

            try
            {
                var newInfo = new ScenarioWorldInfo(worldData);

                // The dictionary Add comes first, so a duplicate WorldID throws before the sorted
                // list is touched and the two stay in step.
                m_worldInfoDictionary.Add(worldData.ID, newInfo);
                m_sortedWorldInfoList.Add(worldData.ID, newInfo);
                return newInfo;
            }
            catch (Exception e)
            {
                DalnoTix.LogError(string.Format("{0} : world_id({1})", e, worldData.ID));
                return null;
                
            }
        }

        private void CheckNextLevelWorldOpen(bool isReqNotice = false)
        {        
            // Needs at least one world, since Values[0] throws on an empty list. Scans the first
            // world's index-0 dungeon at level 0, 1, 2 and so on until a level has none.
            int level = 0;
            var worldInfo = m_sortedWorldInfoList.Values[0];
            var dungeonInfo = worldInfo.GetDungeonStateInfo(level, 0);

            while (dungeonInfo != null)
            {
                // Stops at the first locked level either way; that level opens only if it is level
                // 0 or every world cleared the level below. Example: with levels 0 and 1 open,
                // level 2 locked and the last world's level 1 all cleared, level 2 opens.
                if (dungeonInfo.State == DungeonStateInfo.DungeonState.Lock)
                {                    
                    if ((level == 0) || IsClearAllWorldInLevel(level - 1))
                    {
                        dungeonInfo.SetBattleState();
                        if (isReqNotice)
                            OpenNewScenarioWorld(dungeonInfo.WorldID, dungeonInfo.DungeonData.Level);
                    }
                    break;
                }
                level += 1;
                dungeonInfo = worldInfo.GetDungeonStateInfo(level, 0);
            }
        }

        private void OpenNewScenarioWorld(WorldID worldId, int level)
        {
            // Only records the unlock; the dialog waits for CheckOpenNewScenarioWorld.
            m_isNewWorldOpen = true;
            m_newOpenWorldID = worldId;
            m_newOpenWorldLevel = level;
        }

        private void OpenNewBonusDungeon()
        {
            m_isNewBonusDungeonOpen = true;
        }

        private void CreateWorldDropInfoDictionary(WorldID worldId)
        {
            // Existing maps are kept, which is how drop info outlives Clear and a later
            // Initialize.
            if(m_worldDropInfoDictionary.ContainsKey(worldId))
                return;

            Dictionary<int, ScenarioWorldDropInfo> worldDropInfo = new Dictionary<int, ScenarioWorldDropInfo>();
            worldDropInfo.Add(0, new ScenarioWorldDropInfo(worldId, 0));
            worldDropInfo.Add(1, new ScenarioWorldDropInfo(worldId, 1));
            worldDropInfo.Add(2, new ScenarioWorldDropInfo(worldId, 2));

            m_worldDropInfoDictionary.Add(worldId, worldDropInfo);
        }

        private void NoticeOpenNewScenarioWorld()
        {
            if (m_isNewWorldOpen == false)
                return;
            // The flag is reset before the lookups, so a missing world drops the notice rather
            // than retrying it.
            m_isNewWorldOpen = false;


            WorldData worldData = Singleton<GameData>.Instance.GetWorldData(m_newOpenWorldID);
            if (worldData == null)
                return;

            string worldName = Singleton<GameData>.Instance.GetString(worldData.Name);
            string levelOpenDescription = string.Empty;
            // The level text comes from DifficultLevel when it equals the opened level, and from
            // the opened level otherwise.
            if (DifficultLevel == m_newOpenWorldLevel)
            {
                levelOpenDescription = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiWorldmapLevelOpenDesc01), worldName,
                    Singleton<GameData>.Instance.GetDungeonLevelString(DifficultLevel));
            }
            else
            {
                levelOpenDescription = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiWorldmapLevelOpenDesc01), worldName,
                    Singleton<GameData>.Instance.GetDungeonLevelString(m_newOpenWorldLevel));
            }

            

            UIManager.Instance.OpenSystemDialog(levelOpenDescription, null);
        }

        private void NoticeNewBonusDungeonOpen()
        {
            if (m_isNewBonusDungeonOpen == false)
                return;
            m_isNewBonusDungeonOpen = false;
           
            // Passes UILayer.None as a third argument, unlike the new-world dialog, which passes
            // two.
            UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiWorldmapLevelOpenDesc02), null, UILayer.None);
        }

    }

    /// <summary>
    /// Dungeon state that also records who reported the dungeon and the hero ChrID resolved from
    /// its SecretDungeonID.
    /// </summary>
    public class SecretDungeonStateInfo : DungeonStateInfo
    {
        public SecretDungeonStateInfo(DungeonData dungeonData) : base(dungeonData)
        {
            // Defaults that hold until SetSpawner and SetSecretDungonId run; SpawnerUid and
            // SecretDungonId keep their type defaults.
            Spawner = string.Empty;
            SecretDungeonChrID = ChrID.None;
        }

        public string Spawner { get; private set; }         // 제보자
        public long SpawnerUid { get; private set; }        // 제보자 uid
        public SecretDungeonID SecretDungonId { get; private set; }
        public ChrID SecretDungeonChrID { get; private set; }

        public void SetSpawner(string spawner, long spawnerUid)
        {
            Spawner = spawner;
            SpawnerUid = spawnerUid;
            // A uid of 0 replaces the given name with the NameNPC_998 string from GameData.
            if(spawnerUid == 0)
            {
                Spawner = Singleton<GameData>.Instance.GetString(StringID.NameNPC_998);
            }
        }

        public void SetSecretDungonId(SecretDungeonID secretDungeonID)
        {
            SecretDungonId = secretDungeonID;
            SecretDungeonChrID = Singleton<GameData>.Instance.GetHeroChrID(SecretDungonId);
            // A None result is logged but still stored, so callers must check SecretDungeonChrID
            // themselves.
            if (SecretDungeonChrID == ChrID.None)
                DalnoTix.LogError("failed secret dungeon chr id : (" + SecretDungonId + ")");
        }
    }


    /// <summary>
    /// One trial world at one dungeon level and floor. It builds its own DungeonStateInfo objects,
    /// separate from ScenarioWorldManager's, and chains them in DungeonID order.
    /// </summary>
    public class TrialWorldInfo
    {
        private readonly SortedList<DungeonID, DungeonStateInfo> m_sortedDungeonStateInfoList;

        public TrialWorldInfo(WorldData worldData, int level, TrialFloorLevelData floorLevelData)
        {
            m_sortedDungeonStateInfoList = new SortedList<DungeonID, DungeonStateInfo>();

            WorldData = worldData;
            PrevInfo = null;
            NextInfo = null;

            DungeonLevel = level;
            FloorLevelData = floorLevelData;
            // The floor data's ID as an int, or 0 when there is no floor data.
            Floor = FloorLevelData != null ? (int) FloorLevelData.ID : 0;

            List<DungeonData> dungeonDataList = Singleton<GameData>.Instance.GetDungeonDataList(WorldID);
            // Dungeons load only when both the world's dungeon list and the floor data exist;
            // otherwise each missing part is logged and the world stays empty, so IsClearWorld
            // reports it cleared.
            if (dungeonDataList != null && dungeonDataList.Count > 0 && FloorLevelData != null)
            {
                foreach (DungeonData dungeonData in dungeonDataList)
                {
                    // Only dungeons of the requested level are kept, and SortedList.Add throws on
                    // a repeated DungeonID.
                    if (dungeonData.Level != level) continue;

                    var stateInfo = new DungeonStateInfo(dungeonData);

                    m_sortedDungeonStateInfoList.Add(dungeonData.ID, stateInfo);

                }

                DungeonStateInfo prevDungeonStateInfo = null;
                // Links each dungeon to its neighbours in ascending ID order; the first gets a
                // null previous link.
                foreach (KeyValuePair<DungeonID, DungeonStateInfo> item in m_sortedDungeonStateInfoList)
                {
                    item.Value.SetPrevDungeonInfo(prevDungeonStateInfo);
                    if (prevDungeonStateInfo != null)
                        prevDungeonStateInfo.SetNextDungeonInfo(item.Value);
                    prevDungeonStateInfo = item.Value;
                }
            }
            else
            {
                if (dungeonDataList == null || dungeonDataList.Count == 0)
                    DalnoTix.LogError("invalid trial world info : [" + WorldID + "]'s dungeon data is not exist.");

                if (FloorLevelData == null)
                    DalnoTix.LogError("faild trial world info : [" + WorldID + "] Level[" + level + "] FloorLevelData is null.");
            }
        }

        public int Floor { get; private set; }

        public TrialWorldInfo PrevInfo { get; private set; }
        public TrialWorldInfo NextInfo { get; private set; }

        public WorldID WorldID
        {
            get
            {
                if (WorldData == null)
                    return WorldID.None;
                return WorldData.ID;
            }
        }

        public WorldData WorldData { get; private set; }

        public TrialFloorLevelData FloorLevelData { get; private set; }

        public int DungeonLevel { get; private set; }
        public int DungeonCount
        {
            get { return m_sortedDungeonStateInfoList.Count; }
        }

        /// <summary>
        /// Level 0 uses the normal reward and any higher level the hard reward; None when there is
        /// no floor data.
        /// </summary>
        public DungeonRewardDataID RewardDataID
        {
            get
            {
                if (FloorLevelData == null)
                    return DungeonRewardDataID.None;

                return (DungeonLevel > 0) ? FloorLevelData.HardRewardID : FloorLevelData.NormalRewardID;
            }
        }

        /// <summary>
        /// Floor and DungeonLevel keep their values, while WorldID turns None because WorldData is
        /// nulled.
        /// </summary>
        public void Clear()
        {
            m_sortedDungeonStateInfoList.Clear();
            PrevInfo = null;
            NextInfo = null;
            WorldData = null;
            FloorLevelData = null;
        }

        public void SetPrevWorldInfo(TrialWorldInfo worldInfo)
        {
            PrevInfo = worldInfo;
        }

        public void SetNextWorldInfo(TrialWorldInfo worldInfo)
        {
            NextInfo = worldInfo;
        }

        public DungeonStateInfo GetDungeonStateInfo(DungeonID dungeonID)
        {
            if (m_sortedDungeonStateInfoList.ContainsKey(dungeonID))
                return m_sortedDungeonStateInfoList[dungeonID];
            return null;
        }

        public DungeonStateInfo GetDungeonStateInfoByIndex(int index)
        {
            // The index is into the ID-sorted order, and out-of-range values give null rather than
            // throwing.
            if (index < 0 || index >= m_sortedDungeonStateInfoList.Count)
                return null;
            return m_sortedDungeonStateInfoList.Values[index];
        }

        public IList<DungeonStateInfo> GetDungeonStateInfoList()
        {
            return m_sortedDungeonStateInfoList.Values;
        }

        /// <summary>
        /// Marks dungeons cleared in ascending ID up to and including lastDungeonID. Example: with
        /// IDs 101, 102 and 103 and a last ID of 102, the first two are cleared. An ID not in the
        /// list clears all of them, and nothing is ever set back to not cleared.
        /// </summary>
        public void SetLastClearDungeon(DungeonID lastDungeonID)
        {
            foreach (KeyValuePair<DungeonID, DungeonStateInfo> item in m_sortedDungeonStateInfoList)
            {
                item.Value.SetClear(true);

                if (item.Key == lastDungeonID)
                    break;
            }
        }

        public void ClearDungeonTopRankerInfos()
        {
            foreach (KeyValuePair<DungeonID,DungeonStateInfo> item in m_sortedDungeonStateInfoList)
            {
                item.Value.ClearTopRankerInfo();
            }
        }

        /// <summary>
        /// Only the highest-ID dungeon decides, and an empty world counts as cleared.
        /// </summary>
        public bool IsClearWorld()
        {
            if (m_sortedDungeonStateInfoList.Count == 0)
                return true;

            int lastKeyIndex = m_sortedDungeonStateInfoList.Count - 1;
            return m_sortedDungeonStateInfoList.Values[lastKeyIndex].IsClear;
        }
    }
}
