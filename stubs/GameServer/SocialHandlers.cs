// Stand-in for the game's server: the friend, mail, guild and arena handlers, answering from SocialState.
using System;
using System.Collections.Generic;
using System.Linq;
using Protocol;
using ProjectRpg;

namespace GameServer
{
    public static partial class GameHandlers
    {
        const int MaxFriends = 50, MaxRecvRequests = 30, MaxSendRequests = 10, MaxRecommend = 5;
        const int MaxJoinRequests = 3, MaxGuildApplicants = 20, MaxSubMasters = 2;
        const int ArenaRefreshCash = 10, ArenaWinGold = 100;

        #region players
        static IEnumerable<Player> Players(Call c)
        {
            return c.State.Accounts.Where(a => a.Player != null && !a.IsWithdrawn).Select(a => a.Player);
        }

        static Player FindPlayer(Call c, long playerUid)
        {
            return Players(c).FirstOrDefault(p => p.PlayerUid == playerUid);
        }

        static PkCharacterInfo Representative(Player p)
        {
            PkCharacterInfo character;
            return p.Characters.TryGetValue(p.RepresentativeCharacterUid, out character) ? character : p.Characters.Values.FirstOrDefault();
        }
        #endregion

        /// <summary>What the login hands the friend, mail and guild managers.</summary>
        static void AddSocialInfo(Call c, PkResPlayerInfo res)
        {
            var s = c.State.Social;
            long me = c.Player.PlayerUid;
            res.MailNum = s.MailsOf(me).Count;
            res.FriendRequestNum = s.RequestsTo(me).Count;
            var guild = s.GuildOf(me);
            if (guild != null)
            {
                res.GuildUid = guild.Uid;
                res.GuildKey = guild.Key;
                res.GuildNotice = guild.Notice;
                if (IsManager(guild.Members[me])) res.GuildJoinRequestNum = guild.Applicants.Count;
            }
            DateTime rejoin;
            if (s.RejoinTime.TryGetValue(me, out rejoin) && rejoin > DateTime.UtcNow) res.GuildRejoinRemainTime = rejoin - DateTime.UtcNow;
        }

        #region friend
        static PkFriendInfo FriendInfo(Call c, Player p)
        {
            var grade = c.State.Social.ArenaScore.ContainsKey(p.PlayerUid) ? ArenaGradeOf(c, p) : null;
            var info = new PkFriendInfo { FriendUid = p.PlayerUid, Name = p.Nickname, Lv = p.Info.Lv, LastLoginTime = DateTime.UtcNow, ArenaPoint = c.State.Social.ScoreOf(p.PlayerUid), ArenaGrade = grade == null ? 0 : (int)grade.ID, RepresentativeCharacterInfo = Representative(p) };
            DateTime sent;
            if (c.Player != null && c.State.Social.Gifts.TryGetValue(Tuple.Create(c.Player.PlayerUid, p.PlayerUid), out sent))
                info.GiftRemainTime = Max(TimeSpan.Zero, sent + SocialState.GiftInterval - DateTime.UtcNow);
            return info;
        }

        static TimeSpan Max(TimeSpan a, TimeSpan b) { return a > b ? a : b; }

        static bool IsRequested(SocialState s, long from, long to) { return s.RequestsTo(to).Contains(from); }

        /// <summary>The newest players who are not the caller, its friends, or in a request either way.</summary>
        static IEnumerable<Player> Recommend(Call c)
        {
            var s = c.State.Social;
            long me = c.Player.PlayerUid;
            return Players(c).Where(p => p.PlayerUid != me && !s.FriendsOf(me).Contains(p.PlayerUid) && !IsRequested(s, me, p.PlayerUid) && !IsRequested(s, p.PlayerUid, me))
                .OrderByDescending(p => p.PlayerUid).Take(MaxRecommend);
        }

        static PkResFriendList GetFriendList(Call c)
        {
            var s = c.State.Social;
            long me = c.Player.PlayerUid;
            var res = new PkResFriendList();
            foreach (var p in Players(c))
            {
                if (s.FriendsOf(me).Contains(p.PlayerUid)) res.FriendList.Add(FriendInfo(c, p));
                if (IsRequested(s, p.PlayerUid, me)) res.RecvList.Add(FriendInfo(c, p));
                if (IsRequested(s, me, p.PlayerUid)) res.SendList.Add(FriendInfo(c, p));
            }
            res.RecommendList.AddRange(Recommend(c).Select(p => FriendInfo(c, p)));
            int deleted;
            s.DeleteNum.TryGetValue(me, out deleted);
            res.FriendDeleteNum = deleted;
            int invited;
            s.InviteNum.TryGetValue(me, out invited);
            res.FriendInviteNum = invited;
            return res;
        }

        static PkResRecommendFriendList GetRecommendFriendList(Call c)
        {
            var res = new PkResRecommendFriendList();
            res.RecommendList.AddRange(Recommend(c).Select(p => FriendInfo(c, p)));
            return res;
        }

