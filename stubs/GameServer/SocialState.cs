// Stand-in for the game's server: what it keeps of friends, mail, guilds and the arena, in memory only.
using System;
using System.Collections.Generic;
using Protocol;
using ProjectRpg;

namespace GameServer
{
    public sealed class Guild
    {
        public long Uid;
        public string Key;
        public string Name;
        public string Desc;
        public string Notice;
        public int EmblemId1, EmblemId2, Color1, Color2;
        public int Lv = 1, Exp;
        public int MaxMember = GameConstant.DefaultMaxGuildMemberCount;
        /// <summary>Guild mission id and member uid to the times the member took part in it.</summary>
        public readonly Dictionary<Tuple<int, long>, int> MissionJoins = new Dictionary<Tuple<int, long>, int>();
        /// <summary>Member player uid to class, in joining order.</summary>
        public readonly Dictionary<long, GuildMemberClass> Members = new Dictionary<long, GuildMemberClass>();
        public readonly List<long> Applicants = new List<long>();
        public readonly HashSet<long> AttendedToday = new HashSet<long>();
        public readonly HashSet<long> RewardedToday = new HashSet<long>();
        public int YesterdayAttendanceNum;
        /// <summary>Skill points earned by attendance, and the skills' levels by skill id.</summary>
        public int Sp;
        public readonly Dictionary<int, int> Skills = new Dictionary<int, int>();
        DateTime m_day = DateTime.UtcNow.Date;

        /// <summary>A new day (UTC) starts the attendance afresh; the count of the day before is kept.</summary>
        public void CheckDay()
        {
            if (DateTime.UtcNow.Date == m_day) return;
            YesterdayAttendanceNum = DateTime.UtcNow.Date == m_day.AddDays(1) ? AttendedToday.Count : 0;
            m_day = DateTime.UtcNow.Date;
            AttendedToday.Clear();
            RewardedToday.Clear();
        }
    }

    /// <summary>The social side of every player, by player uid. Callers hold the lock of the GameState.</summary>
    public sealed class SocialState
    {
        public const int GiftPoint = 10;
        public const int MaxFriendshipPoint = 1000;
        public static readonly TimeSpan GiftInterval = TimeSpan.FromHours(24);
        public static TimeSpan RejoinWait { get { return TimeSpan.FromSeconds(ServerTables.Constant(FloatConstantID.GuildReJoinTimeLimit)); } }
        public const int StartArenaScore = 1000;

        public readonly Dictionary<long, HashSet<long>> Friends = new Dictionary<long, HashSet<long>>();
        /// <summary>Receiver to the senders of its pending requests.</summary>
        public readonly Dictionary<long, List<long>> Requests = new Dictionary<long, List<long>>();
        /// <summary>(sender, friend) to when the sender's last gift went.</summary>
        public readonly Dictionary<Tuple<long, long>, DateTime> Gifts = new Dictionary<Tuple<long, long>, DateTime>();
        public readonly Dictionary<long, int> DeleteNum = new Dictionary<long, int>();

        public readonly Dictionary<long, List<PkMailInfo>> Mails = new Dictionary<long, List<PkMailInfo>>();
        long m_nextMailUid;

        public readonly Dictionary<long, Guild> Guilds = new Dictionary<long, Guild>();
        public readonly Dictionary<long, DateTime> RejoinTime = new Dictionary<long, DateTime>();

        public readonly Dictionary<long, int> ArenaScore = new Dictionary<long, int>();
        public readonly Dictionary<long, int> ArenaWin = new Dictionary<long, int>();
        public readonly Dictionary<long, long> ArenaEnemy = new Dictionary<long, long>();
        public readonly Dictionary<long, string> ArenaMatchKey = new Dictionary<long, string>();

