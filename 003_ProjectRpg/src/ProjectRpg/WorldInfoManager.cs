/*
 * Single entry point for dungeon state across all world types. It creates one manager per type,
 * and for each dungeon id it asks GameData for the world type and forwards the call to the first
 * manager whose IsManaged accepts it, checking scenario, dimension, hell gate and trial in that
 * order. Network replies arrive through GameRequest events, hooked in OnEnable and unhooked in
 * OnDisable. Each handler checks the result, updates the matching manager, then raises its own
 * event so screens refresh. Event dungeons are passed raw to DimensionWorld, while this class
 * keeps a notice list and picks the one that ends soonest.
 */
using Protocol;
using System;
using System.Collections.Generic;

namespace ProjectRpg
{
    /// <summary>
    /// Holds the play state of every kind of world (scenario, dimension gate, hell gate, cave of
    /// trial), hands server replies to the manager of each kind and tells the screens when they
    /// change.
    /// </summary>
    public class WorldInfoManager : Singleton<WorldInfoManager>
    {
        /// <summary>
        /// Event dungeons from the last reply; expired ones are trimmed on each notice refresh.
        /// </summary>
        private readonly List<OpenEventDungeonInfo> m_openEventDungeonInfoList = new List<OpenEventDungeonInfo>();
        /// <summary>
        /// Handed out instead of null when nothing is on notice, so listeners never get null.
        /// </summary>
        private readonly OpenEventDungeonInfo m_emptyEventDungeonInfo = new OpenEventDungeonInfo();
        /// <summary>
        /// The open event dungeon that ends soonest, or null when there is none.
        /// </summary>
        private OpenEventDungeonInfo m_noticeEventDungeonInfo;

        public ScenarioWorldManager ScenarioWorld { get; private set; }
        public DimensionWorldManager DimensionWorld { get; private set; }
        public HellgateWorldManager HellGateWorld { get; private set; }
        public TrialWorldManager TrialWorld { get; private set; }

        // 마을 이벤트 던전 알림
        public event Action<OpenEventDungeonInfo> OnActionOpenEventDungeon;
        // 차원문 던전 정보 갱신
        public event Action OnRefreshEventDungeonInfo;
        // 시련의 동굴
        public event Action<PacketResultCode> OnActionResTrialDungeonInfo;
        /// <summary>
        /// Carries the difficulty level whose floor top rankers have just arrived.
        /// </summary>
        public event Action<int> OnActionTrialWorldTopRankerList;
        public event Action OnActionTrialDungeonAllClearRankerList;
        /// <summary>
        /// Carries the dungeon whose ranker list has just been stored.
        /// </summary>
        public event Action<DungeonID> OnActionTrialDungeonRankerList;

        /// <summary>
        /// The reply handlers use the managers created here, so these must exist before OnEnable
        /// hooks the replies.
        /// </summary>
        private void Awake()
        {
            ScenarioWorld = new ScenarioWorldManager();
            ScenarioWorld.Initialize();

            DimensionWorld = new DimensionWorldManager();
            DimensionWorld.Initialize();

            HellGateWorld = new HellgateWorldManager();
            HellGateWorld.Initialize();

            // TrialWorldManager is not initialized here; its constructor only marks that info must
            // be requested.
            TrialWorld = new TrialWorldManager();
        }

        #region -- Dungeons --
        public DungeonID GetRecentPlayDungeonID()
        {
            // Only the scenario manager is asked, so this is the most recent scenario dungeon.
            return ScenarioWorld.GetRecentPlayDungeonID();
        }

        // 던전 입장 시 호출됨
        public void SetRecentPlayDungeon(DungeonID dungeonID)
        {
            DungeonData dungeonData = Singleton<GameData>.Instance.GetDungeonData(dungeonID);
            if (dungeonData == null)
                return;

            // Only scenario and dimension worlds record a recent dungeon; hell gate and trial
            // entries are ignored.
            WorldType worldType = Singleton<GameData>.Instance.GetWorldType(dungeonID);
            if (ScenarioWorld.IsManaged(worldType))
                ScenarioWorld.SetRecentPlayScenarioDungeon(dungeonID);
            else if (DimensionWorld.IsManaged(worldType))
                DimensionWorld.SetRecentPlayWorldID(worldType, dungeonData.WorldID);
        }