        static PkResRequestFriend RequestFriend(Call c, PkReqRequestFriend req)
        {
            var s = c.State.Social;
            long me = c.Player.PlayerUid;
            var res = new PkResRequestFriend { FriendUid = req.FriendUid };
            var target = FindPlayer(c, req.FriendUid);
            if (target == null || target == c.Player) res.Result = PacketResultCode.NoData;
            else if (s.FriendsOf(me).Contains(req.FriendUid) || IsRequested(s, me, req.FriendUid) || IsRequested(s, req.FriendUid, me)) res.Result = PacketResultCode.ERROR_ALREADY_FRIEND_REQUEST;
            else if (s.FriendsOf(me).Count >= MaxFriends) res.Result = PacketResultCode.ERROR_FRIEND_FULL;
            else if (s.Requests.Values.Count(l => l.Contains(me)) >= MaxSendRequests) res.Result = PacketResultCode.ERROR_FRIEND_REQ_SEND_FULL;
            else if (s.RequestsTo(req.FriendUid).Count >= MaxRecvRequests) res.Result = PacketResultCode.ERROR_FRIEND_REQ_RECV_FULL;
            else s.RequestsTo(req.FriendUid).Add(me);
            return res;
        }

        static PkResAcceptFriend AcceptFriend(Call c, PkReqAcceptFriend req)
        {
            var s = c.State.Social;
            long me = c.Player.PlayerUid;
            var res = new PkResAcceptFriend { FriendUid = req.FriendUid };
            if (!IsRequested(s, req.FriendUid, me)) res.Result = PacketResultCode.ERROR_IS_NOT_MY_FRIEND_REQUEST;
            else if (s.FriendsOf(me).Count >= MaxFriends || s.FriendsOf(req.FriendUid).Count >= MaxFriends) res.Result = PacketResultCode.ERROR_FRIEND_FULL;
            else
            {
                s.RequestsTo(me).Remove(req.FriendUid);
                s.FriendsOf(me).Add(req.FriendUid);
                s.FriendsOf(req.FriendUid).Add(me);
            }
            return res;
        }

        /// <summary>A friend, a received or a sent request, whichever the uid is; uid 0 turns down every received request.</summary>
        static PkResDeleteFriend DeleteFriend(Call c, PkReqDeleteFriend req)
        {
            var s = c.State.Social;
            long me = c.Player.PlayerUid;
            int deleted;
            s.DeleteNum.TryGetValue(me, out deleted);
            var res = new PkResDeleteFriend { FriendUid = req.FriendUid };
            if (req.FriendUid == 0)
            {
                s.RequestsTo(me).Clear();
                res.State = FriendState.RECV_REQUEST;
            }
            else if (s.FriendsOf(me).Contains(req.FriendUid))
            {
                s.FriendsOf(me).Remove(req.FriendUid);
                s.FriendsOf(req.FriendUid).Remove(me);
                s.DeleteNum[me] = ++deleted;
                res.State = FriendState.FRIEND;
            }
            else if (s.RequestsTo(me).Remove(req.FriendUid)) res.State = FriendState.RECV_REQUEST;
            else if (s.RequestsTo(req.FriendUid).Remove(me)) res.State = FriendState.SEND_REQUEST;
            else res.Result = PacketResultCode.NoData;
            res.FriendDeleteNum = deleted;
            return res;
        }

        /// <summary>The player found, with the arena record and defence deck its visit shows.</summary>
        static PkResFindFriend FindFriend(Call c, PkReqFindFriend req)
        {
            var s = c.State.Social;
            var p = Players(c).FirstOrDefault(o => o.Nickname == req.name && o != c.Player);
            if (p == null) return new PkResFindFriend { Result = PacketResultCode.NoData };
            var visit = VisitFriend(c, new PkReqVisitFriend { FriendUid = p.PlayerUid });
            var res = new PkResFindFriend
            {
                FriendInfo = FriendInfo(c, p),
                ArenaRank = visit.ArenaRank, ArenaPoint = visit.ArenaPoint, ArenaWin = visit.ArenaWin, ArenaLose = visit.ArenaLose, ArenaDraw = visit.ArenaDraw,
                ArenaDefenceWin = visit.ArenaDefenceWin, ArenaDefenceLose = visit.ArenaDefenceLose, ArenaDefenceDraw = visit.ArenaDefenceDraw,
                IsFriend = visit.IsFriend,
                IsFriendRequest = IsRequested(s, c.Player.PlayerUid, p.PlayerUid),
            };
            res.DefenceDeckCharacterIdList.AddRange(visit.DefenceDeckCharacterUidList.Where(p.Characters.ContainsKey).Select(uid => p.Characters[uid].CharacterId));
            return res;
        }

