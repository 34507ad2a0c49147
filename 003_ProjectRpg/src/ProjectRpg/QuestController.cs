/*
 * Tracks the client's quests and missions and keeps them in step with server responses.
 * QuestController is a singleton that holds a QuestStorage for Normal quests and a MissionStorage
 * for every other QuestType. Its Req* methods check the local state before sending a request
 * through GameRequest. The matching OnHandleRes* handlers, subscribed in OnEnable, route each
 * result by QuestType, update the stored QuestInfo or mission, and then raise the controller's
 * events for listeners. QuestInfo builds conditions and rewards from table data and can hold a
 * quest at NotOpen until a required dungeon is cleared. QuestGroupStorage links table quests into
 * chains through their RequireQuest, and WeeklyMissionInfo builds a mission from weekly table
 * data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Protocol;

namespace ProjectRpg
{
    /// <summary>
    /// A mission whose definition comes from the weekly mission table, with QuestType fixed to
    /// Weekly.
    /// </summary>
    internal class WeeklyMissionInfo : MissionInfo
    {
        /// <summary>
        /// Looks up the weekly table row, then collects rewards and the single completion condition
        /// from it. State and progress are then applied through the inherited Refresh.
        /// </summary>
        public WeeklyMissionInfo(int missionID, ClientQuestState state, List<int> conditionValList)
        {
            this.QuestType = QuestType.Weekly;
            Data = Singleton<GameData>.Instance.GetWeeklyMissionData((WeeklyMissionID) missionID);
            // An id of 0 takes the failure branch even when the table returns a row. In that case
            // Data is cleared and the getters below fall back to None values.
            if (Data != null && missionID != 0)
            {
                // A reward slot is kept only when it has a type and a positive count. For example,
                // a row with RewardType02 = None or RewardNum02 = 0 yields a one-entry reward
                // list.
                if (Data.RewardType01 != ItemType.None && Data.RewardNum01 > 0)
                {
                    m_rewardInfoList.Add(new RewardInfo(Data.RewardType01, Data.RewardId01, Data.RewardNum01));
                }

                if (Data.RewardType02 != ItemType.None && Data.RewardNum02 > 0)
                {
                    m_rewardInfoList.Add(new RewardInfo(Data.RewardType02, Data.RewardId02, Data.RewardNum02));
                }

                Condition = new MissionCondition(Data.ConditionID, Data.ConditionParam, Data.ConditionValue, StringID.None);
                this.MissionMoveID = Data.WeeklyMissionMoveID;
            }
            else
            {
                Data = null;
                // A placeholder None condition is built so that Condition is never null, even when
                // the table lookup fails.
                Condition = new MissionCondition(MissionConditionID.None, 0, 0, StringID.None);
                DalnoTix.LogError("Failed WeeklyMissionInfo Constructor : not found WeeklyMissionData (" + missionID + ")");
            }

            // Runs in both branches, so the server-sent state is applied even for a mission whose
            // table row was not found.
            Refresh(state, conditionValList);
        }

        public WeeklyMissionData Data { get; private set; }
        /// <summary>
        /// With no table row, every identity getter returns the None value, so callers get
        /// WeeklyMissionID.None cast to int instead of an exception.
        /// </summary>
        public override int QuestID { get { return (int)(Data != null ? Data.ID : WeeklyMissionID.None); } }
        public override StringID NameStringID { get { return Data != null ? Data.TitleTextID : StringID.None; } }
        public override StringID DescStringID { get { return Data != null ? Data.ContentTextID : StringID.None; } }
    }

    /// <summary>
    /// The single entry point the UI uses for quest and mission state. It is fed by GameRequest
    /// response events and by direct calls such as OnNotifyQuestInfo and OnQuestComplete.
    /// </summary>
    public class QuestController : Singleton<QuestController>
    {
        /// <summary>
        /// Holds the id of a quest that completed while a dungeon was active, so it can be reported
        /// later. It is 0 when nothing is pending and is reset by Initialize and
        /// SetIgnoreNotifyCompleteQuest.
        /// </summary>
        private int m_notifyCompleteQuestID;
        private readonly QuestStorage m_questStorage = new QuestStorage();
        /// <summary>
        /// Raised by NewAchievementNotice and lowered by ClearNewAchievementNotice. Nothing else in
        /// this class changes it.
        /// </summary>
        public bool IsNewAchievementNotice { get; private set; }

        private readonly MissionStorage                   m_missionStorage = new MissionStorage();
        /// <summary>
        /// Caches the quest notice UI between condition updates. RefreshQuestMissionCondition
        /// reloads it once its Target has been cleared.
        /// </summary>
        private readonly WeakReference<QuestNoticeUI>     m_weakQuestNoticeUI = new WeakReference<QuestNoticeUI>(null);

#region Event
        public event Action<PacketResultCode, int>   OnActionResultAcceptQuest;
        public event Action<PacketResultCode, QuestType, int> OnActionResultCompleteQuest;
        public event Action<bool, bool>                  OnActionRefreshedQuest;
        public event Action                              OnActionRefreshMissions;
        public event Action                              OnActionNoticeOpenSecretDungeon;
        public event Action<int>                         OnActionGiveupQuest;
        public event Action<QuestInfo>                   OnActionQuestComplete;
        public event Action<List<int>>                   OnActionAddNewLinkQuest;
        public event Action<QuestInfo>                   OnActionAddNewOpenQuest;
#endregion // Event

        /// <summary>
        /// These read-only accessors forward straight to m_missionStorage with no filtering of
        /// their own.
        /// </summary>
        public IEnumerable<IMissionInfo> GetMissionEnumerable(QuestType questType)
        {
            return this.m_missionStorage.GetEnumerable(questType);
        }

        public IMissionInfo GetMissionInfo(QuestType questType, int missionID)
        {
            return this.m_missionStorage.GetMissionInfo(questType, missionID);
        }

        public int GetMissionCount(QuestType questType)
        {
            return this.m_missionStorage.GetMissionCount(questType);
        }

        public int GetCompletedMissionCount(QuestType questType)
        {
            return this.m_missionStorage.GetCompletedMissionCount(questType);
        }

        public int GetClosedMissionCount(QuestType questType)
        {
            return this.m_missionStorage.GetClosedMissionCount(questType);
        }

        public int GetTotalCompletedMissionCount()
        {
            return this.m_missionStorage.GetTotalCompletedMissionCount();
        }

        /// <summary>
        /// Clears the controller flag and the per-achievement notice marks, then raises
        /// OnActionRefreshMissions so open views redraw.
        /// </summary>
        public void ClearNewAchievementNotice()
        {
            this.IsNewAchievementNotice = false;

            var achievementInfoes = this.m_missionStorage.GetEnumerable(QuestType.Achieve);
            if (achievementInfoes != null)
            {
                // The foreach casts each element to AchievementInfo, so every entry stored under
                // QuestType.Achieve must be that type, or the loop throws.
                foreach (AchievementInfo achievementInfo in achievementInfoes)
                {
                    achievementInfo.ClearNewNotice();
                }
            }

            if (this.OnActionRefreshMissions != null)
            {
                OnActionRefreshMissions();
            }
        }

        public void NewAchievementNotice()
        {
            IsNewAchievementNotice = true;
        }

        /// <summary>
        /// Probes event mission ids 11 through 16 in ascending order and returns the first one
        /// present in storage. For example, if 11 and 12 are gone but 13 exists, 13 is returned. It
        /// returns null when none are present.
        /// </summary>
        public IMissionInfo GetDefaultHalloweenMission()
        {
            var achievementInfoes = this.m_missionStorage.GetEnumerable(QuestType.Event);
            if (achievementInfoes == null)
            {
                return null;
            }

            for (int idx = 11; idx <= 16; ++idx)
            {
                IMissionInfo mi = this.GetMissionInfo(QuestType.Event, idx);
                if (mi != null)
                {
                    return mi;
                }
            }

            return null;
        }

        /// <summary>
        /// Same id range as GetDefaultHalloweenMission, probed from 16 down to 11, so it returns
        /// the highest id still stored.
        /// </summary>
        public IMissionInfo GetLastHalloweenMission()
        {
            var achievementInfoes = this.m_missionStorage.GetEnumerable(QuestType.Event);
            if (achievementInfoes == null)
            {
                return null;
            }

            for (int idx = 16; idx >= 11; --idx)
            {
                IMissionInfo mi = this.GetMissionInfo(QuestType.Event, idx);
                if (mi != null)
                {
                    return mi;
                }
            }

            return null;
        }

        /// <summary>
        /// Probes event mission ids 27 through 32 upward and returns the first one present, or
        /// null.
        /// </summary>
        public IMissionInfo GetDefaultWinterMission()
        {
            var achievementInfoes = this.m_missionStorage.GetEnumerable(QuestType.Event);
            if (achievementInfoes == null)
            {
                return null;
            }

            for (int idx = 27; idx <= 32; ++idx)
            {
                IMissionInfo mi = this.GetMissionInfo(QuestType.Event, idx);
                if (mi != null)
                {
                    return mi;
                }
            }

            return null;
        }

        /// <summary>
        /// Probes ids 32 down to 27 and returns the highest winter id still in storage.
        /// </summary>
        public IMissionInfo GetLastWinterMission()
        {
            var achievementInfoes = this.m_missionStorage.GetEnumerable(QuestType.Event);
            if (achievementInfoes == null)
            {
                return null;
            }

            for (int idx = 32; idx >= 27; --idx)
            {
                IMissionInfo mi = this.GetMissionInfo(QuestType.Event, idx);
                if (mi != null)
                {
                    return mi;
                }
            }

            return null;
        }

        /// <summary>
        /// Probes event mission ids 17 through 26 upward and returns the first one present, or
        /// null.
        /// </summary>
        public IMissionInfo GetDefaultPanelEventMission()
        {
            var panelEventInfoes = this.m_missionStorage.GetEnumerable(QuestType.Event);
            if (panelEventInfoes == null)
            {
                return null;
            }

            for (int idx = 17; idx <= 26; ++idx)
            {
                IMissionInfo mi = this.GetMissionInfo(QuestType.Event, idx);
                if (mi != null)
                {
                    return mi;
                }
            }

            return null;
        }

        /// <summary>
        /// This response follows the RefreshMissionDetail request that OnHandleResRefreshQuest
        /// sends when the activation period changes. It is applied without the init flag, so Normal
        /// quests in it are refreshed too.
        /// </summary>
        void OnHandleRefreshMissionDetail(PkResRefreshMissionDetail pkResRefreshMissionDetail)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkResRefreshMissionDetail.Result, pkResRefreshMissionDetail.GetType().Name))
            {
                AddOrRefreshQuests(pkResRefreshMissionDetail.QuestInfoList);
            }
        }

        /// <summary>
        /// Pushes achievement data into each stored AchievementInfo after the achievements load.
        /// The same AchievementInfo cast rule applies as in ClearNewAchievementNotice.
        /// </summary>
        void OnHandleLoadGoogleAchievements()
        {
            var achievementInfoes = this.m_missionStorage.GetEnumerable(QuestType.Achieve);
            if (achievementInfoes != null)
            {
                foreach (AchievementInfo achievementInfo in achievementInfoes)
                {
                    achievementInfo.SetGoogleAchivementInfo();
                }
            }
        }

        void OnHandleLoadAppleAchievements()
        {
        }

        /// <summary>
        /// Only Normal quests are handled. A response for any other type returns before
        /// OnActionResultAcceptQuest is raised.
        /// </summary>
        void OnHandleResAcceptQuest(PkResAcceptQuest pkResAcceptQuest)
        {
            if(pkResAcceptQuest.QuestType != QuestType.Normal)
                return;
            
            if (NetEventErrorHandler.CheckPacketResult(pkResAcceptQuest.Result, typeof(PkResAcceptQuest).ToString()))
            {
                // If the quest is not in storage, the handler returns early and listeners are not
                // notified.
                QuestInfo questInfo = this.m_questStorage.GetQuestInfo(pkResAcceptQuest.QuestId);
                if (questInfo == null)
                {
                    DalnoTix.LogError("error : failed res accept quest : not found quest : " + pkResAcceptQuest.QuestId);
                    return;
                }

                questInfo.AcceptQuest();                
            }

            // Raised for failed results as well, so listeners get the result code either way.
            if (this.OnActionResultAcceptQuest != null)
            {
                this.OnActionResultAcceptQuest(pkResAcceptQuest.Result, pkResAcceptQuest.QuestId);
            }
        }

        /// <summary>
        /// Handles a completion result for both quests and missions, routed by QuestType. It
        /// applies rewards and quest updates, shows secret dungeon popups, and then raises the
        /// result and link-quest events.
        /// </summary>
        void OnHandleResCompleteQuest(PkResCompleteQuest pkResCompleteQuest)
        {
            bool isOpenLinkQuest = false;
            if (NetEventErrorHandler.CheckPacketResult(pkResCompleteQuest.Result, typeof(PkResCompleteQuest).ToString()))
            {
                SoundManager.PlaySFX("SE_Common_Reward_Get");
                if (pkResCompleteQuest.QuestType == QuestType.Normal)
                {
                    // An unknown id returns immediately, which skips rewards, the update list and
                    // both events at the end.
                    QuestInfo questInfo = GetQuestInfo(pkResCompleteQuest.QuestId);
                    if (questInfo == null)
                    {
                        DalnoTix.LogError("error : failed res complete quest : not found quest : " + pkResCompleteQuest.QuestId);
                        return;
                    }

                    questInfo.CloseQuest();

                    // Every quest id in OpenQuestList is stored as Open with no condition values.
                    // isOpenLinkQuest becomes true whenever the list is non-null, even if it is
                    // empty.
                    if (pkResCompleteQuest.OpenQuestList != null)
                    {
                        foreach (int openQuestId in pkResCompleteQuest.OpenQuestList)
                        {
                            this.m_questStorage.AddOrRefresh(openQuestId, ClientQuestState.Open, null);
                        }

                        isOpenLinkQuest = true;
                    }
                }
                else
                {
                    // Missions are looked up by both type and id, so the response's QuestType must
                    // match the type the mission was stored under.
                    IMissionInfo missionInfo = this.GetMissionInfo(pkResCompleteQuest.QuestType, pkResCompleteQuest.QuestId);
                    if (missionInfo == null)
                    {
                        DalnoTix.LogError("error : failed res complete quest : not found mission : " + pkResCompleteQuest.QuestId);
                        return;
                    }

                    missionInfo.CloseMission();
                }
                
                if (pkResCompleteQuest.RewardResultInfo != null)
                {
                    PlayerInfo.Instance.SetRewardResult(pkResCompleteQuest.RewardResultInfo);
                
                    // A positive SecretDungeonId both opens the popup and raises
                    // OnActionNoticeOpenSecretDungeon.
                    if (pkResCompleteQuest.RewardResultInfo.SecretDungeonId > 0)
                    {
                        CommonSecretOpenUI popup = UIManager.Instance.LoadUI<CommonSecretOpenUI>();
                        if (popup != null)
                        {
                            popup.Setup(pkResCompleteQuest.RewardResultInfo.SecretDungeonId);
                        }

                        if (OnActionNoticeOpenSecretDungeon != null)
                        {
                            OnActionNoticeOpenSecretDungeon();
                        }
                    }
                }

                // Goes through AddOrRefreshQuests without the init flag, so Normal entries refresh
                // m_questStorage and the rest refresh m_missionStorage.
                if (pkResCompleteQuest.UpdatedQuestList != null)
                {
                    // NOTE: 혹시 몰라서 여기도 초기화 없도록 수정하였습니다.
                    AddOrRefreshQuests(pkResCompleteQuest.UpdatedQuestList);
                }
            }
            else
            {
                // Two secret dungeon failure codes get a system dialog with their own text. Every
                // other failure code is only logged.
                switch (pkResCompleteQuest.Result)
                {
                    case PacketResultCode.SecretDungeonOpenFaildAlready:
                        UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupSecretDungeonAlreadyOpen));
                        break;
                    case PacketResultCode.SecretDungeonOpenConditionNotEnough:
                        UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupSecretDungeonCantOpen));
                        break;
                    default:
                        DalnoTix.Log("Failed res complete quest : " + pkResCompleteQuest.Result);
                        break;
                }
            }
            
            if (this.OnActionResultCompleteQuest != null)
            {
                this.OnActionResultCompleteQuest(pkResCompleteQuest.Result, pkResCompleteQuest.QuestType, pkResCompleteQuest.QuestId);
            }

            // Only a successful Normal completion that carried an OpenQuestList reaches this point
            // with the flag set.
            if (isOpenLinkQuest && this.OnActionAddNewLinkQuest != null)
            {
                this.OnActionAddNewLinkQuest(pkResCompleteQuest.OpenQuestList);
            }            
        }
        
        /// <summary>
        /// Compares the server's activation day and week with the stored ones. On any change it
        /// resets missions for the new period and asks the server for mission details, and event
        /// missions are refreshed on every successful response.
        /// </summary>
        void OnHandleResRefreshQuest(PkResRefreshQuest pkResRefreshQuest)
        {
            if(NetEventErrorHandler.CheckPacketResult(pkResRefreshQuest.Result, typeof(PkResRefreshQuest).ToString()))
            {
                bool isActivationChanged = pkResRefreshQuest.ActivationDay != this.m_missionStorage.ActivationDay;
                bool isActiveWeekIndexChanged = pkResRefreshQuest.ActivationWeekIndex != this.m_missionStorage.ActivationWeekIndex;
                if (isActivationChanged || isActiveWeekIndexChanged)
                {
                    // Storage is reset before the detail request goes out, so the later
                    // OnHandleRefreshMissionDetail response fills a storage that already uses the
                    // new period.
                    this.m_missionStorage.RefreshMissionbyActivateChanged(pkResRefreshQuest.ActivationDay, pkResRefreshQuest.ActivationWeekIndex);
                    Singleton<GameRequest>.Instance.RefreshMissionDetail();
                }
                
                this.m_missionStorage.AddOrRefreshEventMission(pkResRefreshQuest.EventMissionList);
                
                if (this.OnActionRefreshedQuest != null)
                {
                    // Both flags are passed separately, so listeners can tell a day change from a
                    // week change. For example, a new day in the same week gives (true, false).
                    this.OnActionRefreshedQuest(isActivationChanged, isActiveWeekIndexChanged);
                }
            }
            else
            {
                DalnoTix.Log("Failed res refresh quest : " + pkResRefreshQuest.Result);
            }
        }

        /// <summary>
        /// The response only reaches GiveUpQuest when its result code passes the packet check.
        /// </summary>
        void OnHandleGiveUpQuest(PkResGiveUpQuest pkReqGiveUpQuest)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkReqGiveUpQuest.Result, typeof(PkResGiveUpQuest).ToString()))
            {
                 GiveUpQuest(pkReqGiveUpQuest);
            }
            else
            {
                DalnoTix.Log("Failed res giveup quest : " + pkReqGiveUpQuest.Result);
            }
        }
        #region APIMethod

        /// <summary>
        /// 마지막으로 Complete한 메인 퀘스트 정보.
        /// </summary>
        public int NotifyCompleteQuestID { get { return m_notifyCompleteQuestID; } }

        /// <summary>
        /// False whenever no Normal quest counts as completed. Otherwise it is true only while
        /// OnQuestComplete has recorded an id during a dungeon and nothing has reset it to 0.
        /// </summary>
        public bool IsRemainNotifyQuest
        {
            get
            {
                if (GetCompletedNormalQuestCount() == 0)
                {
                    return false;
                }

                return !(m_notifyCompleteQuestID == 0);
            }
        }
        #endregion //APIMethod

        /// <summary>
        /// Rebuilds all quest and mission state from the login data. The quest list goes to both
        /// storages: m_questStorage.Initialize takes it, and the init pass of AddOrRefreshQuests
        /// copies only the non-Normal entries into the freshly initialised m_missionStorage.
        /// </summary>
        public void Initialize(List<PkQuestInfo> quests, List<PkEventMissionInfo> eventmissions, int activationDay, int activationWeek)
        {
            this.m_questStorage.Initialize(quests);
            this.m_missionStorage.Initialize(eventmissions, activationDay, activationWeek);
            this.m_notifyCompleteQuestID = 0;
            AddOrRefreshQuests(quests, true);
            
            // Also raises OnActionRefreshMissions, so listeners redraw right after initialisation.
            ClearNewAchievementNotice();
        }

        public IEnumerable<QuestInfo> GetQuestEnumerable()
        {
            return this.m_questStorage.GetEnumerable();
        }

        public QuestInfo GetQuestInfo(int quest)
        {
            return this.m_questStorage.GetQuestInfo(quest);
        }
            
        public int GetCompletedNormalQuestCount()
        {
            return this.m_questStorage.GetCompletedQuestCount();
        }
        
        /// <summary>
        /// Returns false both for an unknown quest id and for a quest in any state other than
        /// Close.
        /// </summary>
        public bool IsCloseQuest(int quest)
        {
            QuestInfo questInfo = this.m_questStorage.GetQuestInfo(quest);
            if (questInfo == null)
            {
                return false;
            }

            return questInfo.State == ClientQuestState.Close;
        }

        /// <summary>
        /// Called by QuestInfo.CheckReqClear when a quest that was held back becomes Open.
        /// </summary>
        public void OnNewOpenQuest(QuestInfo questInfo)
        {
            if (this.OnActionAddNewOpenQuest != null)
            {
                this.OnActionAddNewOpenQuest(questInfo);
            }
        }
        
        public void ReqRefreshQuest()
        {
            Singleton<GameRequest>.Instance.RefreshQuest();
        }

        /// <summary>
        /// Each Req method sends nothing unless the quest is in the state its request starts from:
        /// Open to accept, Accept to give up, Complete to complete.
        /// </summary>
        public void ReqAcceptQuest(QuestInfo questInfo)
        {
            if (questInfo.State != ClientQuestState.Open)
                return;

            Singleton<GameRequest>.Instance.AcceptQuest(new PkReqAcceptQuest { QuestType = questInfo.QuestType, QuestId = questInfo.ID });
        }

        public void ReqGiveUpQuest(QuestInfo questInfo)
        {
            if (questInfo.State != ClientQuestState.Accept)
                return;

            Singleton<GameRequest>.Instance.GiveUpQuest(new PkReqGiveUpQuest { QuestId = questInfo.ID, QuestType = questInfo.QuestType });
        }

        public void ReqCompleteQuest(QuestInfo questInfo)
        {
            if (questInfo.State != ClientQuestState.Complete)
                return;

            Singleton<GameRequest>.Instance.CompleteQuest(new PkReqCompleteQuest { QuestType = questInfo.QuestType,  QuestId = questInfo.ID });
        }

        /// <summary>
        /// Missions use the same CompleteQuest request as quests. The mission's QuestType sends the
        /// response down the mission branch of OnHandleResCompleteQuest.
        /// </summary>
        public void ReqCompleteMission(IMissionInfo missionInfo)
        {
            if (missionInfo.State != ClientQuestState.Complete)
                return;

            Singleton<GameRequest>.Instance.CompleteQuest(new PkReqCompleteQuest { QuestType = missionInfo.QuestType,  QuestId = missionInfo.QuestID });
        }

        /// <summary>
        /// Records the id only while BattleInfo reports a dungeon other than None, so
        /// IsRemainNotifyQuest can report it after battle. OnActionQuestComplete is raised in every
        /// case.
        /// </summary>
        public void OnQuestComplete(QuestInfo questInfo)
        {
            var isInBattle = (Singleton<BattleInfo>.Instance.DungeonID != DungeonID.None);
            if (isInBattle)
            {
                this.m_notifyCompleteQuestID = questInfo.ID;
            }

            if (this.OnActionQuestComplete != null)
            {
                this.OnActionQuestComplete(questInfo);
            }
        }

        public void OnNotifyQuestInfo(List<PkQuestInfo> quests)
        {
            RefreshQuestbyNotify(quests);
        }

        /// <summary>
        /// Drops the pending id, so IsRemainNotifyQuest becomes false.
        /// </summary>
        public void SetIgnoreNotifyCompleteQuest()
        {
            m_notifyCompleteQuestID = 0;
        }

        /// <summary>
        /// Re-runs the required-dungeon check across stored quests. For example, after a dungeon
        /// clear, quests held at NotOpen by QuestInfo.CheckReqClear can move to Open.
        /// </summary>
        public void CheckQuestReqClearDungeon()
        {
            this.m_questStorage.CheckReqClearDungeon();
        }

        public void CheckMissionReqClearDungeon()
        {
            this.m_missionStorage.CheckReqClearDungeonInAchievement();
        }

        /// <summary>
        /// Sorts server quest entries into the two storages by QuestType. A null list does nothing.
        /// </summary>
        void AddOrRefreshQuests(List<PkQuestInfo> quests, bool isInit = false)
        {
            if (quests == null)
            {
                return;
            }

            foreach (var quest in quests)
            {
                // In init mode Normal entries are skipped, because Initialize has already passed
                // the same list to m_questStorage.Initialize.
                if (isInit)
                {
                    if (quest.QuestType != QuestType.Normal)
                    {
                        this.m_missionStorage.AddOrRefresh(quest.QuestType, quest.QuestId, quest.State, quest.ConditionValList);
                    }
                }
                else
                {
                    if (quest.QuestType == QuestType.Normal)
                    {
                        this.m_questStorage.AddOrRefresh(quest.QuestId, quest.State, quest.ConditionValList);
                    }
                    else
                    {
                        this.m_missionStorage.AddOrRefresh(quest.QuestType, quest.QuestId, quest.State, quest.ConditionValList);
                    }
                }
            }
        }

        /// <summary>
        /// Applies pushed quest updates. Normal quests are refreshed with an extra true argument,
        /// and the mission refresh event fires once after the loop if any non-Normal entry was
        /// seen.
        /// </summary>
        void RefreshQuestbyNotify(List<PkQuestInfo> quests)
        {
            if (quests == null)
            {
                return;
            }

            bool hasMission = false;
            foreach (var quest in quests)
            {
                if (quest.QuestType == QuestType.Normal)
                {
                    // Only this call passes true as the fourth argument. It matches
                    // QuestInfo.Refresh's isNotify, which makes a changed condition trigger
                    // RefreshQuestMissionCondition.
                    this.m_questStorage.AddOrRefresh(quest.QuestId, quest.State, quest.ConditionValList, true);
                }
                else
                {
                    this.m_missionStorage.AddOrRefresh(quest.QuestType, quest.QuestId, quest.State, quest.ConditionValList);
                    hasMission = true;
                }
            }

            if (hasMission && this.OnActionRefreshMissions != null)
            {
                this.OnActionRefreshMissions();
            }
        }

        /// <summary>
        /// Only Normal quests are handled: the quest is reset to Open with a null condition list,
        /// and OnActionGiveupQuest is raised. A given-up mission changes nothing here.
        /// </summary>
        void GiveUpQuest(PkResGiveUpQuest pkResGiveUpQuest)
        {
            if (pkResGiveUpQuest.QuestType == QuestType.Normal)
            {
                // QuestInfo.Refresh treats a null condition list as resetting every condition to
                // 0.
                this.m_questStorage.AddOrRefresh(pkResGiveUpQuest.QuestId, ClientQuestState.Open, null);
                if (OnActionGiveupQuest != null)
                {
                    OnActionGiveupQuest(pkResGiveUpQuest.QuestId);
                }
            }
        }

        /// <summary>
        /// Shows a condition update in the quest notice UI and reuses the loaded UI across calls.
        /// </summary>
        public void RefreshQuestMissionCondition(int questID, MissionCondition missionCondition)
        {
            if (this.m_weakQuestNoticeUI.Target == null)
            {
                this.m_weakQuestNoticeUI.Target = UIManager.Instance.LoadUI<QuestNoticeUI>();
                // Closing the UI clears Target, so the next condition update loads a new instance
                // instead of reusing a closed one.
                this.m_weakQuestNoticeUI.Target.OnActionCloseUI += () => { this.m_weakQuestNoticeUI.Target = null; };
            }

            this.m_weakQuestNoticeUI.Target.SetUp(questID, missionCondition);
        }

        /// <summary>
        /// Subscribes to the five GameRequest responses and the achievements load event. OnDisable
        /// removes the same handlers.
        /// </summary>
        void OnEnable()
        {
            Singleton<GameRequest>.Instance.OnResAcceptQuest += OnHandleResAcceptQuest;
            Singleton<GameRequest>.Instance.OnResCompleteQuest += OnHandleResCompleteQuest;
            Singleton<GameRequest>.Instance.OnResRefreshQuest += OnHandleResRefreshQuest;
            Singleton<GameRequest>.Instance.OnResRefreshMissionDetail += OnHandleRefreshMissionDetail;
            Singleton<GameRequest>.Instance.OnResGiveUpQuest += OnHandleGiveUpQuest;

            Singleton<DaGooglePlayGamesManager>.Instance.OnLoadAchievements += OnHandleLoadGoogleAchievements;
        }

        void OnDisable()
        {
            // Unsubscribing is skipped while the singleton reports that the application is
            // quitting, so Instance is not read during shutdown.
            if (Singleton<GameRequest>.IsApplicationIsQuitting == false)
            {
                Singleton<GameRequest>.Instance.OnResAcceptQuest -= OnHandleResAcceptQuest;
                Singleton<GameRequest>.Instance.OnResCompleteQuest -= OnHandleResCompleteQuest;
                Singleton<GameRequest>.Instance.OnResRefreshQuest -= OnHandleResRefreshQuest;
                Singleton<GameRequest>.Instance.OnResRefreshMissionDetail -= OnHandleRefreshMissionDetail;
                Singleton<GameRequest>.Instance.OnResGiveUpQuest -= OnHandleGiveUpQuest;
            }

            if (Singleton<DaGooglePlayGamesManager>.IsApplicationIsQuitting == false)
            {
                Singleton<DaGooglePlayGamesManager>.Instance.OnLoadAchievements -= OnHandleLoadGoogleAchievements;
            }
        }
    }

    /// <summary>
    /// An ordered chain of quest ids that starts at a quest with no requirement. Each later entry
    /// was appended because it requires a quest already in the chain.
    /// </summary>
    public class QuestGroupInfo
    {
        private readonly List<QuestID> m_questList;

        public QuestGroupInfo(QuestID questID, int groupIdx)
        {
            this.m_questList = new List<QuestID>();
            this.m_questList.Add(questID);
            this.RootQuestID = questID;
            // When the group is created, the root and the last quest are the same id. LasQuestID
            // then moves with each AddQuestInGroup.
            this.LasQuestID = questID;
            this.GroupIdx = groupIdx;
        }

        public QuestID RootQuestID { get; private set; }
        public QuestID LasQuestID { get; private set; }
        public int GroupIdx { get; private set; }

        public int QuestCount
        {
            get
            {
                if (m_questList == null)
                {
                    return 0;
                }

                return m_questList.Count;
            }
        }

        public bool IsContain(QuestID questID)
        {
            return m_questList.Contains(questID);
        }

        public void AddQuestInGroup(QuestID questID)
        {
            m_questList.Add(questID);
            LasQuestID = questID;
        }

        public List<QuestID> GetQuestList()
        {
            if (m_questList == null)
            {
                return null;
            }

            return m_questList;
        }

        /// <summary>
        /// Returns the id stored right after the first match in insertion order. For example, with
        /// [A, B, C], asking for B gives C, while asking for C or an id not in the list gives
        /// QuestID.None.
        /// </summary>
        public QuestID GetNextQuest(QuestID questId)
        {
            if (m_questList == null)
            {
                return QuestID.None;
            }

            bool isRescAfter = false;
            foreach (QuestID questData in m_questList)
            {
                if (isRescAfter)
                {
                    return questData;
                }

                if (questData == questId)
                {
                    isRescAfter = true;
                }
            }

            return QuestID.None;
        }
    }

    /// <summary>
    /// Groups the quest table into chains at load time and maps every grouped quest id to its group
    /// index.
    /// </summary>
    public class QuestGroupStorage
    {
        /// <summary>
        /// Maps a group index, counted from 0 in table order, to its group.
        /// </summary>
        private Dictionary<int, QuestGroupInfo> m_questGroupInfoDictionary = new Dictionary<int, QuestGroupInfo>();
        /// <summary>
        /// Maps a quest id to the index of the group that holds it.
        /// </summary>
        private Dictionary<QuestID, int> m_questGroupDictionary = new Dictionary<QuestID, int>();

        public QuestGroupStorage()
        {
        }

        /// <summary>
        /// Rebuilds both maps from GameData.QuestDataList. Calling it again discards the previous
        /// grouping.
        /// </summary>
        public void Initialize()
        {
            m_questGroupInfoDictionary.Clear();
            m_questGroupDictionary.Clear();
            QuestData[] questDatas = Singleton<GameData>.Instance.QuestDataList;
            if (questDatas == null)
            {
                return;
            }

            if (questDatas.Length == 0)
            {
                return;
            }

            int groupIdx = 0;
            for (int idx = 1; idx < questDatas.Length; ++idx) // 테이블의 None 건너뜀.
            {
                QuestData questData = questDatas[idx];
                if (questData == null)
                {
                    continue;
                }

                // A quest with no requirement starts a new group. For example, with Q1 (no
                // requirement), Q2 (requires Q1) and Q3 (no requirement), Q1 and Q2 form group 0
                // and Q3 forms group 1.
                if (questData.RequireQuest == QuestID.None)
                {
                    m_questGroupInfoDictionary.Add(groupIdx, new QuestGroupInfo(questData.ID, groupIdx));
                    m_questGroupDictionary.Add(questData.ID, groupIdx);
                    ++groupIdx;
                }
                else
                {
                    // A required quest is found only if it appears earlier in the table. Otherwise
                    // the error is reported and this quest stays out of every group.
                    QuestGroupInfo questGroupInfo = GetQuestGroupInfo(questData.RequireQuest);
                    if (questGroupInfo == null)
                    {
                        DalnoTix.LogErrorFormat(false, "not found RequireQuest - QuestId : {0}, ReqQuestId : {1}", questData.ID,
                            questData.RequireQuest);
                    }
                    else
                    {
                        questGroupInfo.AddQuestInGroup(questData.ID);
                        // Dictionary.Add throws on a repeated quest id, so each id may appear only
                        // once in the table.
                        m_questGroupDictionary.Add(questData.ID, questGroupInfo.GroupIdx);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for a quest id that was never grouped.
        /// </summary>
        public QuestGroupInfo GetQuestGroupInfo(QuestID questID)
        {
            if (!m_questGroupDictionary.ContainsKey(questID))
            {
                return null;
            }

            int groupIdx = m_questGroupDictionary[questID];
            m_questGroupInfoDictionary.TryGetValue(groupIdx, out QuestGroupInfo value);
            return value;
        }

        /// <summary>
        /// Returns the first id of each group as a lazy sequence that reads the dictionary each
        /// time it is enumerated.
        /// </summary>
        public IEnumerable<QuestID> GetRootQuestIds()
        {
            return m_questGroupInfoDictionary.Values.Select(questGroupInfo => questGroupInfo.RootQuestID);
        }
    }

    /// <summary>
    /// 보유한 퀘스트 데이터 정보
    /// </summary>
    public class QuestInfo
    {
        public const int MaxConditionCount = 3; //최대 조건 갯수 (서버랑 약속된 숫자)
        public const int MaxRewardCount = 2; //최대 보상 갯수 (서버랑 약속된 숫자)

        /// <summary>
        /// Builds up to three conditions and two rewards from the quest table row, then applies the
        /// server state. An unknown id leaves Data null with empty lists.
        /// </summary>
        public QuestInfo(int questID, ClientQuestState state, List<int> conditionValList)
        {
            this.QuestType = QuestType.Normal;
            m_cannotReqClear = false;
            Data = Singleton<GameData>.Instance.GetQuestData((QuestID) questID);
            if (Data != null && Data.ID != QuestID.None)
            {
                // Slots whose condition id is None are skipped, so Conditions holds only the used
                // slots in order. For example, slots 1 and 3 set gives a two-entry list.
                if (Data.ConditionId01 != MissionConditionID.None)
                {
                    m_missionConditionList.Add(new MissionCondition(Data.ConditionId01, Data.ConditionParam01, Data.ConditionValue01,
                        Data.ConditionText01));
                }

                if (Data.ConditionId02 != MissionConditionID.None)
                {
                    m_missionConditionList.Add(new MissionCondition(Data.ConditionId02, Data.ConditionParam02, Data.ConditionValue02,
                        Data.ConditionText02));
                }

                if (Data.ConditionId03 != MissionConditionID.None)
                {
                    m_missionConditionList.Add(new MissionCondition(Data.ConditionId03, Data.ConditionParam03, Data.ConditionValue03,
                        Data.ConditionText03));
                }

                // A reward slot needs both a type and a positive count, the same rule
                // WeeklyMissionInfo uses.
                if (Data.RewardType01 != ItemType.None && Data.RewardNum01 > 0)
                {
                    m_rewardInfoList.Add(new RewardInfo(Data.RewardType01, Data.RewardId01, Data.RewardNum01));
                }

                if (Data.RewardType02 != ItemType.None && Data.RewardNum02 > 0)
                {
                    m_rewardInfoList.Add(new RewardInfo(Data.RewardType02, Data.RewardId02, Data.RewardNum02));
                }
            }
            else
            {
                Data = null;
                DalnoTix.LogError("Failed QuestInfo Constructor : not found QuestData (" + questID + ")");
            }

            Refresh(state, conditionValList);
        }
        
        public QuestData Data { get; private set; }
        public QuestType QuestType { get; private set; }
        /// <summary>
        /// Falls back to QuestID.None cast to int when the table row is missing.
        /// </summary>
        public int ID { get { return (int)(Data != null ? Data.ID : QuestID.None); } }
        public StringID TitleStringID { get { return this.Data != null ? Data.QuestTitle : StringID.None; } }
        public bool IsMainQuest {  get { return Data != null && Data.MainYn; } }
        /// <summary>
        /// Set by Refresh, AcceptQuest and CloseQuest. CheckReqClear may then override it between
        /// Open and NotOpen.
        /// </summary>
        public ClientQuestState State { get; private set; }
        
        public List<MissionCondition> Conditions { get { return this.m_missionConditionList; } }
        private readonly List<MissionCondition> m_missionConditionList = new List<MissionCondition>(MaxConditionCount);
        public List<RewardInfo> RewardInfos { get { return m_rewardInfoList; } }
        private readonly List<RewardInfo> m_rewardInfoList = new List<RewardInfo>(MaxRewardCount);

        /// <summary>
        /// 서버로부터 받은 퀘스트 정보로 갱신합니다.
        /// </summary>
        public void Refresh(ClientQuestState state, List<int> conditionValList, bool isNotify = false)
        {
            // The server state is always applied first, so any hold from CheckReqClear is worked
            // out again on each refresh.
            State = state;
            if(conditionValList != null)
            {
                for (int idx = 0; idx < conditionValList.Count; ++idx)
                {
                    // Values are matched to conditions by position. Extra values are ignored: with
                    // two conditions and values [5, 3, 9], the 9 is dropped.
                    if(idx >= m_missionConditionList.Count)
                        break;
                    // The notice UI is triggered only when this is a notify refresh and the
                    // condition's Refresh returns true.
                    if (m_missionConditionList[idx].Refresh(conditionValList[idx]) && isNotify)
                        Singleton<QuestController>.Instance.RefreshQuestMissionCondition(this.ID, m_missionConditionList[idx]);
                }
            }
            else
            {
                // A null list sets every condition back to 0, as GiveUpQuest and newly opened link
                // quests rely on.
                foreach (var missionCon in m_missionConditionList)
                    missionCon.Refresh(0);
            }

            CheckReqClear();
        }

        public void AcceptQuest()
        {
            State = ClientQuestState.Accept;
        }

        public void CloseQuest()
        {
            State = ClientQuestState.Close;
        }

        /// <summary>
        /// 선행조건이 충족되는지 체크함
        /// </summary>
        public void CheckReqClear()
        {
            // Quests with no required dungeon, or with no table row, keep the state they were
            // given.
            if (Data == null || Data.RequireClear == DungeonID.None)
            {
                return;
            }

            // If the scenario world has no state for the required dungeon, nothing changes.
            DungeonStateInfo stateInfo = Singleton<WorldInfoManager>.Instance.ScenarioWorld.GetDungeonStateInfo(Data.RequireClear);
            if (stateInfo == null)
            {
                return;
            }

            switch (State)
            {
                // A quest the server reports as Open is held at NotOpen while the dungeon is
                // uncleared, and m_cannotReqClear records that this method did it.
                case ClientQuestState.Open:
                {
                    if (!stateInfo.IsClear)
                    {
                        m_cannotReqClear = true;
                        State = ClientQuestState.NotOpen;
                    }
                }
                    break;
                case ClientQuestState.NotOpen:
                {
                    // Only a quest this method held back is released. A quest the server itself
                    // sent as NotOpen stays NotOpen even after the clear. Releasing it raises
                    // OnActionAddNewOpenQuest through the controller.
                    if (stateInfo.IsClear && m_cannotReqClear)
                    {
                        State = ClientQuestState.Open;
                        Singleton<QuestController>.Instance.OnNewOpenQuest(this);
                        m_cannotReqClear = false;
                    }
                }
                    break;
            }
        }
        /// <summary>
        /// True only between the hold in the Open case and the release in the NotOpen case of
        /// CheckReqClear.
        /// </summary>
        private bool m_cannotReqClear;

        Timer m_activeTimer = new Timer();

        /// <summary>
        /// Scans the reward list, which has at most two entries, and returns true at the first
        /// reward whose type matches.
        /// </summary>
        public bool IsRewardInclude(ItemType itemType)
        {
            foreach (RewardInfo rewardInfo in this.RewardInfos)
            {
                if (rewardInfo.RewardType == itemType)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