        public readonly Dictionary<long, ArenaMatchType> ArenaMatchTypes = new Dictionary<long, ArenaMatchType>();
        /// <summary>The defence record a revenge match answers, by the attacker's uid.</summary>
        public readonly Dictionary<long, long> ArenaDefenceOfMatch = new Dictionary<long, long>();
        public readonly Dictionary<long, int> ArenaLose = new Dictionary<long, int>();
        public readonly Dictionary<long, int> ArenaWinRewarded = new Dictionary<long, int>();
        public readonly List<ArenaDefence> ArenaDefences = new List<ArenaDefence>();
        public readonly Dictionary<long, Tournament> Tournaments = new Dictionary<long, Tournament>();
        public readonly Dictionary<long, GuildDungeonRecord> GuildDungeon = new Dictionary<long, GuildDungeonRecord>();
        public readonly Dictionary<long, string> GuildDungeonKey = new Dictionary<long, string>();
        public readonly Dictionary<long, int> InviteNum = new Dictionary<long, int>();
        /// <summary>Dungeon id to the heroes (character id to times) of the decks that cleared it.</summary>
        public readonly Dictionary<int, Dictionary<int, int>> DungeonUse = new Dictionary<int, Dictionary<int, int>>();

        /// <summary>One attack on a defender: how it went, the replay the attacker's client recorded, and the defender's revenge.</summary>
        public sealed class ArenaDefence
        {
            public long DefenceUid, DefenderUid, AttackerUid;
            public bool IsSuccessDefence, IsDrawDefence;
            public DateTime Time;
            public byte[] Replay;
            public BattleInfo.BattleResultType? Revenge;
        }

        public sealed class Tournament
        {
            public DateTime End;
            /// <summary>The rival to beat next; 0 once all are beaten.</summary>
            public int RivalDataId;
        }

        /// <summary>A player's guild dungeon runs of the day and damage by day and week (UTC; the week starts on Monday).</summary>
        public sealed class GuildDungeonRecord
        {
            public int Played;
            public long Today, Yesterday, Weekly;
            DateTime m_day = DateTime.UtcNow.Date;

            public void CheckDay()
            {
                var today = DateTime.UtcNow.Date;
                if (today == m_day) return;
                Yesterday = today == m_day.AddDays(1) ? Today : 0;
                if (today.DayOfWeek == DayOfWeek.Monday || today - m_day >= TimeSpan.FromDays(7)) Weekly = 0;
                Today = 0;
                Played = 0;
                m_day = today;
            }
        }

        public HashSet<long> FriendsOf(long uid)
        {
            HashSet<long> set;
            if (!Friends.TryGetValue(uid, out set)) Friends[uid] = set = new HashSet<long>();
            return set;
        }

        public List<long> RequestsTo(long uid)
        {
            List<long> list;
            if (!Requests.TryGetValue(uid, out list)) Requests[uid] = list = new List<long>();
            return list;
        }

        /// <summary>A player's mailbox; a new one holds a welcome gift of gold.</summary>
        public List<PkMailInfo> MailsOf(long uid)
        {
            List<PkMailInfo> list;
            if (!Mails.TryGetValue(uid, out list))
            {
                Mails[uid] = list = new List<PkMailInfo>();
                list.Add(NewMail(MailType.EventReward, "GM", ItemType.Gold, 500));
            }
            return list;
        }

        public PkMailInfo NewMail(MailType type, string sender, ItemType giftType, int count)
        {
            return new PkMailInfo { MailUid = ++m_nextMailUid, Type = (int)type, SenderName = sender, GiftType = (int)giftType, GiftCount = count, RemainTime = TimeSpan.FromDays(7) };
        }

        public Guild GuildOf(long uid)
        {
            foreach (var guild in Guilds.Values)
                if (guild.Members.ContainsKey(uid)) { guild.CheckDay(); return guild; }
            return null;
        }

        public int ScoreOf(long uid)
        {
            int score;
            return ArenaScore.TryGetValue(uid, out score) ? score : StartArenaScore;
        }
    }
}