        /// <summary>Once a day a friend: the sender earns friendship points and the friend gets them by mail.</summary>
        static PkResSendFriendGift SendFriendGift(Call c, PkReqSendFriendGift req)
        {
            var s = c.State.Social;
            var me = c.Player;
            var res = new PkResSendFriendGift { FriendUid = req.FriendUid, FriendshipPoint = me.Info.FriendshipPoint };
            var key = Tuple.Create(me.PlayerUid, req.FriendUid);
            DateTime sent;
            if (!s.FriendsOf(me.PlayerUid).Contains(req.FriendUid)) res.Result = PacketResultCode.NoData;
            else if (s.Gifts.TryGetValue(key, out sent) && DateTime.UtcNow < sent + SocialState.GiftInterval) { res.Result = PacketResultCode.AlreadyAction; res.RemainTime = sent + SocialState.GiftInterval - DateTime.UtcNow; }
            else if (me.Info.FriendshipPoint + SocialState.GiftPoint > SocialState.MaxFriendshipPoint) res.Result = PacketResultCode.ERROR_FRIEND_FULL;
            else
            {
                s.Gifts[key] = DateTime.UtcNow;
                me.Info.FriendshipPoint += SocialState.GiftPoint;
                s.MailsOf(req.FriendUid).Add(s.NewMail(MailType.SocialPoint, me.Nickname, ItemType.FriendshipPoint, SocialState.GiftPoint));
                res.FriendshipPoint = me.Info.FriendshipPoint;
                res.RemainTime = SocialState.GiftInterval;
            }
            return res;
        }
        #endregion

        #region mail
        static PkResMailList GetMailList(Call c, PkReqMailList req)
        {
            var res = new PkResMailList();
            res.MailList.AddRange(c.State.Social.MailsOf(c.Player.PlayerUid).Where(m => m.MailUid > req.LastMailUid));
            return res;
        }

        /// <summary>Gold, cash, ap and points are added to the player; the full player info comes back.</summary>
        static PacketResultCode Give(PkPlayerInfo info, PkMailInfo mail)
        {
            switch ((ItemType)mail.GiftType)
            {
                case ItemType.Gold: info.Gold += mail.GiftCount; break;
                case ItemType.Cash: info.Cash += mail.GiftCount; break;
                case ItemType.ActionPoint: info.Ap += mail.GiftCount; break;
                case ItemType.HonorPoint: info.HonorPoint += mail.GiftCount; break;
                case ItemType.GuildShopPoint: info.GuildShopPoint += mail.GiftCount; break;
                case ItemType.ArenaTicket: info.ArenaTicket += mail.GiftCount; break;
                case ItemType.FriendshipPoint:
                    if (info.FriendshipPoint + mail.GiftCount > SocialState.MaxFriendshipPoint) return PacketResultCode.Rejected;
                    info.FriendshipPoint += mail.GiftCount;
                    break;
                default: return PacketResultCode.NoData;
            }
            return PacketResultCode.Success;
        }

        static PkResRecvMailGift RecvMailGift(Call c, PkReqRecvMailGift req)
        {
            var mails = c.State.Social.MailsOf(c.Player.PlayerUid);
            var mail = mails.FirstOrDefault(m => m.MailUid == req.MailUid);
            var res = new PkResRecvMailGift { MailUid = req.MailUid };
            res.Result = mail == null ? PacketResultCode.NoData : Give(c.Player.Info, mail);
            if (res.Result != PacketResultCode.Success) return res;
            mails.Remove(mail);
            res.RewardResultInfo = new PkRewardResultInfo { UpdatePlayerInfo = c.Player.Info };
            return res;
        }

        /// <summary>The social point mails from StartMailUid to EndMailUid, as many as fit under the cap.</summary>
        static PkResRecvAllSocialPointMail RecvAllSocialPointMail(Call c, PkReqRecvAllSocialPointMail req)
        {
            var mails = c.State.Social.MailsOf(c.Player.PlayerUid);
            long low = Math.Min(req.StartMailUid, req.EndMailUid), high = Math.Max(req.StartMailUid, req.EndMailUid);
            var res = new PkResRecvAllSocialPointMail();
            foreach (var mail in mails.Where(m => m.Type == (int)MailType.SocialPoint && m.MailUid >= low && m.MailUid <= high).OrderBy(m => m.MailUid).ToList())
            {
                if (Give(c.Player.Info, mail) != PacketResultCode.Success) break;
                mails.Remove(mail);
                res.MailUidList.Add(mail.MailUid);
            }
            if (res.MailUidList.Count == 0 && mails.Any(m => m.Type == (int)MailType.SocialPoint)) res.Result = PacketResultCode.Rejected;
            res.FriendshipPoint = c.Player.Info.FriendshipPoint;
            return res;
        }
        #endregion

        #region guild
        static bool IsManager(GuildMemberClass memberClass) { return memberClass == GuildMemberClass.Master || memberClass == GuildMemberClass.Manager; }

        static PkGuildInfo GuildSummary(Call c, Guild g)
        {
            var master = FindPlayer(c, g.Members.First(m => m.Value == GuildMemberClass.Master).Key);
            return new PkGuildInfo { Uid = g.Uid, Name = g.Name, Lv = g.Lv, MaxGuildMember = g.MaxMember, GuildMemberNum = g.Members.Count, MasterName = master.Nickname, MasterLv = master.Info.Lv, EmblemId1 = g.EmblemId1, EmblemId2 = g.EmblemId2, Color1 = g.Color1, Color2 = g.Color2 };
        }

