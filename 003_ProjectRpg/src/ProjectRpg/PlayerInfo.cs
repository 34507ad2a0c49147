/*
 * Singleton holding the logged-in player's account, currencies, points and attendance state.
 * Server packets fill it, and response handlers keep it current. Most numbers live in
 * SecureInteger fields behind properties whose private setters raise a matching event. The Gold
 * and Cash setters also log Firebase deltas. Initialzie picks the market and subscribes to
 * GameRequest responses. It also wires the action-point and arena-ticket charge updaters in a
 * loop: setting a point notifies its updater, and an updater's charge tick adds one to that point.
 */
using System;
using UnityEngine;
using Protocol;

namespace ProjectRpg
{
    public class PlayerInfo : Singleton<PlayerInfo>
    {
        /// <summary>
        /// Each stat is kept in a SecureInteger keyed by its own SecureID. The properties below
        /// read and write it only through GetValue and SetValue.
        /// </summary>
        private SecureInteger m_secureLevel = new SecureInteger(SecureID.PlayerInfoLevel);
        private SecureInteger m_secureExp = new SecureInteger(SecureID.PlayerInfoExp);
        private SecureInteger m_secureGold = new SecureInteger(SecureID.PlayerInfoGold);
        private SecureInteger m_secureCash = new SecureInteger(SecureID.PlayerInfoCash);
        private SecureInteger m_secureActionPoint = new SecureInteger(SecureID.PlayerInfoActionPoint);
        private SecureInteger m_secureFriendshipPoint = new SecureInteger(SecureID.PlayerInfoFriendshipPoint);
        private SecureInteger m_secureHonorPoint = new SecureInteger(SecureID.PlayerInfoHonorPoint);
        private SecureInteger m_secureGuildShopPoint = new SecureInteger(SecureID.PlayerInfoGuildShopPoint);
        private SecureInteger m_secureArenaScore = new SecureInteger(SecureID.PlayerInfoArenaScore);
        private SecureInteger m_secureArenaRanking = new SecureInteger(SecureID.PlayerInfoArenaRanking);
        private SecureInteger m_secureArenaTicket = new SecureInteger(SecureID.PlayerInfoArenaTicket);
        private SecureInteger m_secureUserClass = new SecureInteger(SecureID.PlayerInfoUserClass);
        private SecureInteger m_secureAttendanceDay = new SecureInteger(SecureID.PlayerInfoAttendanceDay);
        private SecureInteger m_secureAcademySp = new SecureInteger(SecureID.PlayerInfoAcademySp);

        /// <summary>
        /// Checks both values against string.Empty only. SetAccount assigns whatever it receives,
        /// including input it logs as missing.
        /// </summary>
        public bool IsExistAccount { get { return AccountID != string.Empty && AccountKey != string.Empty; } }
        public string AccountID { get; set; }
        public string AccountKey { get; set; }
        private string m_nickname;

        /// <summary>
        /// The two charge updaters are owned here. SetupEventHandlers ties them to the ActionPoint
        /// and ArenaTicket setters, and Update advances them.
        /// </summary>
        private ActionPointChargeUpdater m_actionPointChargeUpdater = new ActionPointChargeUpdater();
        private ArenaTicketChargeUpdater m_arenaTicketChargeUpdater = new ArenaTicketChargeUpdater();

