/*
 * Keeps the client's copy of the player's guild and the guild lists around it, and turns UI calls
 * into server requests through Singleton<GameRequest>. Req methods check what they can locally,
 * such as cooldowns and the member cap, and then send a packet. The response handlers subscribed
 * in OnEnable check each result with NetEventErrorHandler, update the dictionaries and fields, and
 * raise the OnAction events the UI listens to. Every guild-info response arrives on one handler,
 * so the m_isWait flags set by the request methods decide whether a reply is handled as the
 * dungeon view, a name search, the player's own guild or another guild. The own-guild reply
 * rebuilds members, applicants, sub-masters, the player's own rank, skills and missions in one
 * pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Firebase.Analytics;
using Protocol;

// 길드
namespace ProjectRpg
{
    public partial class GuildManager : Singleton<GuildManager>
    {
        public const int NeedTicketCountForGuildDungeon = 1;

        /// <summary>
        /// Zero means the player has no guild, which is what IsJoinedGuild tests. Besides
        /// Initialize and guild creation, it changes only in ClearGuildInfo and on a successful
        /// own-guild reply.
        /// </summary>
        private long m_guildUid;

        /// <summary>
        /// Guilds offered for joining, keyed by guild uid. Each recommend-list reply replaces the
        /// whole dictionary, and it loses an entry when the player applies to that guild.
        /// </summary>
        private readonly Dictionary<long, GuildInfo> m_recommendDictionary = new Dictionary<long, GuildInfo>();
        /// <summary>
        /// Guilds the player has applied to, keyed by guild uid. Any entry here makes
        /// IsReqjoinGuild true.
        /// </summary>
        private readonly Dictionary<long, GuildInfo> m_reqjoinGuildDictionary = new Dictionary<long, GuildInfo>();
        /// <summary>
        /// Current members keyed by player uid. Each own-guild reply rebuilds it, and accept and
        /// banish responses edit it in place. Its count drives GuildMemberNum, IsEmptyGuild and
        /// IsMemeberFull.
        /// </summary>
        private readonly Dictionary<long, GuildMemberInfo> m_memberDictionary = new Dictionary<long, GuildMemberInfo>();
        /// <summary>
        /// Players applying to this guild, keyed by player uid. An accepted applicant's object is
        /// moved from here into m_memberDictionary.
        /// </summary>
        private readonly Dictionary<long, GuildMemberInfo> m_applicantMemberDictionary = new Dictionary<long, GuildMemberInfo>();

        /// <summary>
        /// Created once and refreshed in place, so a reference obtained through MyGuildInfo stays
        /// valid across refreshes and ClearGuildInfo.
        /// </summary>
        private readonly GuildInfo m_myGuildInfo = new GuildInfo();
        /// <summary>
        /// Holds the guild passed to ReqJoinGuild until the join reply arrives, so that a success
        /// can add it to the applied list. OnResJoinGuild sets it back to null after every reply.
        /// </summary>
        private GuildInfo m_reqJoinGuildInfo = null;

        /// <summary>
        /// SetGuildMembers fills these from the Master and Manager entries. RefreshGuildMemberClass
        /// and RemoveGuildMember keep the sub-master list in step with single changes.
        /// </summary>
        private GuildMemberInfo m_guildMaster = null;
        private List<GuildMemberInfo> m_guildSubMasterList = new List<GuildMemberInfo>();

        /// <summary>
        /// The three wait flags decide where OnResGuildInfo sends the shared guild-info response;
        /// RefreshWaitState clears all of them.
        /// </summary>
        private bool m_isWaitFindGuildbyName;

        /// <summary>
        /// Server-time instants before which joining or creating is refused locally. They are set
        /// from remaining-time spans in Initialize and in the leave, delete and join-time-limit
        /// responses.
        /// </summary>
        private DateTime m_canGuildRejoinTime;
        private DateTime m_canGuildReCreateTime;
        private bool m_isWaitMyGuildInfo;
        private bool m_isWaitGuildDungeonGuildInfo;

        private readonly GuildMissionController m_guildMissonController = new GuildMissionController();
        /// <summary>
        /// Initialize resets this to 0; after that it changes only through SetGuildDungeonTicket.
        /// </summary>
        private int m_guildDungeonTicket;
        private PkGuildDungeonWeeklyResultInfo m_guildDungeonWeeklyResultInfo;

        public int GuildSp { get; private set; }
        public int AttendanceNumBefore { get { return m_myGuildInfo.YesterdayAttendanceNum; } }
        /// <summary>
        /// Counted from the member dictionary on every read, so it already includes SetAttendance's
        /// local change before the next refresh.
        /// </summary>
        public int AttendanceNumNow { get { return m_memberDictionary.Values.Count(info => info.IsAttendance); } }

        #region GuildSkill

        /// <summary>
        /// Level 0 stands in when there is no guild info. GetCur and GetNext pass the level
        /// straight to GameData.
        /// </summary>
        public int GetGuildSkillLv(GuildSkillID guildSkillID)
        {
            if (m_myGuildInfo == null)
                return 0;

            return m_myGuildInfo.GetGuildSkillLv(guildSkillID);
        }

        public GuildSkillLevelData GetCurGuildSkillLevelData(GuildSkillID guildSkillID)
        {
            int skillLv = GetGuildSkillLv(guildSkillID);
            return Singleton<GameData>.Instance.GetGuildSkillLevelData(guildSkillID, skillLv);
        }

        /// <summary>
        /// Looks up the level one above the current one, so current level 3 gives the data for
        /// level 4. What GameData returns past the last level is what callers see.
        /// </summary>
        public GuildSkillLevelData GetNextGuildSkillLevelData(GuildSkillID guildSkillID)
        {
            int skillLv = GetGuildSkillLv(guildSkillID);
            int nextSkillLv = skillLv + 1;
            return Singleton<GameData>.Instance.GetGuildSkillLevelData(guildSkillID, nextSkillLv);
        }

        /// <summary>
        /// Returns 0 when the current level has no data, so a missing table row adds nothing to the
        /// reward.
        /// </summary>
        public int GetGuildAttendanceRewardAddValue()
        {
            GuildSkillLevelData curSkillLevelData = GetCurGuildSkillLevelData(GuildSkillID.GuildAttedanceRewardUp);
            if (curSkillLevelData == null)
                return 0;

            return curSkillLevelData.GuildSkillValue;
        }

        public int GetGuildLevel()
        {
            if (m_myGuildInfo == null)
                return 0;

            return m_myGuildInfo.GuildLv;
        }

        #endregion

        /// <summary>
        /// Sets the guild's attendance flag. Only when attending does it also mark the member entry
        /// whose PlayerUid matches the local player, which AttendanceNumNow then counts.
        /// </summary>
        void SetAttendance(bool isAttendance)
        {
            if (m_myGuildInfo != null)
                m_myGuildInfo.SetAttendance(isAttendance);

            if (isAttendance)
            {
                foreach (var guildMemberInfo in m_memberDictionary.Values)
                {
                    if (guildMemberInfo.PlayerUid == Singleton<PlayerInfo>.Instance.PlayerUid)
                        guildMemberInfo.SetAttendance();
                }
            }
        }

        void SetRecvAttendanceReward(bool isRecvReward)
        {
            if (m_myGuildInfo != null)
                m_myGuildInfo.SetRecvAttendanceReward(isRecvReward);
        }

        public void ReqGuildAttendance()
        {
            Singleton<GameRequest>.Instance.AttendanceGuild();
        }

        public void ReqGetGuildAttendanceReward()
        {
            Singleton<GameRequest>.Instance.RecvGuildAttendanceReward();
        }

        void SetGuildSp(int guildSp)
        {
            GuildSp = guildSp;
        }

        void SetGuildSkill(int skillId, int lv)
        {
            if (m_myGuildInfo == null)
                return;

            m_myGuildInfo.SetGuildSkill(skillId, lv);
        }

        /// <summary>
        /// Runs after a leave or delete: it resets the guild uid, the own-guild info, the missions
        /// and the representative character. The member, applicant and sub-master collections and
        /// GuildMemberClass are not reset here; the next SetGuildMembers replaces them.
        /// </summary>
        void ClearGuildInfo()
        {
            m_guildUid = 0;
            m_myGuildInfo.Clear();

            // MissionController Clear
            MissionController.Clear();

            Singleton<GameCharacterManager>.Instance.ClearGuildRepresentativeCharacterUID();
        }
        
        /// <summary>
        /// Set by Initialize and RefreshUIInfo, and zeroed by RemoveNewNotice.
        /// </summary>
        public int NewApplicantNum { get; private set; }

        public event Action<long> OnActionRemoveApplicantMember;
        public event Action<long, GuildMemberClass> OnActionRefreshGuildMemberClass;
        public event Action<PacketResultCode> OnActionResUpdateNoticeAndDesc;
        public event Action<int, PacketResultCode> OnActionResGuildSkillLevelUp;
        public event Action<PacketResultCode> OnActionResGuildAttendance;
        public event Action<PacketResultCode> OnActionResGuildAttendanceReward;

        public bool IsEmptyGuild()
        {
            // 길드 마스터 한 명만 있거나 / 아무도 없으면 true
            return (m_memberDictionary.Count <= 1);
        }

        public void ReqCreateGuild(string guildName, string guildDesc, int emblemBg, int emblemIcon, int emblemBgColor, int emblemIconColor)
        {
            // Compares against m_canGuildReCreateTime. A zero or negative span means the cooldown
            // has passed, and the request is sent.
            TimeSpan notCreateRemainTime = Singleton<ServerTime>.Instance.GetRemainTime(m_canGuildReCreateTime, true);
            if (notCreateRemainTime <= TimeSpan.Zero)
            {
                Singleton<GameRequest>.Instance.CreateGuild(new PkReqCreateGuild
                {
                    GuildName = guildName,
                    GuildDesc = guildDesc,
                    EmblemId1 = emblemBg,
                    EmblemId2 = emblemIcon,
                    Color1 = emblemBgColor,
                    Color2 = emblemIconColor
                });
            }
            else
            {
                // The dialog shows the configured limit and the remaining hours, truncated and
                // then increased by one: 2.5 h left shows 3, and exactly 2 h also shows 3.
                int constLimitTime = (int)Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.GuildReJoinTimeLimit);
                string message = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGuildFoundationTimeLimit), constLimitTime, ((int)notCreateRemainTime.TotalHours + 1));
                UIManager.Instance.OpenSystemDialog(message, null);

            }
        }

        public void ReqDeleteGuild()
        {
            Singleton<GameRequest>.Instance.DeleteGuild();
        }

        public void ReqAcceptJoinGuild(long playerUid)
        {
            // Checked locally against MaxGuildMemberNum, so a full guild gets the dialog and no
            // request is sent. The server can still reply ErrorGuildMemberCountLimit, which
            // OnResAcceptJoinGuild handles.
            if (IsMemeberFull())
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGuildNumFull), null);
                return;
            }
            Singleton<GameRequest>.Instance.AcceptJoinGuild(new PkReqAcceptJoinGuild { ApplicantUid = playerUid });
        }

        public void ReqRejectJoinGuild(long playerUid)
        {
            Singleton<GameRequest>.Instance.RejectJoinGuild(new PkReqRejectJoinGuild { ApplicantUid = playerUid });
        }

        public void ReqBanishGuildMember(long playerUid)
        {
            Singleton<GameRequest>.Instance.BanishGuildMember(new PkReqBanishGuildMember { MemberUid = playerUid });
        }

        // 마스터 혹은 부마스터 변경 요청
        public void ReqChangeGuildMemberClass(GuildMemberClass memberClass, long playerUid)
        {
            Singleton<GameRequest>.Instance.ChangeGuildMemberClass(new PkReqChangeGuildMemberClass { MemberClass = (int)memberClass, MemberUid = playerUid });
        }

        public void ReqGuildNoticeAndDesc(string notice, string desc)
        {
            Singleton<GameRequest>.Instance.UpdateGuild(new PkReqUpdateGuild { Desc = desc, Notice = notice });
        }

        /// <summary>
        /// Sets only the local fields. OnResUpdateGuild doesn't change them, so the local notice
        /// and description change only through this method.
        /// </summary>
        public void SetGuilNoticeAndDesc(string notice, string desc)
        {
            GuildDesc = desc;
            GuildNotice = notice;
        }

        /// <summary>
        /// Zeroes the applicant badge count and fires OnActionNewNotice so listeners redraw it.
        /// </summary>
        public void RemoveNewNotice()
        {
            NewApplicantNum = 0;

            if (OnActionNewNotice != null)
                OnActionNewNotice();
        }
        
        /// <summary>
        /// Returns whatever LevelUpGuildSkill returns. SP and skill level change only when
        /// OnResGuildSkillLevelUp receives a success.
        /// </summary>
        public bool ReqGuildSkillLevelUp(GuildSkillID guildSkillID)
        {
            return Singleton<GameRequest>.Instance.LevelUpGuildSkill(new PkReqGuildSkillLevelUp { GuildSkillId = (int)guildSkillID });
        }
        
        /// <summary>
        /// ReqMyGuildInfo sets the own-guild wait flag, so the next guild-info reply fills in
        /// members, skills and missions for the new guild.
        /// </summary>
        private void SuccessGuildCreate(PkResCreateGuild pkResCreateGuild)
        {
            Singleton<PlayerInfo>.Instance.SetGold(pkResCreateGuild.Gold);
            GuildKey = pkResCreateGuild.GuildKey;
            m_guildUid = pkResCreateGuild.GuildUid;

            // 생성은 바로 내 길드 정보로 연결
            ReqMyGuildInfo();
        }

        /// <summary>
        /// Clears first, so a null list leaves no applicants. When a player uid repeats, the first
        /// entry is kept.
        /// </summary>
        private void SetApplicantMemberList(IEnumerable<PkGuildMemberInfo> guildMemberInfos)
        {
            m_applicantMemberDictionary.Clear();

            if (guildMemberInfos == null)
                return;

            foreach (var info in guildMemberInfos)
            {
                if (m_applicantMemberDictionary.ContainsKey(info.PlayerUid))
                    continue;

                var guildMemberInfo = new GuildMemberInfo(info);
                m_applicantMemberDictionary.Add(info.PlayerUid, guildMemberInfo);
            }
        }
        
        /// <summary>
        /// Does nothing when the uid isn't among the applicants. Otherwise the same GuildMemberInfo
        /// object moves into the member dictionary, is removed from the applicants, and both add
        /// and remove events fire.
        /// </summary>
        private void SucessAcceptJoinGuild(long playerUid)
        {
            GuildMemberInfo findMemberInfo;
            m_applicantMemberDictionary.TryGetValue(playerUid, out findMemberInfo);

            if (findMemberInfo != null)
            {
                AddGuildMember(findMemberInfo);
                RemoveApplicantMember(playerUid);
            }
        }

        /// <summary>
        /// A uid of 0 clears every applicant. The event receives the same uid either way, so
        /// listeners must read 0 as all applicants.
        /// </summary>
        private void RemoveApplicantMember(long playerUid)
        {
            if (playerUid == 0)
                m_applicantMemberDictionary.Clear();
            else
                m_applicantMemberDictionary.Remove(playerUid);

            if (OnActionRemoveApplicantMember != null)
                OnActionRemoveApplicantMember(playerUid);
        }

        /// <summary>
        /// Uids that are not in the member dictionary are ignored. A change to Master triggers a
        /// full own-guild reload instead of a local edit, and OnActionRefreshGuildMemberClass is
        /// not raised in that case; listeners hear of it through OnActionResMyGuildInfo. Manager
        /// adds the member to the sub-master list, and any other class removes them from it.
        /// </summary>
        private void RefreshGuildMemberClass(long playerUid, GuildMemberClass memberClass)
        {
            GuildMemberInfo findMemberInfo;

            if (m_memberDictionary.TryGetValue(playerUid, out findMemberInfo))
            {
                findMemberInfo.RefreshGuildMemberClass(memberClass);

                if (memberClass == GuildMemberClass.Master)
                    ReqMyGuildInfo();
                else
                {
                    if (memberClass == GuildMemberClass.Manager)
                        m_guildSubMasterList.Add(findMemberInfo);
                    else
                        m_guildSubMasterList.Remove(findMemberInfo);

                    if (OnActionRefreshGuildMemberClass != null)
                        OnActionRefreshGuildMemberClass(playerUid, memberClass);
                }
            }
        }
    }

    public partial class GuildManager
    {
        /// <summary>
        /// Runs from OnEnable. Every handler added here has a matching removal in
        /// OnDisableNetEventAction, so a new packet handler needs both lines.
        /// </summary>
        private void OnEnableNetEventAction()
        {
            Singleton<GameRequest>.Instance.OnResRecommendGuildList += OnResRecommendGuildList;
            Singleton<GameRequest>.Instance.OnResJoinRequestGuildList += OnResJoinRequestGuildList;
            Singleton<GameRequest>.Instance.OnResGuildInfo += OnResGuildInfo;
            Singleton<GameRequest>.Instance.OnResCreateGuild += OnResCreateGuild;
            Singleton<GameRequest>.Instance.OnResLeaveGuild += OnResLeaveGuild;
            Singleton<GameRequest>.Instance.OnResDeleteGuild += OnResDeleteGuild;
            Singleton<GameRequest>.Instance.OnResJoinGuild += OnResJoinGuild;
            Singleton<GameRequest>.Instance.OnResCancelJoinGuild += OnResCancelJoinGuild;
            Singleton<GameRequest>.Instance.OnResAcceptJoinGuild += OnResAcceptJoinGuild;
            Singleton<GameRequest>.Instance.OnResRejectJoinGuild += OnResRejectJoinGuild;

            Singleton<GameRequest>.Instance.OnResBanishGuildMember += OnResBanishGuildMember;
            Singleton<GameRequest>.Instance.OnResChangeGuildMemberClass += OnResChangeGuildMemberClass;

            Singleton<GameRequest>.Instance.OnResUpdateGuild += OnResUpdateGuild;

            Singleton<GameRequest>.Instance.OnResGuildSkillLevelUp += OnResGuildSkillLevelUp;

            Singleton<GameRequest>.Instance.OnResGuildAttendance += OnResGuildAttendance;
            Singleton<GameRequest>.Instance.OnResGuildAttendanceReward += OnResGuildAttendanceReward;
        }

        private void OnDisableNetEventAction()
        {
            // Unsubscribing is skipped while the application is quitting, so
            // Singleton<GameRequest>.Instance is not touched then.
            if (Singleton<GameRequest>.IsApplicationIsQuitting == false)
            {
                Singleton<GameRequest>.Instance.OnResRecommendGuildList -= OnResRecommendGuildList;
                Singleton<GameRequest>.Instance.OnResJoinRequestGuildList -= OnResJoinRequestGuildList;
                Singleton<GameRequest>.Instance.OnResGuildInfo -= OnResGuildInfo;
                Singleton<GameRequest>.Instance.OnResCreateGuild -= OnResCreateGuild;
                Singleton<GameRequest>.Instance.OnResLeaveGuild -= OnResLeaveGuild;
                Singleton<GameRequest>.Instance.OnResDeleteGuild -= OnResDeleteGuild;
                Singleton<GameRequest>.Instance.OnResJoinGuild -= OnResJoinGuild;
                Singleton<GameRequest>.Instance.OnResCancelJoinGuild -= OnResCancelJoinGuild;
                Singleton<GameRequest>.Instance.OnResAcceptJoinGuild -= OnResAcceptJoinGuild;
                Singleton<GameRequest>.Instance.OnResRejectJoinGuild -= OnResRejectJoinGuild;
                Singleton<GameRequest>.Instance.OnResBanishGuildMember -= OnResBanishGuildMember;
                Singleton<GameRequest>.Instance.OnResChangeGuildMemberClass -= OnResChangeGuildMemberClass;

                Singleton<GameRequest>.Instance.OnResUpdateGuild -= OnResUpdateGuild;

                Singleton<GameRequest>.Instance.OnResGuildSkillLevelUp -= OnResGuildSkillLevelUp;
                Singleton<GameRequest>.Instance.OnResGuildAttendance -= OnResGuildAttendance;
                Singleton<GameRequest>.Instance.OnResGuildAttendanceReward -= OnResGuildAttendanceReward;
            }
        }

        private void OnResRecommendGuildList(PkResRecommendGuildList pkRes)
        {
            // The list is replaced only on success, but the event fires with the result code
            // either way.
            if (NetEventErrorHandler.CheckPacketResult(pkRes.Result, pkRes.GetType().Name) == true)
                RefreshRecommendGuildList(pkRes.GuildInfoList);

            if (OnActionResRecommendGuildList != null)
                OnActionResRecommendGuildList(pkRes.Result);
        }

        private void OnResJoinRequestGuildList(PkResJoinRequestGuildList pkRes)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkRes.Result, pkRes.GetType().Name) == true)
                RefreshReqJoinGuildList(pkRes.GuildInfoList);

            if (OnActionResJoinRequestGuildList != null)
                OnActionResJoinRequestGuildList(pkRes.Result);
        }

        /// <summary>
        /// The dungeon flag is checked first and consumed, so a dungeon lookup takes priority over
        /// a pending name search or own-guild request. The name-search flag is also cleared once
        /// used, but m_isWaitMyGuildInfo is not cleared here. After ReqMyGuildInfo, every later
        /// reply goes to OnResMyGuildInfo until ReqGuildInfo or RefreshWaitState clears the flag.
        /// </summary>
        private void OnResGuildInfo(PkResGuildInfo pkRes)
        {
            if (m_isWaitGuildDungeonGuildInfo)
            {
                m_isWaitGuildDungeonGuildInfo = false;
                OnResGuildDungeonGuildInfo(pkRes);
                return;
            }

            if (m_isWaitFindGuildbyName)
            {
                m_isWaitFindGuildbyName = false;
                OnResFindGuildbyName(pkRes);
            }
            else if (m_isWaitMyGuildInfo)
            {
                OnResMyGuildInfo(pkRes);
            }
            else
            {
                OnResOtherGuildInfo(pkRes);
            }
        }

        private void OnResCreateGuild(PkResCreateGuild pkRes)
        {
            // 길드를 만들 수 없을 경우 체크 코드 ( 개별 체크 후 에러 팝업 띄우지만, 혹시 모르니 여기도 체크 )
            if (NetEventErrorHandler.CheckPacketResult(pkRes.Result, pkRes.GetType().Name) == true)
                SuccessGuildCreate(pkRes);

            // Unlike leave and delete, the create event also fires on failure, carrying the
            // failing code.
            if (OnActionResCreateGuild != null)
                OnActionResCreateGuild(pkRes.Result);
        }

        /// <summary>
        /// The rejoin cooldown end comes from the server's remaining span, and ReqJoinGuild checks
        /// it later. The event fires only on success.
        /// </summary>
        private void OnResLeaveGuild(PkResLeaveGuild pkRes)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkRes.Result, pkRes.GetType().Name) == true)
            {
                m_canGuildRejoinTime = Singleton<ServerTime>.Instance.GetEndTime(pkRes.RemainRejoinTime);
                ClearGuildInfo();

                if (OnActionResLeaveGuild != null)
                    OnActionResLeaveGuild(pkRes.Result);
            }
        }

        /// <summary>
        /// Follows the same pattern as leave, but sets the re-create cooldown that ReqCreateGuild
        /// checks.
        /// </summary>
        private void OnResDeleteGuild(PkResDeleteGuild pkRes)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkRes.Result, pkRes.GetType().Name) == true)
            {
                m_canGuildReCreateTime = Singleton<ServerTime>.Instance.GetEndTime(pkRes.RemainTime);
                ClearGuildInfo();

                if (OnActionResDeleteGuild != null)
                    OnActionResDeleteGuild(pkRes.Result);
            }
        }

        private void OnResJoinGuild(PkResJoinGuild pkRes)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkRes.Result, pkRes.GetType().Name) == true)
            {
                // 가입 성공
                RemoveRecommendGuildList(pkRes.GuildUid);
                // m_reqJoinGuildInfo is the guild captured in ReqJoinGuild. AddReqJoinGuildList
                // ignores null.
                AddReqJoinGuildList(m_reqJoinGuildInfo);
            }
            else
            {
                // 예외 처리
                switch (pkRes.Result)
                {
                    // The two not-found codes show nothing. Codes not listed in this switch also
                    // fall through without a dialog.
                    case PacketResultCode.ErrorPlayerInfoNotFound:
                        break;
                    case PacketResultCode.ErrorPlayerGuildNotFound:
                        break;
                    case PacketResultCode.ErrorPlayerJoinGuildTimeLimit:
                        // Takes the server's remaining span as the new rejoin end, then shows the
                        // hours rounded up with Math.Ceiling: 2.5 h becomes 3, and exactly 2 h
                        // stays 2. The same value fills both format slots.
                        m_canGuildRejoinTime = Singleton<ServerTime>.Instance.GetEndTime(pkRes.RemainTime);
                        string message = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGuildJoinTimeLimit),
                                                       Math.Ceiling(GetGuildRejoinRemainTime().TotalHours),
                                                       Math.Ceiling(GetGuildRejoinRemainTime().TotalHours));

                        UIManager.Instance.OpenSystemDialog(message, null);
                        break;
                    case PacketResultCode.ErrorPlayerJoinRequestCountLimit:
                        UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGuildRequestMyListFull), null);
                        break;
                    case PacketResultCode.ErrorGuildJoinRequestCountLimit:
                        UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGuildRequestFull), null);
                        break;
                    case PacketResultCode.ErrorJoinRequestAlreadyExists:
                        UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGuildRequestDuplication), null);
                        break;
                }
            }

            // Cleared on success and failure alike, so the next ReqJoinGuild starts fresh.
            m_reqJoinGuildInfo = null;

            if (OnActionResJoinGuild != null)
                OnActionResJoinGuild(pkRes.Result);
        }

        private void OnResCancelJoinGuild(PkResCancelJoinGuild pkRes)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkRes.Result, pkRes.GetType().Name) == true)
                RemoveReqJoinGuildList(pkRes.GuildUid);
        }

        /// <summary>
        /// No event is raised here. Listeners see the change through the add-member and
        /// remove-applicant events fired inside SucessAcceptJoinGuild. Any failure other than the
        /// member cap gets the general dialog.
        /// </summary>
        private void OnResAcceptJoinGuild(PkResAcceptJoinGuild pkRes)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkRes.Result, pkRes.GetType().Name) == true)
            {
                SucessAcceptJoinGuild(pkRes.ApplicantUid);
            }
            else
            {
                switch (pkRes.Result)
                {
                    case PacketResultCode.ErrorGuildMemberCountLimit:
                        UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGuildNumFull), null);
                        break;
                    default:
                        UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGuildRequestNot), null);
                        break;
                }
            }
        }

        private void OnResRejectJoinGuild(PkResRejectJoinGuild pkRes)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkRes.Result, pkRes.GetType().Name) == true)
            {

            }

            // The applicant is removed whatever the result code is.
            RemoveApplicantMember(pkRes.ApplicantUid);
        }

        /// <summary>
        /// On failure, the player gets a dialog whose callback reloads the own guild, bringing
        /// local members back in line with the server.
        /// </summary>
        private void OnResBanishGuildMember(PkResBanishGuildMember pkRes)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkRes.Result, pkRes.GetType().Name) == true)
                RemoveGuildMember(pkRes.MemberUid);
            else
            {
                // 정보 리프레쉬
                RefreshGuildInfo();
            }

        }

        /// <summary>
        /// The packet's int is cast to GuildMemberClass. Failure follows the same reload-dialog
        /// path as banish.
        /// </summary>
        private void OnResChangeGuildMemberClass(PkResChangeGuildMemberClass pkRes)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkRes.Result, pkRes.GetType().Name) == true)
                RefreshGuildMemberClass(pkRes.MemberUid, (GuildMemberClass)pkRes.MemberClass);
            else
            {
                // 정보 리프레쉬
                RefreshGuildInfo();
            }
        }

        /// <summary>
        /// Only forwards the result code. There is no result check and no local field change here.
        /// </summary>
        private void OnResUpdateGuild(PkResUpdateGuild pkRes)
        {
            if (OnActionResUpdateNoticeAndDesc != null)
                OnActionResUpdateNoticeAndDesc(pkRes.Result);
        }

        /// <summary>
        /// The event passes pkRes.Sp even on failure, when SP and skill level stay unchanged
        /// locally.
        /// </summary>
        private void OnResGuildSkillLevelUp(PkResGuildSkillLevelUp pkRes)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkRes.Result, pkRes.GetType().Name) == true)
            {
                SetGuildSp(pkRes.Sp);
                SetGuildSkill(pkRes.GuildSkillId, pkRes.Lv);
            }

            if (OnActionResGuildSkillLevelUp != null)
                OnActionResGuildSkillLevelUp(pkRes.Sp, pkRes.Result);
        }

        private void OnResGuildAttendance(PkResGuildAttendance pkRes)
        {
            // Only a success marks attendance locally; the event below fires either way.
            if (NetEventErrorHandler.CheckPacketResult(pkRes.Result, pkRes.GetType().Name) == true)
            {
                SetAttendance(true);
            }

            if (OnActionResGuildAttendance != null)
                OnActionResGuildAttendance(pkRes.Result);
        }

        private void OnResGuildAttendanceReward(PkResGuildAttendanceReward pkRes)
        {
            // Only a success records that the reward was received; the event fires either way.
            if (NetEventErrorHandler.CheckPacketResult(pkRes.Result, pkRes.GetType().Name) == true)
            {
                SetRecvAttendanceReward(true);
            }

            if (OnActionResGuildAttendanceReward != null)
                OnActionResGuildAttendanceReward(pkRes.Result);
        }
    }

    public partial class GuildManager : Singleton<GuildManager>
    {
        public string GuildNotice { get; private set; }
        public string GuildDesc { get; private set; }
        public string GuildKey { get; private set; }
        public bool IsJoinedGuild { get { return m_guildUid != 0; } }
        public long GuildUID { get { return m_guildUid; } }
        public GuildInfo MyGuildInfo { get { return m_myGuildInfo; } }
        public GuildMemberInfo GuildMaster { get { return m_guildMaster; } }
        public GuildMemberClass GuildMemberClass { get; private set; }
        public bool IsManagedMemberClass { get { return GuildMemberClass == GuildMemberClass.Master || GuildMemberClass == GuildMemberClass.Manager; } }
        public bool IsMasterMemberClass { get { return GuildMemberClass == GuildMemberClass.Master; } }
        /// <summary>
        /// Becomes true at two managers; at that point a further promotion finds the sub-master
        /// slots full.
        /// </summary>
        public bool IsSubMasterFull { get { return m_guildSubMasterList.Count >= 2; } }
        public bool IsReqjoinGuild { get { return m_reqjoinGuildDictionary.Count > 0; } }
        public int GuildMemberNum { get { return m_memberDictionary.Count; } }
        /// <summary>
        /// The base cap is 20, plus the GuildMemberMaxUp skill value at the current level: a value
        /// of 5 gives 25, and missing level data leaves 20.
        /// </summary>
        public int MaxGuildMemberNum
        {
            get
            {
                int maxCount = 20;

                GuildSkillLevelData curSkillLevelData = GetCurGuildSkillLevelData(GuildSkillID.GuildMemberMaxUp);
                if (curSkillLevelData != null)
                    maxCount += curSkillLevelData.GuildSkillValue;

                return maxCount;
            }
        }
        public int ApplicantMemberNum { get { return m_applicantMemberDictionary.Count; } }
        public GuildMissionController MissionController { get { return m_guildMissonController; } }
        public int GuildDungeonTicket { get { return m_guildDungeonTicket; } }
        public PkGuildDungeonWeeklyResultInfo GuildDungeonWeeklyResultInfo { get { return m_guildDungeonWeeklyResultInfo; } }

        public event Action<PacketResultCode> OnActionResRecommendGuildList;
        public event Action<PacketResultCode> OnActionResJoinRequestGuildList;
        public event Action<PacketResultCode, PkResGuildInfo> OnActionResFindGuildbyName;
        public event Action<PacketResultCode> OnActionResCreateGuild;
        public event Action<PacketResultCode> OnActionResMyGuildInfo;
        public event Action<PkResGuildInfo> OnActionResOtherGuildInfo;
        public event Action<PkResGuildInfo> OnActionResGuildDungeonGuildInfo;
        public event Action<PacketResultCode> OnActionResLeaveGuild;
        public event Action<PacketResultCode> OnActionResDeleteGuild;
        public event Action<PacketResultCode> OnActionResJoinGuild;

        public event Action<GuildInfo> OnActionAddReqJoinGuildList;
        public event Action<long> OnActionRemoveRecommendGuildList;
        public event Action<long> OnActionRemoveJoinRequestGuild;
        public event Action<GuildMemberInfo> OnActionAddGuildMember;
        public event Action<long> OnActionRemoveGuildMember;

        public event Action OnActionNewNotice;

        /// <summary>
        /// Called with the state handed over at login. A null or empty key or notice becomes
        /// string.Empty. The rank starts at None until an own-guild reply runs SetGuildMembers, and
        /// the dungeon ticket resets to 0.
        /// </summary>
        public void Initialize(string guildKey, string guildNotice, long guildUid, TimeSpan guildRejoinRemainTime, TimeSpan guildCreateRemainTime, int guildJoinRequestNum, int completeGuildMissionNum, PkGuildDungeonWeeklyResultInfo guildDungeonWeeklyResultInfo)
        {
            GuildKey = string.IsNullOrEmpty(guildKey) ? string.Empty : guildKey;
            GuildNotice = string.IsNullOrEmpty(guildNotice) ? string.Empty : guildNotice;
            m_guildUid = guildUid;
            GuildMemberClass = GuildMemberClass.None;

            // 게임 실행시 데이터 수령.
            if (guildRejoinRemainTime < TimeSpan.Zero)
                guildRejoinRemainTime = TimeSpan.Zero;

            if ( guildCreateRemainTime < TimeSpan.Zero )
                guildCreateRemainTime = TimeSpan.Zero;

            // Both spans were clamped at zero just above, so GetEndTime never receives a negative
            // span.
            m_canGuildRejoinTime = Singleton<ServerTime>.Instance.GetEndTime(guildRejoinRemainTime);
            m_canGuildReCreateTime = Singleton<ServerTime>.Instance.GetEndTime(guildCreateRemainTime);

            NewApplicantNum = guildJoinRequestNum;
            SetGuildDungeonWeeklyResultInfo(guildDungeonWeeklyResultInfo);
            m_guildDungeonTicket = 0;

            // 가지고 있던 모든 미션 리셋 후 챌린지 초기화 
            m_guildMissonController.Initialize();

            // InGame 에서 Login 으로 넘어오면 다시 기다림 상태 리프레쉬
            RefreshWaitState();

            // 선택한 대표 캐릭터 UID와 초기화시 가져온 UID를 비교해서, 그 캐릭터를 소지하고 있지 않다면 초기화
            Singleton<GameCharacterManager>.Instance.CheckGuildRepresentativeCharacterUID();
        }

        /// <summary>
        /// Clears all three routing flags, so the next guild-info reply goes to OnResOtherGuildInfo
        /// unless a new request sets a flag.
        /// </summary>
        public void RefreshWaitState()
        {
            m_isWaitFindGuildbyName = false;
            m_isWaitMyGuildInfo = false;
            m_isWaitGuildDungeonGuildInfo = false;
        }

        /// <summary>
        /// Returns a live view of the dictionary values, not a copy, so it reflects later changes
        /// made by response handlers.
        /// </summary>
        public IEnumerable<GuildInfo> GetRecommendGuildList()
        {
            return m_recommendDictionary.Values;
        }

        public IEnumerable<GuildInfo> GetReqJoinGuildList()
        {
            return m_reqjoinGuildDictionary.Values;
        }

        public GuildMemberInfo GetGuildMemberInfo(long playerUid)
        {
            GuildMemberInfo findMemberInfo;
            return (m_memberDictionary.TryGetValue(playerUid, out findMemberInfo) == true) ? findMemberInfo : null;
        }

        public IEnumerable<GuildMemberInfo> GetGuildMemberInfos()
        {
            return m_memberDictionary.Values;
        }

        public IEnumerable<GuildMemberInfo> GetApplicantMemberInfos()
        {
            return m_applicantMemberDictionary.Values;
        }

        /// <summary>
        /// Returns the internal list itself, so callers see later changes, and any edit they make
        /// affects IsSubMasterFull.
        /// </summary>
        public List<GuildMemberInfo> GetGuildSubMasterMembers()
        {
            return m_guildSubMasterList;
        }

        /// <summary>
        /// Checks every member for an exact, case-sensitive name match.
        /// </summary>
        public bool IsContainGuildMember(string nickName)
        {
            foreach (GuildMemberInfo info in m_memberDictionary.Values)
            {
                if (info.Name == nickName)
                    return true;
            }

            return false;
        }

        public bool IsContainRecommendGuild(long guildUid)
        {
            return m_recommendDictionary.ContainsKey(guildUid);
        }

        public bool IsContainReqJoinGuild(long guildUid)
        {
            return m_reqjoinGuildDictionary.ContainsKey(guildUid);
        }

        public void SetGuildDungeonTicket(int remainTicketCount)
        {
            m_guildDungeonTicket = remainTicketCount;
        }

        public void SetGuildDungeonWeeklyResultInfo(PkGuildDungeonWeeklyResultInfo guildDungeonWeeklyResultInfo)
        {
            m_guildDungeonWeeklyResultInfo = guildDungeonWeeklyResultInfo;
        }

        /// <summary>
        /// The recommend list is requested at once. The applied-list request is handed to
        /// EnqueueRequest as a method instead of being sent directly.
        /// </summary>
        public void ReqRecommendAndGetJoinRequestGuildList()
        {
            Singleton<GameRequest>.Instance.GetRecommendGuildList();
            Singleton<GameRequest>.Instance.EnqueueRequest(Singleton<GameRequest>.Instance.GetJoinRequestGuildList);
        }

        /// <summary>
        /// Only one name search runs at a time. The flag takes GetGuildInfo's bool result, so a
        /// false return leaves later searches unblocked.
        /// </summary>
        public void ReqFindGuild(string guildName)
        {
            if (m_isWaitFindGuildbyName == true)
                return;

            m_isWaitFindGuildbyName = Singleton<GameRequest>.Instance.GetGuildInfo(new PkReqGuildInfo { GuildName = guildName });
        }

        /// <summary>
        /// Sets the own-guild flag before sending, so the reply is routed to OnResMyGuildInfo.
        /// </summary>
        public void ReqMyGuildInfo()
        {
            m_isWaitMyGuildInfo = true;
            Singleton<GameRequest>.Instance.GetGuildInfo(new PkReqGuildInfo { GuildUid = 0 });
        }

        /// <summary>
        /// Clears the own-guild flag, so the reply goes to OnResOtherGuildInfo unless a name search
        /// or dungeon lookup is pending.
        /// </summary>
        public void ReqGuildInfo(long guildUid)
        {
            m_isWaitMyGuildInfo = false;
            Singleton<GameRequest>.Instance.GetGuildInfo(new PkReqGuildInfo { GuildUid = guildUid });
        }

        /// <summary>
        /// Uses the same one-at-a-time guard as ReqFindGuild, and this flag takes priority in
        /// OnResGuildInfo.
        /// </summary>
        public void ReqGuildDungeonGuildInfo(long guildUid)
        {
            if (m_isWaitGuildDungeonGuildInfo == true)
                return;

            m_isWaitGuildDungeonGuildInfo = Singleton<GameRequest>.Instance.GetGuildInfo(new PkReqGuildInfo { GuildUid = guildUid });
        }

        public void ReqLeaveGuild()
        {
            Singleton<GameRequest>.Instance.LeaveGuild();
        }

        /// <summary>
        /// Remaining hours are truncated and increased by one, so 0.2 h left shows 1. The guild is
        /// remembered only when the request is actually sent.
        /// </summary>
        public void ReqJoinGuild(GuildInfo resGuildInfo)
        {
            TimeSpan remainTime = GetGuildRejoinRemainTime();

            if (remainTime <= TimeSpan.Zero)
            {
                m_reqJoinGuildInfo = resGuildInfo;
                Singleton<GameRequest>.Instance.JoinGuild(new PkReqJoinGuild { GuildUid = resGuildInfo.Uid });
            }
            else
            {
                int constLimitTime = (int)Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.GuildReJoinTimeLimit);
                string message = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGuildJoinTimeLimit), constLimitTime, (int)remainTime.TotalHours + 1);
                UIManager.Instance.OpenSystemDialog(message, null);
            }
        }

        public void ReqCancelJoinGuild(long guildUID)
        {
            Singleton<GameRequest>.Instance.CancelJoinGuild(new PkReqCancelJoinGuild { GuildUid = guildUID });
        }

        /// <summary>
        /// Nothing is requested here; the own-guild reload runs only when the dialog invokes its
        /// callback.
        /// </summary>
        public void RefreshGuildInfo()
        {
            UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGuildInfoRenewal), () => ReqMyGuildInfo());
        }

        /// <summary>
        /// Overwrites the count with the server's value and fires OnActionNewNotice.
        /// </summary>
        public void RefreshUIInfo(int newApplicantNum, int newMissionNum)
        {
            // ApplicantNum은 자기가 길드장으로서 받은 제의의 수 ( 길드장 아닌 사람 표시 0 )
            NewApplicantNum = newApplicantNum;

            if (OnActionNewNotice != null)
                OnActionNewNotice();
        }
        
        // 길드 인원이 초과인지 확인 시 사용
        public bool IsMemeberFull()
        {
            // With the base cap of 20 and no skill level data, 20 members already count as full.
            return m_memberDictionary.Count >= MaxGuildMemberNum;
        }

        /// <summary>
        /// On failure, the event passes null for the info together with the result code, so
        /// listeners must check for null.
        /// </summary>
        private void OnResFindGuildbyName(PkResGuildInfo pkResGuildInfo)
        {
            PkResGuildInfo resGuildInfo = null;

            if (NetEventErrorHandler.CheckPacketResult(pkResGuildInfo.Result, typeof(PkResGuildInfo).ToString()) == true)
                resGuildInfo = pkResGuildInfo;

            if (OnActionResFindGuildbyName != null)
                OnActionResFindGuildbyName(pkResGuildInfo.Result, resGuildInfo);
        }

        private void OnResMyGuildInfo(PkResGuildInfo pkResGuildInfo)
        {
            // On success, all own-guild state is replaced from this one packet. On failure nothing
            // changes, but the event still fires with the code.
            if (NetEventErrorHandler.CheckPacketResult(pkResGuildInfo.Result, typeof(PkResGuildInfo).ToString()) == true)
            {
                GuildKey = string.IsNullOrEmpty(pkResGuildInfo.GuildKey) ? string.Empty : pkResGuildInfo.GuildKey;
                m_guildUid = pkResGuildInfo.GuildUid;

                // 선택한 대표 캐릭터 UID와 받은 UID를 비교해서, 그 캐릭터를 소지하고 있지 않다면 초기화
                Singleton<GameCharacterManager>.Instance.CheckGuildRepresentativeCharacterUID();

                // Sorted before SetGuildMembers so the sub-master list is built in rank order. The
                // sort is stable: members of one rank keep the packet's order, earliest joiner first.
                List<PkGuildMemberInfo> memberInfo = pkResGuildInfo.MemberList.OrderBy(info => info, Comparer<PkGuildMemberInfo>.Create(OnCompareSortMemberClass)).ToList();

                // Resets the player's rank to None and sets it again only when the local nickname
                // matches a Master or Manager entry, so GuildMemberClass is valid only after this
                // call.
                SetGuildMembers(memberInfo);
                SetApplicantMemberList(pkResGuildInfo.ApplicantList);
                m_myGuildInfo.RefreshInfo(pkResGuildInfo);

                m_guildMissonController.RefreshMissionInfos(pkResGuildInfo.GuildMemberMissionInfoList);

                GuildDesc = pkResGuildInfo.Desc;
                GuildNotice = pkResGuildInfo.Notice;


                // Asks to enter guild chat only when the channel isn't already entered, so a later
                // refresh doesn't send it again.
                if (Singleton<ChatManager>.Instance.IsEnterGuildChannel == false)
                    Singleton<ChatManager>.Instance.ReqEnterGuildChannel();

                // Records the guild name as a Firebase Analytics user property.
                FirebaseAnalytics.SetUserProperty("GUILD", pkResGuildInfo.Name);
            }

            if (OnActionResMyGuildInfo != null)
                OnActionResMyGuildInfo(pkResGuildInfo.Result);
        }

        /// <summary>
        /// Orders members by MemberClass, higher first: a member whose class compares greater goes
        /// first, and equal classes give 0. When exactly one side is null, the null side sorts
        /// first.
        /// </summary>
        private int OnCompareSortMemberClass(PkGuildMemberInfo item1, PkGuildMemberInfo item2)
        {
			if (null == item1 || null == item2)
			{
				return null == item2 ? 1 : -1;
			}

			int ret = item1.MemberClass == item2.MemberClass ? 0 : (item1.MemberClass > item2.MemberClass ? -1 : 1);

            return ret;
        }

        /// <summary>
        /// Passes the whole packet on whatever the result, so listeners check Result themselves.
        /// </summary>
        private void OnResOtherGuildInfo(PkResGuildInfo pkResGuildInfo)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkResGuildInfo.Result, typeof(PkResGuildInfo).ToString()) == true)
            {
                
            }

            if (OnActionResOtherGuildInfo != null)
                OnActionResOtherGuildInfo(pkResGuildInfo);
        }

        /// <summary>
        /// Like the other-guild case, the packet is forwarded whatever the result.
        /// </summary>
        private void OnResGuildDungeonGuildInfo(PkResGuildInfo pkResGuildInfo)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkResGuildInfo.Result, typeof(PkResGuildInfo).ToString()) == true)
            {

            }

            if (OnActionResGuildDungeonGuildInfo != null)
                OnActionResGuildDungeonGuildInfo(pkResGuildInfo);
        }

        /// <summary>
        /// Clears everything first, so members missing from the packet disappear. When a player uid
        /// repeats, the first entry is kept. The local player's rank is found by comparing names
        /// with PlayerInfo.Nickname rather than uids, and an ordinary member stays at None.
        /// </summary>
        private void SetGuildMembers(IEnumerable<PkGuildMemberInfo> guildMemberInfos)
        {
            m_memberDictionary.Clear();
            m_guildMaster = null;
            m_guildSubMasterList.Clear();
            GuildMemberClass = GuildMemberClass.None;

            foreach (var info in guildMemberInfos)
            {
                if (m_memberDictionary.ContainsKey(info.PlayerUid))
                    continue;

                var guildMemberInfo = new GuildMemberInfo(info);

                m_memberDictionary.Add(info.PlayerUid, guildMemberInfo);

                if (info.MemberClass == GuildMemberClass.Master)
                {
                    m_guildMaster = guildMemberInfo;

                    if (guildMemberInfo.Name == Singleton<PlayerInfo>.Instance.Nickname)
                        GuildMemberClass = GuildMemberClass.Master;
                }
                else if( info.MemberClass == GuildMemberClass.Manager )
                {
                    m_guildSubMasterList.Add(guildMemberInfo);

                    if (guildMemberInfo.Name == Singleton<PlayerInfo>.Instance.Nickname)
                        GuildMemberClass = GuildMemberClass.Manager;
                }
            }
        }

        /// <summary>
        /// Replaced as a whole: a null list leaves it empty, and when a guild uid repeats, the
        /// first entry is kept.
        /// </summary>
        private void RefreshRecommendGuildList(List<PkGuildInfo> guildInfoList)
        {
            m_recommendDictionary.Clear();

            if (guildInfoList == null)
                return;

            foreach (var info in guildInfoList)
            {
                if (m_recommendDictionary.ContainsKey(info.Uid))
                    continue;

                m_recommendDictionary.Add(info.Uid, new GuildInfo(info));
            }
        }

        /// <summary>
        /// Works the same way as the recommend list, but for guilds the player has applied to.
        /// </summary>
        private void RefreshReqJoinGuildList(List<PkGuildInfo> guildInfoList)
        {
            m_reqjoinGuildDictionary.Clear();

            if (guildInfoList == null)
                return;

            foreach (var info in guildInfoList)
            {
                if (m_reqjoinGuildDictionary.ContainsKey(info.Uid))
                    continue;

                m_reqjoinGuildDictionary.Add(info.Uid, new GuildInfo(info));
            }
        }

        /// <summary>
        /// Stores a clone, so later edits to the caller's GuildInfo don't reach the applied list,
        /// while the event receives the original object. The guild is also removed from the
        /// recommendations.
        /// </summary>
        private void AddReqJoinGuildList(GuildInfo guildInfo)
        {
            if (guildInfo == null)
                return;

            if (!m_reqjoinGuildDictionary.ContainsKey(guildInfo.Uid))
            {
                GuildInfo clone = (GuildInfo)guildInfo.Clone();
                m_reqjoinGuildDictionary.Add(guildInfo.Uid, clone);
            }

            // 가입 신청하면 추천 길드에서 해당 길드 제거
            if (m_recommendDictionary.ContainsKey(guildInfo.Uid))
                m_recommendDictionary.Remove(guildInfo.Uid);

            if (OnActionAddReqJoinGuildList != null)
                OnActionAddReqJoinGuildList(guildInfo);
        }

        /// <summary>
        /// The event fires even when the uid was not in the dictionary.
        /// </summary>
        private void RemoveRecommendGuildList(long guildUid)
        {
            m_recommendDictionary.Remove(guildUid);

            if (OnActionRemoveRecommendGuildList != null)
                OnActionRemoveRecommendGuildList(guildUid);
        }

        private void RemoveReqJoinGuildList(long guildUid)
        {
            m_reqjoinGuildDictionary.Remove(guildUid);

            if (OnActionRemoveJoinRequestGuild != null)
                OnActionRemoveJoinRequestGuild(guildUid);
        }

        /// <summary>
        /// A uid already present returns early without raising the event. The sub-master list is
        /// not touched here.
        /// </summary>
        private void AddGuildMember(GuildMemberInfo guildMemberInfo)
        {
            if (m_memberDictionary.ContainsKey(guildMemberInfo.PlayerUid))
                return;

            m_memberDictionary.Add(guildMemberInfo.PlayerUid, guildMemberInfo);

            if (OnActionAddGuildMember != null)
                OnActionAddGuildMember(guildMemberInfo);
        }

        /// <summary>
        /// Removes the member from the sub-master list first if present, then from the dictionary.
        /// The event fires even for an unknown uid.
        /// </summary>
        private void RemoveGuildMember(long playerUid)
        {
            GuildMemberInfo removedMemberInfo;
            if (m_memberDictionary.TryGetValue(playerUid, out removedMemberInfo))
                m_guildSubMasterList.Remove(removedMemberInfo);

            m_memberDictionary.Remove(playerUid);

            if (OnActionRemoveGuildMember != null)
                OnActionRemoveGuildMember(playerUid);
        }

        /// <summary>
        /// A zero or negative span means joining is allowed now.
        /// </summary>
        private TimeSpan GetGuildRejoinRemainTime()
        {
            return Singleton<ServerTime>.Instance.GetRemainTime(m_canGuildRejoinTime, true);
        }

        /// <summary>
        /// Network subscriptions follow the enable and disable lifecycle, so responses are handled
        /// only while this component is enabled.
        /// </summary>
        private void OnEnable()
        {
            OnEnableNetEventAction();
        }

        private void OnDisable()
        {
            OnDisableNetEventAction();
        }
    }
}