        static PkGuildMemberInfo MemberInfo(Call c, Guild g, long uid, GuildMemberClass memberClass)
        {
            var p = FindPlayer(c, uid);
            return new PkGuildMemberInfo { PlayerUid = uid, MemberClass = memberClass, Name = p.Nickname, Lv = p.Info.Lv, ArenaPoint = c.State.Social.ScoreOf(uid), LastLoginTime = DateTime.UtcNow, IsAttendance = g.AttendedToday.Contains(uid), RepresentativeCharacterInfo = Representative(p) };
        }

        static PkResCheckGuildName CheckGuildName(Call c, PkReqCheckGuildName req)
        {
            bool taken = string.IsNullOrEmpty(req.GuildName) || c.State.Social.Guilds.Values.Any(g => g.Name == req.GuildName);
            return new PkResCheckGuildName { Result = taken ? PacketResultCode.GuildName : PacketResultCode.Success };
        }

        static PkResCreateGuild CreateGuild(Call c, PkReqCreateGuild req)
        {
            var s = c.State.Social;
            var me = c.Player;
            var res = new PkResCreateGuild { Gold = me.Info.Gold };
            if (s.GuildOf(me.PlayerUid) != null) res.Result = PacketResultCode.AlreadyAction;
            else if (s.Guilds.Values.Any(g => g.Applicants.Contains(me.PlayerUid))) res.Result = PacketResultCode.R_ALREADY_APPLIED_GUILD;
            else if (string.IsNullOrEmpty(req.GuildName) || s.Guilds.Values.Any(g => g.Name == req.GuildName)) res.Result = PacketResultCode.R_FAIL_CHEK_GUILD_NAME;
            else if (me.Info.Lv < ServerTables.Constant(FloatConstantID.NeedLevelForCreateGuild)) res.Result = PacketResultCode.Rejected;
            else if (!Pay(me.Info, (int)ServerTables.Constant(FloatConstantID.GoldCostForCreateGuild), 0)) res.Result = PacketResultCode.NotEnoughGold;
            else
            {
                var guild = new Guild { Uid = c.State.NextUid(), Key = Guid.NewGuid().ToString("N"), Name = req.GuildName, Desc = req.GuildDesc, EmblemId1 = req.EmblemId1, EmblemId2 = req.EmblemId2, Color1 = req.Color1, Color2 = req.Color2 };
                guild.Members.Add(me.PlayerUid, GuildMemberClass.Master);
                s.Guilds.Add(guild.Uid, guild);
                res.Gold = me.Info.Gold;
                res.GuildKey = guild.Key;
                res.GuildUid = guild.Uid;
            }
            return res;
        }

        /// <summary>Only the master of a guild left with nobody else can close it.</summary>
        static PkResDeleteGuild DeleteGuild(Call c)
        {
            var s = c.State.Social;
            var guild = s.GuildOf(c.Player.PlayerUid);
            if (guild == null) return new PkResDeleteGuild { Result = PacketResultCode.R_GUILD_NOT_JOINED };
            if (guild.Members[c.Player.PlayerUid] != GuildMemberClass.Master || guild.Members.Count > 1) return new PkResDeleteGuild { Result = PacketResultCode.Rejected };
            s.Guilds.Remove(guild.Uid);
            return new PkResDeleteGuild();
        }

        static PkResRecommendGuildList GetRecommendGuildList(Call c)
        {
            long me = c.Player.PlayerUid;
            var res = new PkResRecommendGuildList();
            res.GuildInfoList.AddRange(c.State.Social.Guilds.Values.Where(g => !g.Members.ContainsKey(me) && !g.Applicants.Contains(me) && g.Members.Count < g.MaxMember).OrderByDescending(g => g.Uid).Take(MaxRecommend).Select(g => GuildSummary(c, g)));
            return res;
        }

        static PkResJoinRequestGuildList GetJoinRequestGuildList(Call c)
        {
            var res = new PkResJoinRequestGuildList();
            res.GuildInfoList.AddRange(c.State.Social.Guilds.Values.Where(g => g.Applicants.Contains(c.Player.PlayerUid)).Select(g => GuildSummary(c, g)));
            return res;
        }