        public PelrilioMarket MarketType { get; private set; }
        public long PlayerUid { get; private set; }
        public string Nickname
        {
            get
            {
                return m_nickname;
            }
            private set
            {
                m_nickname = value;
                // Raised on every assignment, including one that leaves the name unchanged.
                if (OnActionSetNickname != null)
                    OnActionSetNickname(m_nickname);
            }
        }
        public int Level
        {
            get { return m_secureLevel.GetValue(); }
            private set
            {
                // isUp is computed before SetValue because the Level getter reads the stored
                // value. The event fires only on a rise, so a lowered level never reaches the
                // action-point updater's OnChangeLevel and its maximum is not recomputed.
                bool isUp = value > Level;
                m_secureLevel.SetValue(value);
                if (OnActionSetLevel != null && isUp)
                    OnActionSetLevel(value);
            }
        }
        public int Exp
        {
            get { return m_secureExp.GetValue(); }
            private set
            {
                m_secureExp.SetValue(value);
                if (OnActionSetExp != null)
                    OnActionSetExp(value);
            }
        }
        public int Gold
        {
            get { return m_secureGold.GetValue(); }
            private set
            {
                // Nothing is logged while the stored gold reads 0 or the new value is equal to it.
                // Example: going from 500 to 350 gives a delta of -150, logged as GOLD_CHANGED and
                // TOTAL_GOLD_SPEND with -150.
                if (m_secureGold.GetValue() != 0 && m_secureGold.GetValue() != value)
                {
                    var deltaGold = value - m_secureGold.GetValue();
                    var param = new Firebase.Analytics.Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterValue, deltaGold);
                    Firebase.Analytics.FirebaseAnalytics.LogEvent("GOLD_CHANGED", param);

                    if (deltaGold > 0)
                    {
                        Firebase.Analytics.FirebaseAnalytics.LogEvent("TOTAL_GOLD_GAIN", param);
                    }
                    else if (deltaGold < 0)
                    {
                        Firebase.Analytics.FirebaseAnalytics.LogEvent("TOTAL_GOLD_SPEND", param);
                    }
                }
                // The value is stored and the event raised in every case, including the cases
                // where logging was skipped.
                m_secureGold.SetValue(value);
                if (OnActionSetGold != null)
                    OnActionSetGold(value);
            }
        }
        public int Cash
        {
            get { return m_secureCash.GetValue(); }
            private set
            {
                // Same rule as Gold under RUBY event names. Example: going from 100 to 130 logs
                // +30 as RUBY_CHANGED and TOTAL_RUBY_GAIN.
                if (m_secureCash.GetValue() != 0 && m_secureCash.GetValue() != value)
                {
                    var deltaCash = value - m_secureCash.GetValue();
                    var param = new Firebase.Analytics.Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterValue, deltaCash);
                    Firebase.Analytics.FirebaseAnalytics.LogEvent("RUBY_CHANGED", param);

                    if (deltaCash > 0)
                    {
                        Firebase.Analytics.FirebaseAnalytics.LogEvent("TOTAL_RUBY_GAIN", param);
                    }
                    else if (deltaCash < 0)
                    {
                        Firebase.Analytics.FirebaseAnalytics.LogEvent("TOTAL_RUBY_SPEND", param);
                    }
                }
                m_secureCash.SetValue(value);
                if (OnActionSetCash != null)
                    OnActionSetCash(value);
            }
        }
        public int ActionPoint
        {
            get { return m_secureActionPoint.GetValue(); }
            private set
            {
                // OnActionSetActionPoint is subscribed by the updater's OnChangePoint, so every
                // assignment tells the updater the new count. That includes the +1 from a charge
                // tick.
                m_secureActionPoint.SetValue(value);
                if (OnActionSetActionPoint != null)
                    OnActionSetActionPoint(value);
            }
        }
        public int FriendshipPoint
        {
            get { return m_secureFriendshipPoint.GetValue(); }
            private set
            {
                m_secureFriendshipPoint.SetValue(value);
                if (OnActionSetFriendshipPoint != null)
                    OnActionSetFriendshipPoint(value);
            }
        }
        public int HonorPoint
        {
            get { return m_secureHonorPoint.GetValue(); }
            private set
            {
                m_secureHonorPoint.SetValue(value);
                if (OnActionSetHonorPoint != null)
                    OnActionSetHonorPoint(value);
            }
        }
        public int GuildShopPoint
        {
            get { return m_secureGuildShopPoint.GetValue(); }
            private set
            {
                m_secureGuildShopPoint.SetValue(value);
                if (OnActionSetGuildShopPoint != null)
                    OnActionSetGuildShopPoint(value);
            }
        }
        public int ArenaScore
        {
            get { return m_secureArenaScore.GetValue(); }
            private set
            {
                m_secureArenaScore.SetValue(value);
                if (OnActionSetArenaScore != null)
                    OnActionSetArenaScore(value);
            }
        }
        public int ArenaRanking
        {
            get { return m_secureArenaRanking.GetValue(); }
            private set
            {
                m_secureArenaRanking.SetValue(value);
                if (OnActionSetArenaRanking != null)
                    OnActionSetArenaRanking(value);
            }
        }
        public int ArenaTicket
        {
            get { return m_secureArenaTicket.GetValue(); }
            private set
            {
                // Every assignment, including the +1 from a charge tick, reaches the arena-ticket
                // updater's OnChangePoint.
                m_secureArenaTicket.SetValue(value);
                if (OnActionSetArenaTicket != null)
                    OnActionSetArenaTicket(value);
            }
        }
        public int AcademySp
        {
            get { return m_secureAcademySp.GetValue(); }
            private set
            {
                m_secureAcademySp.SetValue(value);
                if (OnActionSetAcademySp != null)
                    OnActionSetAcademySp(value);
            }
        }
        /// <summary>
        /// UserClass and AttendanceDay are stored without raising any event, unlike the point
        /// properties.
        /// </summary>
        public UserClass UserClass
        {
            get { return (UserClass)m_secureUserClass.GetValue(); }
            private set
            {
                m_secureUserClass.SetValue((int)value);
            }
        }
        public int AttendanceDay
        {
            get { return m_secureAttendanceDay.GetValue(); }
            private set
            {
                m_secureAttendanceDay.SetValue(value);
            }
        }
        public bool IsRecvableAttendanceReward { get; private set; }
        /// <summary>
        /// Both remain times are read from the updaters and not stored here.
        /// </summary>
        public TimeSpan ApFreeChargeRemainTime { get { return m_actionPointChargeUpdater.FreeChargeRemainTime; } }
        public TimeSpan ArenaTicketFreeChargeRemainTime { get { return m_arenaTicketChargeUpdater.FreeChargeRemainTime; } }

        /// <summary>
        /// Day of the month, set in Initialzie and moved forward by IsChangedDay. It stays 0 until
        /// Initialzie runs.
        /// </summary>
        private int m_day;
        public int Day { get { return m_day; } }
        public int NoticeSeq { get; private set; }
        public int NewUserAttendanceDay { get; private set; }
        public bool IsRecvableNewUserAttendanceReward { get; private set; }
        public bool IsUseNewUserAttendance { get; private set; }
        public int CommunityType { get; private set; }
        public DateTime CreateTime { get; private set; }

        public event System.Action<string> OnActionSetNickname;
        public event System.Action<int> OnActionSetLevel;
        public event System.Action<int> OnActionSetExp;
        public event System.Action<int> OnActionSetGold;
        public event System.Action<int> OnActionSetCash;
        public event System.Action<int> OnActionSetActionPoint;
        public event System.Action<int> OnActionSetFriendshipPoint;
        public event System.Action<int> OnActionSetHonorPoint;
        public event System.Action<int> OnActionSetGuildShopPoint;
        public event System.Action<int> OnActionSetArenaTicket;
        public event System.Action<int> OnActionSetArenaScore;
        public event System.Action<int> OnActionSetArenaRanking;
        public event System.Action<int> OnActionSetAcademySp;
        public event System.Action<PacketResultCode> OnActionNickNameChangeResult;
        public event System.Action OnActionNoticeOpenSecretDungeon;

        public TimeSpan BaseUtcOffset { get; private set; } //ex> 대한민국 : +9:00, 일본 : +09:00, ...
        public ReviewState ReviewState { get; private set; }

        private bool m_isInitialized = false;

        /// <summary>
        /// Created with the singleton and exposed read-only. CheckAndRefreshWorldClearReward
        /// records cleared dungeons through it.
        /// </summary>
        private readonly WorldClearRewardManager m_worldClearRewardManager = new WorldClearRewardManager();
        public WorldClearRewardManager WorldClearRewardMgr { get { return m_worldClearRewardManager; } }

        /// <summary>
        /// The guard makes repeated calls do nothing. Subscribing twice would run every response
        /// handler twice and add two points per charge tick.
        /// </summary>
        public void Initialzie()
        {
            if (m_isInitialized)
                return;

            // Android is the fallback for any platform type other than the three checked below.
            MarketType = PelrilioMarket.Android;

            if (BuildConfig.inst.platformType == PLATFORM_TYPE.GOOGLE)
                MarketType = PelrilioMarket.Android;
            else if (BuildConfig.inst.platformType == PLATFORM_TYPE.MYCARD)
                MarketType = PelrilioMarket.MyCard;
            else if (BuildConfig.inst.platformType == PLATFORM_TYPE.APPLE)
                MarketType = PelrilioMarket.iOS;

            SetupEventHandlers();

            m_isInitialized = true;

            // Seeds the day that IsChangedDay compares with.
            m_day = DateTime.Today.Day;
        }

        public void SetAccount(string id, string key)
        {
            // Missing input is only logged, and both values are still assigned below.
            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(key))
            {
                DalnoTix.LogError(string.Format("error set accout : id({0})", id));
            }

            AccountID = id;
            AccountKey = key;
        }

        /// <summary>
        /// Setters run in this order, and each raises its event. Level goes first, so a level rise
        /// recomputes the action-point maximum before ActionPoint is assigned and its updater is
        /// notified. Each free-charge remain time is passed to its updater right after that
        /// updater's point value.
        /// </summary>
        public void SetPlayerInfo(PkPlayerInfo pkPlayerInfo)
        {
            Level = pkPlayerInfo.Lv;
            Exp = pkPlayerInfo.Exp;
            Gold = pkPlayerInfo.Gold;
            Cash = pkPlayerInfo.Cash;
            ActionPoint = pkPlayerInfo.Ap;
            FriendshipPoint = pkPlayerInfo.FriendshipPoint;
            HonorPoint = pkPlayerInfo.HonorPoint;
            GuildShopPoint = pkPlayerInfo.GuildShopPoint;
            m_actionPointChargeUpdater.SetFreeChargeTime(pkPlayerInfo.ApFreeChargeRemainTime);
            ArenaTicket = pkPlayerInfo.ArenaTicket;
            // The arena-ticket maximum is fixed at 10, the same cap OnEventChargeArenaTicket
            // checks.
            m_arenaTicketChargeUpdater.SetMaxArenaTicket(10);
            m_arenaTicketChargeUpdater.SetFreeChargeTime(pkPlayerInfo.ArenaTicketFreeChargeRemainTime);
            AcademySp = pkPlayerInfo.Sp;
            // Free cash and gold charge counts and remain times are forwarded to
            // VillageInfoManager rather than stored here.
            VillageInfoManager.Instance.SetFreeChargeCash(pkPlayerInfo.FreeChargeCashNum, pkPlayerInfo.MaxFreeChargeCashRemainTime);
            VillageInfoManager.Instance.SetFreeChargeGold(pkPlayerInfo.FreeChargeGoldNum, pkPlayerInfo.MaxFreeChargeGoldRemainTime);
        }

        /// <summary>
        /// Login-time fill, in this order: identity fields, then server time, then the short
        /// SetPlayerInfo overload, then Firebase user properties.
        /// </summary>
        public void SetPlayerInfo(string nickname, PkPlayerInfo pkPlayerInfo, UserClass userClass, DateTime createTime, DateTime serverTime, TimeSpan baseUtcOffset, ReviewState reviewState, int noticeSeq, int communityType, long playerUid)
        {
            Nickname = nickname;
            UserClass = userClass;
            CreateTime = createTime;
            BaseUtcOffset = baseUtcOffset;
            ReviewState = reviewState;
            NoticeSeq = noticeSeq;
            CommunityType = communityType;
            PlayerUid = playerUid;

            // Server time is refreshed before the nested call passes the remain times to the
            // charge updaters.
            ServerTime.Instance.RefreshServerTime(serverTime);
            SetPlayerInfo(pkPlayerInfo);

            // The properties are read after the setters above, so they report the values just
            // loaded. The nickname also serves as the Firebase user id.
            Firebase.Analytics.FirebaseAnalytics.SetUserId(Nickname);
            Firebase.Analytics.FirebaseAnalytics.SetUserProperty("USER_NAME", Nickname);
            Firebase.Analytics.FirebaseAnalytics.SetUserProperty("USER_LEVEL", Level.ToString());
            Firebase.Analytics.FirebaseAnalytics.SetUserProperty("GOLD", Gold.ToString());
            Firebase.Analytics.FirebaseAnalytics.SetUserProperty("RUBY", Cash.ToString());
            Firebase.Analytics.FirebaseAnalytics.SetUserProperty("ACTION_POINT", ActionPoint.ToString());
            Firebase.Analytics.FirebaseAnalytics.SetUserProperty("HONOR_POINT", HonorPoint.ToString());
            Firebase.Analytics.FirebaseAnalytics.SetUserProperty("GUILD_SHOP_POINT", GuildShopPoint.ToString());
            Firebase.Analytics.FirebaseAnalytics.SetUserProperty("ARENA_TICKET", ArenaTicket.ToString());
            Firebase.Analytics.FirebaseAnalytics.SetUserProperty("ACADEMY_SP", AcademySp.ToString());
        }

        public void SetPlayerAttendanceInfo(int attendanceDay, bool isRecvableAttendanceReward, int newUserAttendanceDay, bool isRecvableNewAttendanceReward, bool isUseNewUserAttendance)
        {
            // No events are raised for any of these attendance values.
            AttendanceDay = attendanceDay;
            IsRecvableAttendanceReward = isRecvableAttendanceReward;

            NewUserAttendanceDay = newUserAttendanceDay;
            IsRecvableNewUserAttendanceReward = isRecvableNewAttendanceReward;
            IsUseNewUserAttendance = isUseNewUserAttendance;
        }

        /// <summary>
        /// The point is set first, which notifies the updater through the setter's event. Then its
        /// free-charge time is replaced.
        /// </summary>
        public void SetupApFreeChargeTime(int actionPoint, TimeSpan freeChargeRemainTime)
        {
            ActionPoint = actionPoint;
            m_actionPointChargeUpdater.SetFreeChargeTime(freeChargeRemainTime);
        }

        public void SetupArenaTicketFreeChargeTime(int arenaTicket, TimeSpan freeChargeRemainTime)
        {
            ArenaTicket = arenaTicket;
            m_arenaTicketChargeUpdater.SetFreeChargeTime(freeChargeRemainTime);
        }

        public void SetRewardResult(PkRewardResultInfo pkRewardResultInfo)
        {
            // Each part of a reward result is optional: a null part is skipped, and a null result
            // changes nothing.
            if (pkRewardResultInfo == null) return;

            // Goes through the short SetPlayerInfo overload, so currency setters log analytics and
            // raise events just as at login.
            if (pkRewardResultInfo.UpdatePlayerInfo != null)
                SetPlayerInfo(pkRewardResultInfo.UpdatePlayerInfo);

            if (pkRewardResultInfo.UpdateItemInfoList != null)
                ItemInventory.Instance.UpdateItems(pkRewardResultInfo.UpdateItemInfoList);

            if (pkRewardResultInfo.NewCharacterInfoList != null)
                GameCharacterManager.Instance.AddToInventory(pkRewardResultInfo.NewCharacterInfoList, true);

            if (pkRewardResultInfo.NewEquipItemInfoList != null)
                EquipmentController.Instance.AddEquipmentInfos(pkRewardResultInfo.NewEquipItemInfoList, true);

            if (pkRewardResultInfo.UpdateBuffItemInfoList != null)
                GameEventManager.Instance.UpdateBuffItemInfoList(pkRewardResultInfo.UpdateBuffItemInfoList);
        }

        public void CheckAndRefreshWorldClearReward(DungeonID clearDungeonID, PkCharacterInfo characterInfo)
        {
            WorldClearRewardMgr.UpdateReceivedRewardId(clearDungeonID);

            if (characterInfo != null)
                GameCharacterManager.Instance.AddToInventory(characterInfo, true);
        }

        public void SetPlayerMoney(ItemType itemType, int value)
        {
            // Only these five types are applied. Any other ItemType, including friendship points
            // and arena tickets, is ignored without a log.
            switch (itemType)
            {
                case ItemType.Gold: Gold = value; break;
                case ItemType.HonorPoint: HonorPoint = value; break;
                case ItemType.Cash: Cash = value; break;
                case ItemType.AcademySp: AcademySp = value; break;
                case ItemType.GuildShopPoint: GuildShopPoint = value; break;
            }
        }

        /// <summary>
        /// These one-line setters route through the private property setters, so analytics and
        /// events fire just as for packet updates.
        /// </summary>
        public void SetCash(int cash)
        {
            Cash = cash;
        }

        public void SetGold(int gold)
        {
            Gold = gold;
        }

        public void SetFriendShipPoint(int point)
        {
            FriendshipPoint = point;
        }

        public void SetHonorPoint(int point)
        {
            HonorPoint = point;
        }

        public void SetArenaRanking(int ranking)
        {
            ArenaRanking = ranking;
        }

        public void SetArenaScore(int score)
        {
            ArenaScore = score;
        }

        public void SetAcademySp(int sp)
        {
            AcademySp = sp;
        }

        /// <summary>
        /// Compares only the day of month, so the same date in another month counts as unchanged.
        /// m_day is moved to the new day when a change is found, so only the first call after the
        /// change returns true.
        /// </summary>
        public bool IsChangedDay()
        {
            int today = DateTime.Today.Day;
            // Example: with m_day at 14 and today the 15th, the call returns true and stores 15. A
            // second call on the same day returns false.
            bool result = m_day != today;

            if (result)
                m_day = today;

            return result;
        }

        public void SetAttendanceDay(int attendanceDay)
        {
            AttendanceDay = attendanceDay;
        }

        public void SetNewUserAttendanceDay(int attendanceDay)
        {
            NewUserAttendanceDay = attendanceDay;
        }

        /// <summary>
        /// Both confirm methods only clear the local flag. No request is sent.
        /// </summary>
        public void ConfirmLoginReward()
        {
            IsRecvableAttendanceReward = false;
        }

        public void ConfirmNewLoginReward()
        {
            IsRecvableNewUserAttendanceReward = false;
        }

        public bool ReqChangeNickName(string nickName)
        {
            // The return value says whether GameRequest took the request. Nickname changes only
            // when OnResChangeNickname gets a successful result.
            var req = new PkReqChangeNickname();
            req.Nickname = nickName;
            return GameRequest.Instance.ChangeNickname(req);
        }

        public void RefreshMaxAp()
        {
            // Calls OnChangeLevel directly, so the maximum is recomputed even when the level has
            // not risen. The Level setter's event does not do this.
            m_actionPointChargeUpdater.OnChangeLevel(Level);
        }

        public int GetMaxActionPoint()
        {
            // Level-based maximum from GameData plus the village bonus.
            // ActionPointChargeUpdater.RefreshMaxCount uses this as its cap.
            return GameData.Instance.GetMaxFreeAp(Level) + VillageInfoManager.Instance.GetAddMaxFreeAp();
        }

        public void ReqUpdateReviewState(bool isOk)
        {
            // ReviewState changes locally before the request is queued. On success,
            // OnResUpdateReviewState overwrites it with the server's State.
            var newReviewState = isOk ? ReviewState.ReviewStateOk : ReviewState.ReviewStateNext;
            ReviewState = newReviewState;
            GameRequest.Instance.EnqueueRequest<PkReqUpdateReviewState>(GameRequest.Instance.UpdateReviewState, new PkReqUpdateReviewState() { State = newReviewState });
        }

        private void SetupEventHandlers()
        {
            GameRequest.Instance.OnResSyncCharge += OnResSyncCharge;
            GameRequest.Instance.OnResPlayerRefreshInfo += OnResPlayerRefreshInfo;
            GameRequest.Instance.OnNotifyInfo += OnHandleNotifyInfo;
            GameRequest.Instance.OnResDeleteAccount += OnResDeleteAccount;
            GameRequest.Instance.OnResChangeNickname += OnResChangeNickname;
            GameRequest.Instance.OnResUpdateReviewState += OnResUpdateReviewState;

            // This forms a loop. The updater's charge tick raises OnActionChargePoint, the handler
            // increments the point, and the setter raises OnActionSetActionPoint, which calls the
            // updater's OnChangePoint with the new count.
            OnActionSetActionPoint += m_actionPointChargeUpdater.OnChangePoint;
            OnActionSetLevel += m_actionPointChargeUpdater.OnChangeLevel;
            m_actionPointChargeUpdater.OnActionChargePoint += OnEventChargeActionPoint;

            // Arena tickets use the same loop, but there is no level hook, because their cap is
            // fixed.
            OnActionSetArenaTicket += m_arenaTicketChargeUpdater.OnChangePoint;
            m_arenaTicketChargeUpdater.OnActionChargePoint += OnEventChargeArenaTicket;
        }

        private void OnResSyncCharge(PkResSyncCharge pkResSyncCharge)
        {
            var result = pkResSyncCharge.Result;
            // On failure only an error is logged. Local points and remain times stay as they were.
            if (result != PacketResultCode.SUCCESS)
            {
                DalnoTix.LogError("Failed SyncAp - ResultCode : " + pkResSyncCharge.Result);
            }
            else
            {
                // Server time is refreshed before the remain times are applied, the same order as
                // at login.
                ProjectRpg.ServerTime.Instance.RefreshServerTime(pkResSyncCharge.ServerTime);
                ActionPoint = pkResSyncCharge.Ap;
                m_actionPointChargeUpdater.SetFreeChargeTime(pkResSyncCharge.ApRemainTime);
                ArenaTicket = pkResSyncCharge.ArenaTicket;
                m_arenaTicketChargeUpdater.SetFreeChargeTime(pkResSyncCharge.ArenaTicketRemainTime);
            }
        }

        private void OnResPlayerRefreshInfo(PkResPlayerRefreshInfo pkResPlayerRefreshInfo)
        {
            // The quest check at the end of this handler runs whether or not the result was
            // SUCCESS.
            var result = pkResPlayerRefreshInfo.Result;
            if (result != PacketResultCode.SUCCESS)
            {
                DalnoTix.LogError("Failed PkResPlayerRefreshInfo - ResultCode : " + pkResPlayerRefreshInfo.Result);
            }
            else
            {
                ServerTime.Instance.RefreshServerTime(pkResPlayerRefreshInfo.ServerTime);
                FriendManager.Instance.RefreshInfo(pkResPlayerRefreshInfo.FriendRequestNum);
                MailController.Instance.RefreshInfo(pkResPlayerRefreshInfo.MailNum);
                GuildManager.Instance.RefreshUIInfo(pkResPlayerRefreshInfo.GuildJoinRequestNum, pkResPlayerRefreshInfo.CompleteGuildMissionNum);
                GuildManager.Instance.SetGuildDungeonWeeklyResultInfo(pkResPlayerRefreshInfo.GuildDungeonWeeklyResultInfo);
                ArenaInfoManager.Instance.SetArenaRewardInfo(pkResPlayerRefreshInfo.ArenaRewardInfo);
                ArenaInfoManager.Instance.SetLastArenaDefenceUid(pkResPlayerRefreshInfo.LastArenaDefenceUid);
                WorldInfoManager.Instance.SetOpenEventDungeonInfoList(pkResPlayerRefreshInfo.EventDungeonList);
                NoticeSeq = pkResPlayerRefreshInfo.NoticeSeq;

                // The secret-dungeon notice fires only when the count is positive and something is
                // subscribed.
                if (pkResPlayerRefreshInfo.SecretDungeonNum > 0
                    && null != OnActionNoticeOpenSecretDungeon)
                {
                    OnActionNoticeOpenSecretDungeon();
                }
            }
            // 퀘스트 갱신
            QuestController.Instance.CheckMissionReqClearDungeon();
        }

        private void OnHandleNotifyInfo(PkNotifyInfo pkNotifyInfo)
        {
            // Every field of the notification is optional. Null lists and non-positive counts are
            // skipped, so a packet can carry any subset.
            if (pkNotifyInfo.UpdateQuestList != null)
                QuestController.Instance.OnNotifyQuestInfo(pkNotifyInfo.UpdateQuestList);

            if (pkNotifyInfo.ScenarioId > 0)
                ScenarioManager.Instance.OnHandleResNotifyScenarioInfo(pkNotifyInfo.ScenarioId);

            if (pkNotifyInfo.OpenBuildingIdList != null)
                VillageInfoManager.Instance.OnHandleResNotifyOpenBuildingInfo(pkNotifyInfo.OpenBuildingIdList);

            if (pkNotifyInfo.MoneyInfo != null)
                SetMoneyInfo(pkNotifyInfo.MoneyInfo);

            if (pkNotifyInfo.NewMailNum > 0)
                MailController.Instance.AddRefreshInfo(pkNotifyInfo.NewMailNum);

            if (pkNotifyInfo.UpdateBuffItemInfoList != null)
                GameEventManager.Instance.UpdateBuffItemInfoList(pkNotifyInfo.UpdateBuffItemInfoList);
        }

        private void SetMoneyInfo(PkMoneyInfo pkMoneyInfo)
        {
            // Cash is set before Gold, and each goes through its setter with analytics and events.
            SetCash(pkMoneyInfo.Cash);
            SetGold(pkMoneyInfo.Gold);
        }

        private void OnResDeleteAccount(PkResDeleteAccount pkResDeleteAccount)
        {
            // On success the game restarts. On failure, only the guild-master result code opens a
            // dialog here.
            if (NetEventErrorHandler.CheckPacketResult(pkResDeleteAccount.Result, pkResDeleteAccount.GetType().Name))
            {
                SystemErrorHandler.RestartGame(SystemErrorHandler.RestartMode.OnlyRestart);
            }
            else
            {
                if (pkResDeleteAccount.Result == PacketResultCode.FAIL_GUILD_MASTER_STOVE_RESET)
                {
                    UIManager.Instance.OpenSystemDialog(GameData.Instance.GetString(StringID.UiAlertGuildMasterStoveReset), null, UILayer.None);
                }
            }
        }

        private void OnResChangeNickname(PkResChangeNickname pkResChangeNickname)
        {
            // Nickname and Cash are taken from the response only on success. The result event is
            // raised either way, so subscribers also receive failure codes.
            if (NetEventErrorHandler.CheckPacketResult(pkResChangeNickname.Result, pkResChangeNickname.GetType().Name) == true)
            {
                Nickname = pkResChangeNickname.Nickname;
                Cash = pkResChangeNickname.Cash;
            }
            
            if (OnActionNickNameChangeResult != null)
                OnActionNickNameChangeResult(pkResChangeNickname.Result);
        }

        private void OnEventChargeActionPoint()
        {
            // A charge tick adds one point only while ActionPoint is below GameData's level
            // maximum. Example: at 29 of 30 it becomes 30, and the next tick leaves it at 30.
            var maxActionPoint = GameData.Instance.GetMaxFreeAp(Level);
            if (ActionPoint < maxActionPoint)
            {
                ++ActionPoint;
            }
        }

        private void OnEventChargeArenaTicket()
        {
            // Tickets work the same way against the fixed cap of 10 set in SetPlayerInfo.
            if(ArenaTicket < 10)
            {
                ++ArenaTicket;
            }
        }

        private void OnResUpdateReviewState(PkResUpdateReviewState pkResUpdateReviewState)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkResUpdateReviewState.Result, pkResUpdateReviewState.GetType().Name) == true)
                ReviewState = pkResUpdateReviewState.State;
        }

        private void Update()
        {
            // Advances the action-point updater first, then the arena-ticket updater.
            m_actionPointChargeUpdater.Update();
            m_arenaTicketChargeUpdater.Update();
        }

        public void OnApplicationFocus(bool focus)
        {
            // Goes on only when focus is lost, local push is enabled and at least one second of
            // action-point charging remains.
            if (focus == true)
                return;

            if (!Singleton<GameOptionInfo>.Instance.IsEnableGameLocalPush)
                return;

            var maxChargeRemainSeconds = m_actionPointChargeUpdater.GetMaxChargeRemainSeconds();
            if (maxChargeRemainSeconds < 1)
                return;

            var title = GameData.Instance.GetString(StringID.PushNoticeTitleText01);
            var content = GameData.Instance.GetString(StringID.PushNoticeContentText01);
        }
    }
}