        /// <summary>
        /// Returns None for an unknown dungeon or for a world type that no manager claims.
        /// </summary>
        public DungeonID GetNextPlayDungeonID(DungeonID curDungeonID)
        {
            DungeonData dungeonData = Singleton<GameData>.Instance.GetDungeonData(curDungeonID);
            if (dungeonData == null)
                return DungeonID.None;

            WorldType worldType = Singleton<GameData>.Instance.GetWorldType(curDungeonID);
            if (ScenarioWorld.IsManaged(worldType))
                return ScenarioWorld.GetNextDungeonID(curDungeonID);
            if (DimensionWorld.IsManaged(worldType))
                return DimensionWorld.GetNextDungeonID(curDungeonID);
            if (HellGateWorld.IsManaged(worldType))
                return HellGateWorld.GetNextDungeonID(curDungeonID);
            if (TrialWorld.IsManaged(worldType))
                return TrialWorld.GetNextDungeonID(curDungeonID);

            return DungeonID.None;
        }

        // 다음 던전이 입장 가능한 상태인지
        public bool IsNextDungeonBattleState(DungeonID curDungeonID)
        {
            // Example: the last dungeon of the last trial floor gives None, so the answer is false
            // without any state lookup.
            DungeonID nextDungeonID = GetNextPlayDungeonID(curDungeonID);
            if (nextDungeonID == DungeonID.None)
                return false;

            // The state must be exactly Battle; Lock or any other state counts as not enterable.
            DungeonStateInfo stateInfo = GetDungeonStateInfo(nextDungeonID);
            return stateInfo != null && stateInfo.State == DungeonStateInfo.DungeonState.Battle;
        }

        // 시나리오를 모두 끝내면 헬게이트가 열린다
        public void CheckHellGateWorldState()
        {
            // Returns early once the gate is open, so HellGateWorldOpen is not called again.
            if (HellGateWorld.IsOpend)
                return;

            if (ScenarioWorld.IsLastDungeonClear)
                HellGateWorld.HellGateWorldOpen();
        }

        private DungeonStateInfo GetDungeonStateInfo(DungeonID dungeonID)
        {
            DungeonData dungeonData = Singleton<GameData>.Instance.GetDungeonData(dungeonID);
            if (dungeonData == null)
                return null;

            WorldType worldType = Singleton<GameData>.Instance.GetWorldType(dungeonID);
            if (ScenarioWorld.IsManaged(worldType))
                return ScenarioWorld.GetDungeonStateInfo(dungeonID);
            if (DimensionWorld.IsManaged(worldType))
                return DimensionWorld.GetDungeonStateInfo(dungeonData.WorldID, dungeonID);
            if (HellGateWorld.IsManaged(worldType))
                return HellGateWorld.GetDungeonStateInfo(dungeonID);
            if (TrialWorld.IsManaged(worldType))
                return TrialWorld.GetDungeonStateInfo(dungeonID);

            return null;
        }

        /// <summary>
        /// Only scenario clears take the clear time and death count, and only they can open the
        /// hell gate. Dimension clears of Event-type worlds also mark the event dungeon as cleared.
        /// </summary>
        private void SetDungeonClear(DungeonID dungeonID, TimeSpan clearTime, int deathPlayerCount)
        {
            DungeonData dungeonData = Singleton<GameData>.Instance.GetDungeonData(dungeonID);
            if (dungeonData == null)
                return;

            WorldType worldType = Singleton<GameData>.Instance.GetWorldType(dungeonID);
            if (ScenarioWorld.IsManaged(worldType))
            {
                ScenarioWorld.SetDungeonClear(dungeonID, clearTime, deathPlayerCount);
                // Checked after each scenario clear, because clearing the last scenario dungeon is
                // what opens the hell gate.
                CheckHellGateWorldState();
            }
            else if (DimensionWorld.IsManaged(worldType))
            {
                DimensionWorld.SetDungeonClear(dungeonData.WorldID, dungeonID);
                DimensionWorldInfo worldInfo = DimensionWorld.GetDimensionWorldInfo(dungeonData.WorldID);
                if (worldInfo != null && worldInfo.WorldType == WorldType.Event)
                    worldInfo.SetEventDungeonClear();
            }
            else if (HellGateWorld.IsManaged(worldType))
            {
                HellGateWorld.SetDungeonClear(dungeonID);
            }
            else if (TrialWorld.IsManaged(worldType))
            {
                TrialWorld.SetDungeonClear(dungeonID);
            }
        }
        #endregion