        /// <summary>By name, by uid, or (neither given) the caller's own; members see the key, managers the applicants.</summary>
        static PkResGuildInfo GetGuildInfo(Call c, PkReqGuildInfo req)
        {
            var s = c.State.Social;
            long me = c.Player.PlayerUid;
            Guild guild;
            if (!string.IsNullOrEmpty(req.GuildName)) guild = s.Guilds.Values.FirstOrDefault(g => g.Name == req.GuildName);
            else if (req.GuildUid != 0) s.Guilds.TryGetValue(req.GuildUid, out guild);
            else
            {
                guild = s.GuildOf(me);
                if (guild == null) return new PkResGuildInfo { Result = PacketResultCode.R_GUILD_NOT_JOINED };
            }
            if (guild == null) return new PkResGuildInfo { Result = PacketResultCode.NoData };
            guild.CheckDay();
            var res = new PkResGuildInfo
            {
                GuildUid = guild.Uid, Name = guild.Name, Desc = guild.Desc, Notice = guild.Notice, Lv = guild.Lv, Exp = guild.Exp, MaxGuildMember = guild.MaxMember,
                EmblemId1 = guild.EmblemId1, EmblemId2 = guild.EmblemId2, Color1 = guild.Color1, Color2 = guild.Color2,
                Sp = guild.Sp, IsAttendance = guild.AttendedToday.Contains(me), IsRecvAttendanceReward = guild.RewardedToday.Contains(me), YesterdayAttendanceNum = guild.YesterdayAttendanceNum,
            };
            res.MemberList.AddRange(guild.Members.Select(m => MemberInfo(c, guild, m.Key, m.Value)));
            res.GuildSkillList.AddRange(guild.Skills.Select(k => new PkGuildSkillInfo { GuildSkillId = k.Key, Lv = k.Value }));
            res.GuildMemberMissionInfoList.AddRange(guild.MissionJoins.Select(j => new PkGuildMemberMissionInfo { MissionId = j.Key.Item1, MemberUid = j.Key.Item2, JoinNum = j.Value }));
            GuildMemberClass myClass;
            if (guild.Members.TryGetValue(me, out myClass))
            {
                res.GuildKey = guild.Key;
                if (IsManager(myClass)) res.ApplicantList.AddRange(guild.Applicants.Select(uid => MemberInfo(c, guild, uid, GuildMemberClass.Common)));
            }
            return res;
        }

        static PkResJoinGuild JoinGuild(Call c, PkReqJoinGuild req)
        {
            var s = c.State.Social;
            long me = c.Player.PlayerUid;
            var res = new PkResJoinGuild { GuildUid = req.GuildUid };
            Guild guild;
            DateTime rejoin;
            if (s.GuildOf(me) != null) res.Result = PacketResultCode.AlreadyAction;
            else if (!s.Guilds.TryGetValue(req.GuildUid, out guild)) res.Result = PacketResultCode.ErrorPlayerGuildNotFound;
            else if (s.RejoinTime.TryGetValue(me, out rejoin) && DateTime.UtcNow < rejoin) { res.Result = PacketResultCode.ErrorPlayerJoinGuildTimeLimit; res.RemainTime = rejoin - DateTime.UtcNow; }
            else if (guild.Applicants.Contains(me)) res.Result = PacketResultCode.ErrorJoinRequestAlreadyExists;
            else if (s.Guilds.Values.Count(g => g.Applicants.Contains(me)) >= MaxJoinRequests) res.Result = PacketResultCode.ErrorPlayerJoinRequestCountLimit;
            else if (guild.Applicants.Count >= MaxGuildApplicants) res.Result = PacketResultCode.ErrorGuildJoinRequestCountLimit;
            else guild.Applicants.Add(me);
            return res;
        }

        static PkResCancelJoinGuild CancelJoinGuild(Call c, PkReqCancelJoinGuild req)
        {
            Guild guild;
            if (!c.State.Social.Guilds.TryGetValue(req.GuildUid, out guild) || !guild.Applicants.Remove(c.Player.PlayerUid))
                return new PkResCancelJoinGuild { Result = PacketResultCode.NoData, GuildUid = req.GuildUid };
            return new PkResCancelJoinGuild { GuildUid = req.GuildUid };
        }

        /// <summary>A master hands the guild over (or closes it) instead; leaving starts the rejoin wait.</summary>
        static PkResLeaveGuild LeaveGuild(Call c)
        {
            var s = c.State.Social;
            long me = c.Player.PlayerUid;
            var guild = s.GuildOf(me);
            if (guild == null) return new PkResLeaveGuild { Result = PacketResultCode.R_GUILD_NOT_JOINED };
            if (guild.Members[me] == GuildMemberClass.Master) return new PkResLeaveGuild { Result = PacketResultCode.Rejected };
            guild.Members.Remove(me);
            s.RejoinTime[me] = DateTime.UtcNow + SocialState.RejoinWait;
            return new PkResLeaveGuild { RemainRejoinTime = SocialState.RejoinWait };
        }

        /// <summary>The caller's guild and class when it is a master or manager there, else the refusal to answer.</summary>
        static PacketResultCode ManagedGuild(Call c, out Guild guild, out GuildMemberClass myClass)
        {
            guild = c.State.Social.GuildOf(c.Player.PlayerUid);
            myClass = GuildMemberClass.None;
            if (guild == null) return PacketResultCode.R_GUILD_NOT_JOINED;
            myClass = guild.Members[c.Player.PlayerUid];
            return IsManager(myClass) ? PacketResultCode.Success : PacketResultCode.Rejected;
        }

        static PkResAcceptJoinGuild AcceptJoinGuild(Call c, PkReqAcceptJoinGuild req)
        {
            var s = c.State.Social;
            Guild guild;
            GuildMemberClass myClass;
            var res = new PkResAcceptJoinGuild { ApplicantUid = req.ApplicantUid, Result = ManagedGuild(c, out guild, out myClass) };
            if (res.Result != PacketResultCode.Success) return res;
            if (!guild.Applicants.Contains(req.ApplicantUid)) res.Result = PacketResultCode.NoData;
            else if (s.GuildOf(req.ApplicantUid) != null) { guild.Applicants.Remove(req.ApplicantUid); res.Result = PacketResultCode.AlreadyAction; }
            else if (guild.Members.Count >= guild.MaxMember) res.Result = PacketResultCode.ErrorGuildMemberCountLimit;
            else
            {
                foreach (var other in s.Guilds.Values) other.Applicants.Remove(req.ApplicantUid);
                guild.Members.Add(req.ApplicantUid, GuildMemberClass.Common);
            }
            return res;
        }

        static PkResRejectJoinGuild RejectJoinGuild(Call c, PkReqRejectJoinGuild req)
        {
            Guild guild;
            GuildMemberClass myClass;
            var res = new PkResRejectJoinGuild { ApplicantUid = req.ApplicantUid, Result = ManagedGuild(c, out guild, out myClass) };
            if (res.Result == PacketResultCode.Success && !guild.Applicants.Remove(req.ApplicantUid)) res.Result = PacketResultCode.NoData;
            return res;
        }

        /// <summary>The master names up to two managers, or a new master (and becomes a common member).</summary>
        static PkResChangeGuildMemberClass ChangeGuildMemberClass(Call c, PkReqChangeGuildMemberClass req)
        {
            Guild guild;
            GuildMemberClass myClass;
            var memberClass = (GuildMemberClass)req.MemberClass;
            var res = new PkResChangeGuildMemberClass { MemberUid = req.MemberUid, MemberClass = req.MemberClass, Result = ManagedGuild(c, out guild, out myClass) };
            if (res.Result != PacketResultCode.Success) return res;
            if (myClass != GuildMemberClass.Master || req.MemberUid == c.Player.PlayerUid) res.Result = PacketResultCode.Rejected;
            else if (!guild.Members.ContainsKey(req.MemberUid)) res.Result = PacketResultCode.NoData;
            else if (memberClass == GuildMemberClass.Manager && guild.Members.Count(m => m.Value == GuildMemberClass.Manager) >= MaxSubMasters) res.Result = PacketResultCode.Rejected;
            else if (memberClass != GuildMemberClass.Master && memberClass != GuildMemberClass.Manager && memberClass != GuildMemberClass.Common) res.Result = PacketResultCode.Rejected;
            else
            {
                if (memberClass == GuildMemberClass.Master) guild.Members[c.Player.PlayerUid] = GuildMemberClass.Common;
                guild.Members[req.MemberUid] = memberClass;
            }
            return res;
        }

        /// <summary>The master sends away anyone else; a manager only common members.</summary>
        static PkResBanishGuildMember BanishGuildMember(Call c, PkReqBanishGuildMember req)
        {
            Guild guild;
            GuildMemberClass myClass;
            var res = new PkResBanishGuildMember { MemberUid = req.MemberUid, Result = ManagedGuild(c, out guild, out myClass) };
            if (res.Result != PacketResultCode.Success) return res;
            GuildMemberClass theirClass;
            if (!guild.Members.TryGetValue(req.MemberUid, out theirClass)) res.Result = PacketResultCode.NoData;
            else if (req.MemberUid == c.Player.PlayerUid || theirClass >= myClass) res.Result = PacketResultCode.Rejected;
            else guild.Members.Remove(req.MemberUid);
            return res;
        }

        static PkResUpdateGuild UpdateGuild(Call c, PkReqUpdateGuild req)
        {
            Guild guild;
            GuildMemberClass myClass;
            var res = new PkResUpdateGuild { Result = ManagedGuild(c, out guild, out myClass) };
            if (res.Result != PacketResultCode.Success) return res;
            guild.Desc = req.Desc;
            guild.Notice = req.Notice;
            return res;
        }

        static PkResGuildAttendance AttendanceGuild(Call c)
        {
            var guild = c.State.Social.GuildOf(c.Player.PlayerUid);
            if (guild == null) return new PkResGuildAttendance { Result = PacketResultCode.R_GUILD_NOT_JOINED };
            if (!guild.AttendedToday.Add(c.Player.PlayerUid)) return new PkResGuildAttendance { Result = PacketResultCode.AlreadyAction };
            guild.Sp += GuildSpPerAttendance;
            return new PkResGuildAttendance();
        }