        #region -- Event Dungeon Notice --
        public OpenEventDungeonInfo GetOpenEventDungeonInfo()
        {
            // Never returns null; the empty info stands in when nothing is on notice.
            return m_noticeEventDungeonInfo ?? m_emptyEventDungeonInfo;
        }

        /// <summary>
        /// DimensionWorld receives the list even when it is null. The notice list is rebuilt only
        /// from entries whose world data exists.
        /// </summary>
        public void SetOpenEventDungeonInfoList(List<PkEventDungeonInfo> eventDungeonList)
        {
            DimensionWorld.SetEventWorlds(eventDungeonList);

            m_openEventDungeonInfoList.Clear();
            if (eventDungeonList != null)
            {
                foreach (PkEventDungeonInfo pkEventDungeon in eventDungeonList)
                {
                    WorldData worldData = Singleton<GameData>.Instance.GetWorldData((WorldID)pkEventDungeon.WorldId);
                    if (worldData == null)
                        continue;

                    OpenEventDungeonInfo info = new OpenEventDungeonInfo();
                    // The world type is passed as its int value.
                    info.RefreshInfo(pkEventDungeon.WorldId, (int)worldData.WorldType, pkEventDungeon.RemainTime);
                    m_openEventDungeonInfoList.Add(info);
                }
            }

            RefreshEventDungeonNoticeInfo();
        }

        // 남은 시간이 가장 짧은 진행 중 이벤트 던전을 알린다
        public void RefreshEventDungeonNoticeInfo()
        {
            // Entries whose remaining time is zero or less are dropped before choosing, so an
            // ended event is never the one on notice.
            m_openEventDungeonInfoList.RemoveAll(info => info.RemainTime <= TimeSpan.Zero);

            m_noticeEventDungeonInfo = null;
            foreach (OpenEventDungeonInfo info in m_openEventDungeonInfoList)
            {
                // The strict less-than keeps the first of several entries with the same end time.
                if (m_noticeEventDungeonInfo == null || info.EventDungeonEndTime < m_noticeEventDungeonInfo.EventDungeonEndTime)
                    m_noticeEventDungeonInfo = info;
            }

            // Raised even when nothing is on notice, passing the empty info, so listeners can hide
            // the notice.
            if (OnActionOpenEventDungeon != null)
                OnActionOpenEventDungeon(GetOpenEventDungeonInfo());
        }
        #endregion

        #region -- Requests --
        public void ReqGetSpecialDungeon()
        {
            Singleton<GameRequest>.Instance.EnqueueRequest(Singleton<GameRequest>.Instance.GetSpecialDungeon);
        }
        #endregion

        #region -- Network --
        private void OnEnable()
        {
            // Each handler added here has a matching removal in OnDisable.
            Singleton<GameRequest>.Instance.OnResLeaveDungeon += OnResLeaveDungeon;
            Singleton<GameRequest>.Instance.OnResSpecialDungeon += OnResSpecialDungeon;
            Singleton<GameRequest>.Instance.OnResTrialDungeonInfo += OnResTrialDungeonInfo;
            Singleton<GameRequest>.Instance.OnResTrialDungeonFloorRankerList += OnResTrialDungeonFloorRankerList;
            Singleton<GameRequest>.Instance.OnResTrialDungeonRankerList += OnResTrialDungeonRankerList;
            Singleton<GameRequest>.Instance.OnResTrialDungeonAllClearRankerList += OnResTrialDungeonAllClearRankerList;
        }

        private void OnDisable()
        {
            // 종료 중에는 GameRequest 싱글톤을 건드리지 않는다
            if (Singleton<GameRequest>.IsApplicationIsQuitting)
                return;

            // These must be exactly the handlers added in OnEnable; a missing removal would keep
            // GameRequest calling this object.
            Singleton<GameRequest>.Instance.OnResLeaveDungeon -= OnResLeaveDungeon;
            Singleton<GameRequest>.Instance.OnResSpecialDungeon -= OnResSpecialDungeon;
            Singleton<GameRequest>.Instance.OnResTrialDungeonInfo -= OnResTrialDungeonInfo;
            Singleton<GameRequest>.Instance.OnResTrialDungeonFloorRankerList -= OnResTrialDungeonFloorRankerList;
            Singleton<GameRequest>.Instance.OnResTrialDungeonRankerList -= OnResTrialDungeonRankerList;
            Singleton<GameRequest>.Instance.OnResTrialDungeonAllClearRankerList -= OnResTrialDungeonAllClearRankerList;
        }