        /// <summary>After the day's attendance, once: guild shop points by mail, more the more members came.</summary>
        static PkResGuildAttendanceReward RecvGuildAttendanceReward(Call c)
        {
            var s = c.State.Social;
            long me = c.Player.PlayerUid;
            var guild = s.GuildOf(me);
            if (guild == null) return new PkResGuildAttendanceReward { Result = PacketResultCode.R_GUILD_NOT_JOINED };
            if (!guild.AttendedToday.Contains(me) || !guild.RewardedToday.Add(me)) return new PkResGuildAttendanceReward { Result = PacketResultCode.AlreadyAction };
            s.MailsOf(me).Add(s.NewMail(MailType.GuildAttendanceReward, guild.Name, ItemType.GuildShopPoint, 10 * guild.AttendedToday.Count));
            return new PkResGuildAttendanceReward();
        }
        #endregion

        #region arena
        static PkArenaEnemyInfo EnemyInfo(Call c, Player p)
        {
            var guild = c.State.Social.GuildOf(p.PlayerUid);
            return new PkArenaEnemyInfo { PlayerUid = p.PlayerUid, Nickname = p.Nickname, Lv = p.Info.Lv, Score = c.State.Social.ScoreOf(p.PlayerUid), RepresentativeCharacterInfo = Representative(p), GuildName = guild == null ? null : guild.Name };
        }

        /// <summary>The three other players with a defence deck nearest the caller's score (the newest first), skipping the first ones on a refresh.</summary>
        static List<PkArenaEnemyInfo> Enemies(Call c, int skip)
        {
            var s = c.State.Social;
            int mine = s.ScoreOf(c.Player.PlayerUid);
            var others = Players(c).Where(p => p != c.Player && DeckCharacters(p).Count > 0).OrderBy(p => Math.Abs(s.ScoreOf(p.PlayerUid) - mine)).ThenByDescending(p => p.PlayerUid).ToList();
            if (others.Count > 3) others = others.Skip(skip % others.Count).Concat(others).Take(3).ToList();
            return others.Select(p => EnemyInfo(c, p)).ToList();
        }

        static PkResArenaEnemyList GetArenaEnemyList(Call c)
        {
            var res = new PkResArenaEnemyList { RemainTime = TimeSpan.FromMinutes(10) };
            res.EnemyList.AddRange(Enemies(c, 0));
            return res;
        }

        static PkResRefreshArenaEnemyList RefreshArenaEnemyList(Call c, PkReqRefreshArenaEnemyList req)
        {
            var info = c.Player.Info;
            if (!req.IsFree && !Pay(info, 0, ArenaRefreshCash)) return new PkResRefreshArenaEnemyList { Result = PacketResultCode.CASH_SHORTAGE, Cash = info.Cash };
            var res = new PkResRefreshArenaEnemyList { Cash = info.Cash, RemainTime = TimeSpan.FromMinutes(10) };
            res.EnemyList.AddRange(Enemies(c, 3));
            return res;
        }

        /// <summary>The heroes of the player's arena defence deck: the deck an arena attack fights.</summary>
        static List<PkCharacterInfo> DeckCharacters(Player p)
        {
            PkDeckInfo deck;
            return !p.Decks.TryGetValue((int)DeckType.ArenaDefence, out deck) ? new List<PkCharacterInfo>() : DeckSlots(deck).Where(p.Characters.ContainsKey).Select(uid => p.Characters[uid]).ToList();
        }

        static PkResArenaEnemyDeckInfo GetArenaEnemyDeckInfo(Call c, PkReqArenaEnemyDeckInfo req)
        {
            var enemy = FindPlayer(c, req.EnemyUid);
            if (enemy == null) return new PkResArenaEnemyDeckInfo { Result = PacketResultCode.NoData };
            var res = new PkResArenaEnemyDeckInfo();
            res.EnemyList.AddRange(DeckCharacters(enemy));
            return res;
        }

        /// <summary>A ticket goes in; the key names the match until it is ended.</summary>
        static PkResStartArenaMatch StartArenaMatch(Call c, PkReqStartArenaMatch req)
        {
            var s = c.State.Social;
            var p = c.Player;
            var deck = req.DeckInfo ?? p.Decks.Values.FirstOrDefault();
            var uids = deck == null ? new List<long>() : DeckSlots(deck).Where(uid => uid != 0).ToList();
            var res = new PkResStartArenaMatch { ArenaMatchType = req.ArenaMatchType, EnemyUid = req.EnemyUid, DefenceUid = req.DefenceUid, ArenaTicket = p.Info.ArenaTicket };
            if ((req.ArenaMatchType == ArenaMatchType.Rival ? !IsInTournament(s, p.PlayerUid) : FindPlayer(c, req.EnemyUid) == null) || uids.Count == 0 || uids.Any(uid => !p.Characters.ContainsKey(uid))) res.Result = PacketResultCode.NoData;
            else if (p.Info.ArenaTicket <= 0) res.Result = PacketResultCode.NotEnoughArenaTicket;
            else
            {
                p.Info.ArenaTicket--;
                res.ArenaTicket = p.Info.ArenaTicket;
                res.ArenaTicketRemainTime = ChargeArenaTicket(p);
                res.MatchKey = Guid.NewGuid().ToString("N");
                s.ArenaMatchKey[p.PlayerUid] = res.MatchKey;
                s.ArenaEnemy[p.PlayerUid] = req.EnemyUid;
                s.ArenaMatchTypes[p.PlayerUid] = req.ArenaMatchType;
                s.ArenaDefenceOfMatch[p.PlayerUid] = req.DefenceUid;
                p.DungeonDeck = uids;
                res.DeckCharacterInfoList.AddRange(uids.Select(uid => p.Characters[uid]));
            }
            return res;
        }

        static int Power(IEnumerable<PkCharacterInfo> deck) { return deck.Sum(ch => ch.Lv * ch.Rank); }

        /// <summary>The open match of that key ends as the client's battle ended: scores move both ways (a friend's or a rival's match moves none),
        /// and the enemy's defence list keeps the record with its replay.</summary>
        static PkResEndArenaMatch EndArenaMatch(Call c, PkReqEndArenaMatch req)
        {
            var s = c.State.Social;
            var p = c.Player;
            long enemyUid;
            string key;
            var res = new PkResEndArenaMatch { ArenaMatchType = ArenaMatchType.Normal };
            if (!s.ArenaMatchKey.TryGetValue(p.PlayerUid, out key) || key != req.MatchKey || !s.ArenaEnemy.TryGetValue(p.PlayerUid, out enemyUid)) return res;
            s.ArenaMatchKey.Remove(p.PlayerUid);
            ArenaMatchType matchType;
            s.ArenaMatchTypes.TryGetValue(p.PlayerUid, out matchType);
            res.ArenaMatchType = matchType;
            var result = (BattleInfo.BattleResultType)req.BattleResult;
            // A win stands only when the kill order names every position of the enemy's deck.
            if (result == BattleInfo.BattleResultType.Win && req.KillOrderList.Distinct().Count() < EnemyDeckSize(c, matchType, enemyUid)) result = BattleInfo.BattleResultType.Defeat;
            bool win = result == BattleInfo.BattleResultType.Win, draw = result == BattleInfo.BattleResultType.Draw;
            res.EnemyUid = enemyUid;
            int honor = ArenaWinHonor(c);
            if (matchType != ArenaMatchType.Friend && matchType != ArenaMatchType.Rival && !draw)
            {
                int gain = ArenaScoreToWin(s.ScoreOf(p.PlayerUid), s.ScoreOf(enemyUid));
                res.MyChangedScore = win ? gain : -gain;
                res.EnemyChangedScore = -res.MyChangedScore;
            }
            if (matchType == ArenaMatchType.Rival)
                res.MyNewScore = s.ScoreOf(p.PlayerUid);
            else
            {
                res.MyNewScore = s.ArenaScore[p.PlayerUid] = Math.Max(0, s.ScoreOf(p.PlayerUid) + res.MyChangedScore);
                res.EnemyNewScore = s.ArenaScore[enemyUid] = Math.Max(0, s.ScoreOf(enemyUid) + res.EnemyChangedScore);
            }
            res.RivalDataId = EndArenaRecord(c, matchType, enemyUid, result, req.ReplayData);
            CountGuildMission(c, MissionConditionID.ArenaBattle);
            if (win)
            {
                CountGuildMission(c, MissionConditionID.ArenaWin);
                res.RewardGold = ArenaWinGold;
                p.Info.Gold += ArenaWinGold;
                if (matchType == ArenaMatchType.Rival) PayRivalReward(p.Info, res);
                else PayWinReward(p.Info, res, ItemType.HonorPoint, honor);
            }
            res.RewardResultInfo = new PkRewardResultInfo { UpdatePlayerInfo = p.Info };
            return res;
        }

        static List<Player> Ranked(Call c)
        {
            var s = c.State.Social;
            return Players(c).OrderByDescending(p => s.ScoreOf(p.PlayerUid)).ThenBy(p => p.PlayerUid).ToList();
        }

        static PkResArenaRankerList GetArenaRankerList(Call c)
        {
            var s = c.State.Social;
            var res = new PkResArenaRankerList();
            var ranked = Ranked(c);
            for (int i = 0; i < ranked.Count && i < 100; i++)
            {
                var p = ranked[i];
                res.RankerList.Add(new PkArenaRankerInfo { PlayerUid = p.PlayerUid, Nickname = p.Nickname, Lv = p.Info.Lv, Score = s.ScoreOf(p.PlayerUid), Ranking = i + 1, RepresentativeCharacterInfo = Representative(p) });
            }
            return res;
        }

        static PkResArenaRanking GetArenaRanking(Call c)
        {
            var s = c.State.Social;
            int wins, taken;
            s.ArenaWin.TryGetValue(c.Player.PlayerUid, out wins);
            s.ArenaWinRewarded.TryGetValue(c.Player.PlayerUid, out taken);
            return new PkResArenaRanking { Ranking = Ranked(c).IndexOf(c.Player) + 1, Score = s.ScoreOf(c.Player.PlayerUid), WinNum = wins, RewardNum = taken, RemainTime = TimeSpan.FromDays(1) };
        }
        #endregion
    }
}