        private void OnResLeaveDungeon(PkResLeaveDungeon pkResLeaveDungeon)
        {
            // 결과 팝업은 다른 곳에서 띄우므로 여기선 성공했을 때만 클리어 처리
            if (pkResLeaveDungeon.Result != PacketResultCode.Success)
                return;

            // Whether the battle was cleared comes from BattleInfo, not the packet, so a
            // successful leave after a lost battle changes nothing.
            BattleInfo battleInfo = Singleton<BattleInfo>.Instance;
            if (battleInfo.IsBattleClear == false)
                return;

            SetDungeonClear(battleInfo.DungeonID, battleInfo.BattleClearTime, battleInfo.DeadCount);
        }

        private void OnResSpecialDungeon(PkResSpecialDungeon pkResSpecialDungeon)
        {
            // CheckPacketResult gets the packet type name. On failure nothing is updated and no
            // event is raised.
            if (NetEventErrorHandler.CheckPacketResult(pkResSpecialDungeon.Result, typeof(PkResSpecialDungeon).ToString()) == false)
                return;

            // Day-of-week and secret dungeons are set before the event list.
            // OnRefreshEventDungeonInfo fires last, after the notice event raised inside
            // SetOpenEventDungeonInfoList.
            DimensionWorld.SetActivatedDayOfWeekWorld(pkResSpecialDungeon.ActivatedDayOfWeek, pkResSpecialDungeon.DayOfWeekRemainTime);
            DimensionWorld.SetSecretDungeons(pkResSpecialDungeon.SecretDungeonList);
            SetOpenEventDungeonInfoList(pkResSpecialDungeon.EventDungeonList);

            if (OnRefreshEventDungeonInfo != null)
                OnRefreshEventDungeonInfo();
        }

        private void OnResTrialDungeonInfo(PkResTrialDungeonInfo pkResTrialDungeonInfo)
        {
            // Unlike the other handlers, the event below fires on failure as well, passing the
            // result code. TrialWorld is rebuilt only on success.
            if (NetEventErrorHandler.CheckPacketResult(pkResTrialDungeonInfo.Result, typeof(PkResTrialDungeonInfo).ToString()))
                TrialWorld.SetTrialDungeonInfo(pkResTrialDungeonInfo);

            if (OnActionResTrialDungeonInfo != null)
                OnActionResTrialDungeonInfo(pkResTrialDungeonInfo.Result);
        }

        private void OnResTrialDungeonFloorRankerList(PkResTrialDungeonFloorRankerList pkRes)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkRes.Result, typeof(PkResTrialDungeonFloorRankerList).ToString()) == false)
                return;

            // Stores the rankers before the event, so listeners reading TrialWorld see the new
            // data.
            TrialWorld.SetTrialDungeonFloorRankerList(pkRes);

            if (OnActionTrialWorldTopRankerList != null)
                OnActionTrialWorldTopRankerList(pkRes.DungeonLv);
        }

        private void OnResTrialDungeonRankerList(PkResTrialDungeonRankerList pkRes)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkRes.Result, typeof(PkResTrialDungeonRankerList).ToString()) == false)
                return;

            TrialWorld.SetTrialDungeonRankerList(pkRes);

            // The int id from the packet is cast back to DungeonID for listeners.
            if (OnActionTrialDungeonRankerList != null)
                OnActionTrialDungeonRankerList((DungeonID)pkRes.DungeonId);
        }

        private void OnResTrialDungeonAllClearRankerList(PkResTrialDungeonAllClearRankerList pkRes)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkRes.Result, typeof(PkResTrialDungeonAllClearRankerList).ToString()) == false)
                return;

            // Both difficulty lists are replaced before the event fires.
            TrialWorld.SetTrialDungeonAllClearRankerList(pkRes);

            if (OnActionTrialDungeonAllClearRankerList != null)
                OnActionTrialDungeonAllClearRankerList();
        }
        #endregion
    }
}
