// Stand-in for the game's server: the arena's defence records, replays, friends and tournament, and the guild dungeon
// and ranking handlers, answering from SocialState.
using System;
using System.Collections.Generic;
using System.Linq;
using Protocol;
using ProjectRpg;

namespace GameServer
{
    public static partial class GameHandlers
    {
        const int TournamentJoinCash = 50;
        const int GuildSpPerAttendance = 10, GuildDungeonTickets = 3, GuildDungeonPointPerDamage = 100, GuildDungeonMaxPoint = 100;
        static readonly TimeSpan TournamentTime = TimeSpan.FromDays(1);

        #region arena
        /// <summary>Counts the win or loss, keeps the defence record (with the replay) on the enemy's side,
        /// marks the revenge on the record it answers, and moves a won tournament on to its next rival, counting nothing of the
        /// arena's; gives the rival fought (0 for a match of players).</summary>
        static int EndArenaRecord(Call c, ArenaMatchType matchType, long enemyUid, BattleInfo.BattleResultType result, byte[] replay)
        {
            var s = c.State.Social;
            long me = c.Player.PlayerUid;
            bool win = result == BattleInfo.BattleResultType.Win, draw = result == BattleInfo.BattleResultType.Draw;
            if (matchType == ArenaMatchType.Rival)
            {
                SocialState.Tournament tournament;
                if (!s.Tournaments.TryGetValue(me, out tournament)) return 0;
                int fought = tournament.RivalDataId;
                if (win) tournament.RivalDataId = NextRival(fought);
                return fought;
            }
            if (!draw) Count(win ? s.ArenaWin : s.ArenaLose, me);
            long answered;
            s.ArenaDefenceOfMatch.TryGetValue(me, out answered);
            if (matchType == ArenaMatchType.Revenge)
            {
                var record = s.ArenaDefences.FirstOrDefault(d => d.DefenceUid == answered && d.DefenderUid == me);
                if (record != null) record.Revenge = result;
            }
            if (matchType == ArenaMatchType.Friend) return 0;
            s.ArenaDefences.Add(new SocialState.ArenaDefence
            {
                DefenceUid = c.State.NextUid(), DefenderUid = enemyUid, AttackerUid = me, Time = DateTime.UtcNow,
                IsSuccessDefence = result == BattleInfo.BattleResultType.Defeat, IsDrawDefence = draw, Replay = replay,
            });
            return 0;
        }

        /// <summary>What a win against that score earns, as the enemy's row shows it (ArenaEnemyListBoxtUI.SetGetArenaScoreToWin):
        /// 11 against a higher score, 10 against an equal one, 9 against a lower one.</summary>
        static int ArenaScoreToWin(int mine, int enemy) { return 10 + Math.Sign(enemy - mine); }

        /// <summary>The honour of a win, as the enemy's row shows it (ArenaBaseListBoxUI.GetGainHonorPoint): the VictoryHonor of the
        /// caller's grade; 0 below them all.</summary>
        static int ArenaWinHonor(Call c)
        {
            var grade = ArenaGradeOf(c, c.Player);
            return grade == null ? 0 : grade.VictoryHonor;
        }

        /// <summary>The player's grade in ArenaGradeDatas (the client's table of ArenaDataIndex 0, which this server answers), the first
        /// grade whose score the player has and whose rank (0: any) it is within, as ArenaInfoManager.GetArenaGrade finds it; null below them all.</summary>
        static ArenaGradeData ArenaGradeOf(Call c, Player p)
        {
            int score = c.State.Social.ScoreOf(p.PlayerUid), rank = Ranked(c).IndexOf(p) + 1;
            return ServerTables.Get<ArenaGradeDatas>().ArrayDatas.Where(g => g != null && g.ID != ArenaGradeID.None).OrderBy(g => g.ID)
                .FirstOrDefault(g => score >= g.RequireScore && (g.RequireRank <= 0 || rank <= g.RequireRank));
        }

        /// <summary>A beaten rival's row pays its rewards: honour and cash.</summary>
        static void PayRivalReward(PkPlayerInfo info, PkResEndArenaMatch res)
        {
            var rival = ServerTables.Get<ArenaRivalDatas>().ArrayDatas.FirstOrDefault(r => r != null && (int)r.ID == res.RivalDataId);
            if (rival == null) return;
            PayWinReward(info, res, rival.RewardItemType01, rival.RewardItemNum01);
            PayWinReward(info, res, rival.RewardItemType02, rival.RewardItemNum02);
        }

        /// <summary>Pays a win's honour or cash and lists it in the answer's win rewards, where the arena's result panel reads the honour.</summary>
        static void PayWinReward(PkPlayerInfo info, PkResEndArenaMatch res, ItemType type, int amount)
        {
            if (type == ItemType.HonorPoint) info.HonorPoint += amount;
            else if (type == ItemType.Cash) info.Cash += amount;
            else return;
            res.WinRewardInfoList.Add(new PkItemInfo { ItemType = (int)type, Amount = amount });
        }

        static int EnemyDeckSize(Call c, ArenaMatchType matchType, long enemyUid)
        {
            SocialState.Tournament t;
            if (matchType == ArenaMatchType.Rival) return c.State.Social.Tournaments.TryGetValue(c.Player.PlayerUid, out t) ? ServerTables.RivalDeckSize(t.RivalDataId) : 0;
            var enemy = FindPlayer(c, enemyUid);
            return enemy == null ? 0 : DeckCharacters(enemy).Count;
        }

        static bool IsInTournament(SocialState s, long uid)
        {
            SocialState.Tournament t;
            return s.Tournaments.TryGetValue(uid, out t) && t.End > DateTime.UtcNow && t.RivalDataId != 0;
        }

        static void Count(Dictionary<long, int> counts, long uid)
        {
            int n;
            counts.TryGetValue(uid, out n);
            counts[uid] = n + 1;
        }

        /// <summary>The rival after this one in the rival table's order (the first after -1); 0 once the last is beaten.</summary>
        static int NextRival(int rivalDataId)
        {
            var ids = ServerTables.ArenaRivals().ToList();
            if (rivalDataId == 0) return 0;
            int at = rivalDataId < 0 ? -1 : ids.IndexOf(rivalDataId);
            return at + 1 < ids.Count ? ids[at + 1] : 0;
        }

        /// <summary>The newest attacks on the caller, with their attacker and whether the revenge has been fought.</summary>
        static PkResArenaDefenceList GetArenaDefenceList(Call c)
        {
            var s = c.State.Social;
            var res = new PkResArenaDefenceList();
            foreach (var d in s.ArenaDefences.Where(d => d.DefenderUid == c.Player.PlayerUid).OrderByDescending(d => d.DefenceUid))
            {
                var attacker = FindPlayer(c, d.AttackerUid);
                if (attacker == null) continue;
                var guild = s.GuildOf(attacker.PlayerUid);
                res.DefenceInfoList.Add(new PkArenaDefenceInfo
                {
                    EnemyUid = d.AttackerUid, DefenceUid = d.DefenceUid, Nickname = attacker.Nickname, Lv = attacker.Info.Lv, RepresentativeCharacterInfo = Representative(attacker),
                    IsSuccessDefence = d.IsSuccessDefence, IsDrawDefence = d.IsDrawDefence, ElapsedTime = DateTime.UtcNow - d.Time,
                    IsSuccessRevenge = d.Revenge == BattleInfo.BattleResultType.Win, IsFailRevenge = d.Revenge == BattleInfo.BattleResultType.Defeat, IsDrawRevenge = d.Revenge == BattleInfo.BattleResultType.Draw,
                    GuildName = guild == null ? null : guild.Name,
                });
            }
            return res;
        }

        /// <summary>The replay of a defence record of the caller's (as the defender or the attacker).</summary>
        static PkResArenaReplayData GetArenaReplayData(Call c, PkReqArenaReplayData req)
        {
            long me = c.Player.PlayerUid;
            var d = c.State.Social.ArenaDefences.FirstOrDefault(r => r.DefenceUid == req.DefenceUid && (r.DefenderUid == me || r.AttackerUid == me));
            if (d == null || d.Replay == null) return new PkResArenaReplayData { Result = PacketResultCode.NoData, EnemyUid = req.EnemyUid, DefenceUid = req.DefenceUid };
            return new PkResArenaReplayData { ReplayData = d.Replay, EnemyUid = req.EnemyUid, DefenceUid = req.DefenceUid };
        }

        static PkResArenaFriendList GetArenaFriendList(Call c)
        {
            var s = c.State.Social;
            var res = new PkResArenaFriendList();
            foreach (var p in Players(c).Where(p => s.FriendsOf(c.Player.PlayerUid).Contains(p.PlayerUid)).OrderByDescending(p => s.ScoreOf(p.PlayerUid)))
            {
                int win, lose;
                s.ArenaWin.TryGetValue(p.PlayerUid, out win);
                s.ArenaLose.TryGetValue(p.PlayerUid, out lose);
                var guild = s.GuildOf(p.PlayerUid);
                res.FriendList.Add(new PkArenaFriendInfo { FriendUid = p.PlayerUid, Nickname = p.Nickname, Lv = p.Info.Lv, Score = s.ScoreOf(p.PlayerUid), WinNum = win, LoseNum = lose, RepresentativeCharacterInfo = Representative(p), GuildName = guild == null ? null : guild.Name });
            }
            return res;
        }

        /// <summary>A joined tournament answers its rival and time left; none (or one run out) is NoData.</summary>
        static PkResArenaTournament GetArenaTournament(Call c)
        {
            SocialState.Tournament t;
            if (!c.State.Social.Tournaments.TryGetValue(c.Player.PlayerUid, out t) || t.End <= DateTime.UtcNow) return new PkResArenaTournament { Result = PacketResultCode.NoData };
            return new PkResArenaTournament { RemainTime = t.End - DateTime.UtcNow, RivalDataId = t.RivalDataId };
        }

        /// <summary>Joining costs cash and starts at the first rival, for a day.</summary>
        static PkResJoinArenaTournament JoinArenaTournament(Call c)
        {
            var s = c.State.Social;
            SocialState.Tournament t;
            if (s.Tournaments.TryGetValue(c.Player.PlayerUid, out t) && t.End > DateTime.UtcNow) return new PkResJoinArenaTournament { Result = PacketResultCode.AlreadyAction };
            if (!Pay(c.Player.Info, 0, TournamentJoinCash)) return new PkResJoinArenaTournament { Result = PacketResultCode.CASH_SHORTAGE };
            t = s.Tournaments[c.Player.PlayerUid] = new SocialState.Tournament { End = DateTime.UtcNow + TournamentTime, RivalDataId = NextRival(-1) };
            return new PkResJoinArenaTournament { RemainTime = TournamentTime, ArenaRivalDataId = t.RivalDataId };
        }

        /// <summary>The bonuses of ArenaBonusDatas are taken in order, each once, when the wins reach its RequireVictory, and pay its reward.</summary>
        static PkResArenaWinReward RecvArenaWinReward(Call c)
        {
            var s = c.State.Social;
            long me = c.Player.PlayerUid;
            int wins, taken;
            s.ArenaWin.TryGetValue(me, out wins);
            s.ArenaWinRewarded.TryGetValue(me, out taken);
            var bonus = ServerTables.Get<ArenaBonusDatas>().ArrayDatas.FirstOrDefault(b => b != null && (int)b.ID == taken + 1);
            if (bonus == null || wins < bonus.RequireVictory) return new PkResArenaWinReward { Result = PacketResultCode.AlreadyAction, RewardNum = taken };
            s.ArenaWinRewarded[me] = taken + 1;
            return new PkResArenaWinReward { RewardNum = taken + 1, RewardResultInfo = Give(c, bonus.RewardItemType, bonus.RewardItemID, bonus.RewardItemValue) };
        }
        #endregion

        #region guild dungeon
        static SocialState.GuildDungeonRecord DungeonRecord(Call c, long uid)
        {
            SocialState.GuildDungeonRecord r;
            if (!c.State.Social.GuildDungeon.TryGetValue(uid, out r)) c.State.Social.GuildDungeon[uid] = r = new SocialState.GuildDungeonRecord();
            r.CheckDay();
            return r;
        }

        static long GuildWeeklyDamage(Call c, Guild g) { return g.Members.Keys.Sum(uid => DungeonRecord(c, uid).Weekly); }

        static List<Guild> GuildsByDungeonDamage(Call c)
        {
            return c.State.Social.Guilds.Values.OrderByDescending(g => GuildWeeklyDamage(c, g)).ThenBy(g => g.Uid).ToList();
        }

        static PkResGuildDungeonInfo GetGuildDungeonInfo(Call c)
        {
            var guild = c.State.Social.GuildOf(c.Player.PlayerUid);
            if (guild == null) return new PkResGuildDungeonInfo { Result = PacketResultCode.R_GUILD_NOT_JOINED };
            var data = ServerTables.GuildDungeons();
            var mine = DungeonRecord(c, c.Player.PlayerUid);
            var yesterday = guild.Members.Keys.OrderByDescending(uid => DungeonRecord(c, uid).Yesterday).ToList();
            return new PkResGuildDungeonInfo
            {
                DungeonId = data.Length == 0 ? 0 : (int)data[0], RemainTime = DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow,
                RemainTicket = GuildDungeonTickets - mine.Played, Ranking = GuildsByDungeonDamage(c).IndexOf(guild) + 1, WeeklyTotalDamage = GuildWeeklyDamage(c, guild),
                MyYesterdayDamage = mine.Yesterday, MyYesterdayRanking = mine.Yesterday > 0 ? yesterday.IndexOf(c.Player.PlayerUid) + 1 : 0, MyTodayDamage = mine.Today,
                IsEnablePlay = data.Length > 0 && mine.Played < GuildDungeonTickets,
            };
        }

        static PkResGuildDungeonMemberInfoList GetGuildDungeonMemberInfoList(Call c)
        {
            var guild = c.State.Social.GuildOf(c.Player.PlayerUid);
            if (guild == null) return new PkResGuildDungeonMemberInfoList { Result = PacketResultCode.R_GUILD_NOT_JOINED };
            var res = new PkResGuildDungeonMemberInfoList();
            foreach (var p in guild.Members.Keys.Select(uid => FindPlayer(c, uid)).Where(p => p != null).OrderByDescending(p => DungeonRecord(c, p.PlayerUid).Weekly))
            {
                var r = DungeonRecord(c, p.PlayerUid);
                res.MemberDungeonInfoList.Add(new PkGuildMemberDungeonInfo { MemberUid = p.PlayerUid, Nickname = p.Nickname, Lv = p.Info.Lv, RepresentativeCharacterInfo = Representative(p), YesterdayDamage = r.Yesterday, WeeklyTotalDamage = r.Weekly });
            }
            return res;
        }

        /// <summary>A ticket of the day goes in for the guild dungeon and the deck sent (with a member's hero taken along).</summary>
        static PkResStartGuildDungeon StartGuildDungeon(Call c, PkReqStartGuildDungeon req)
        {
            var p = c.Player;
            var guild = c.State.Social.GuildOf(p.PlayerUid);
            var uids = req.DeckInfo == null ? new List<long>() : DeckSlots(req.DeckInfo).Where(uid => uid != 0).ToList();
            if (guild == null) return new PkResStartGuildDungeon { Result = PacketResultCode.R_GUILD_NOT_JOINED };
            if (!ServerTables.GuildDungeons().Contains((DungeonID)req.DungeonId) || uids.Count == 0 || uids.Any(uid => !p.Characters.ContainsKey(uid)))
                return new PkResStartGuildDungeon { Result = PacketResultCode.NoData };
            var record = DungeonRecord(c, p.PlayerUid);
            if (record.Played >= GuildDungeonTickets) return new PkResStartGuildDungeon { Result = PacketResultCode.AlreadyAction };
            record.Played++;
            CountGuildMission(c, MissionConditionID.GuildDungeonEnter);
            var res = new PkResStartGuildDungeon { DungeonKey = Guid.NewGuid().ToString("N") };
            c.State.Social.GuildDungeonKey[p.PlayerUid] = res.DungeonKey;
            res.DeckCharacterInfoList.AddRange(uids.Select(uid => p.Characters[uid]));
            var member = req.TakeMemberUId != 0 && guild.Members.ContainsKey(req.TakeMemberUId) ? FindPlayer(c, req.TakeMemberUId) : null;
            if (member != null) res.GuildMemberCharacterInfo = Representative(member);
            return res;
        }

        /// <summary>The open run of that key ends: its damage counts for the day and the week, and earns guild shop points.</summary>
        static PkResEndGuildDungeon EndGuildDungeon(Call c, PkReqEndGuildDungeon req)
        {
            var s = c.State.Social;
            string key;
            if (!s.GuildDungeonKey.TryGetValue(c.Player.PlayerUid, out key) || key != req.DungeonKey || req.Damage < 0) return new PkResEndGuildDungeon { Result = PacketResultCode.NoData };
            s.GuildDungeonKey.Remove(c.Player.PlayerUid);
            var record = DungeonRecord(c, c.Player.PlayerUid);
            record.Today += req.Damage;
            record.Weekly += req.Damage;
            int point = (int)Math.Min(GuildDungeonMaxPoint, req.Damage / GuildDungeonPointPerDamage);
            c.Player.Info.GuildShopPoint += point;
            return new PkResEndGuildDungeon { RewardGuildShopPoint = point };
        }

        static PkResGuildDungeonRankingList GetGuildDungeonRankingList(Call c)
        {
            var res = new PkResGuildDungeonRankingList();
            var ranked = GuildsByDungeonDamage(c);
            for (int i = 0; i < ranked.Count; i++)
            {
                var g = ranked[i];
                res.GuildDungeonRankingInfoList.Add(new PkGuildDungeonRankingInfo { Uid = g.Uid, Name = g.Name, EmblemId1 = g.EmblemId1, EmblemId2 = g.EmblemId2, Color1 = g.Color1, Color2 = g.Color2, Ranking = i + 1, TotalDamage = GuildWeeklyDamage(c, g) });
            }
            return res;
        }

        static PkResGuildDungeonIndividualRankingList GetGuildDungeonIndividualRankingList(Call c)
        {
            var s = c.State.Social;
            var ranked = Players(c).Where(p => s.GuildOf(p.PlayerUid) != null && DungeonRecord(c, p.PlayerUid).Weekly > 0).OrderByDescending(p => DungeonRecord(c, p.PlayerUid).Weekly).ThenBy(p => p.PlayerUid).ToList();
            var res = new PkResGuildDungeonIndividualRankingList { AllUserTotalDamage = ranked.Sum(p => DungeonRecord(c, p.PlayerUid).Weekly), MyTotalDamage = DungeonRecord(c, c.Player.PlayerUid).Weekly, MyRanking = ranked.IndexOf(c.Player) + 1 };
            for (int i = 0; i < ranked.Count && i < 100; i++)
            {
                var p = ranked[i];
                var g = s.GuildOf(p.PlayerUid);
                res.RankerList.Add(new PkGuildDungeonIndividualRankerInfo { Ranking = i + 1, PlayerUid = p.PlayerUid, Nickname = p.Nickname, Lv = p.Info.Lv, RepresentativeCharacterInfo = Representative(p), GuildName = g.Name, TotalDamage = DungeonRecord(c, p.PlayerUid).Weekly, EmblemId1 = g.EmblemId1, EmblemId2 = g.EmblemId2, Color1 = g.Color1, Color2 = g.Color2 });
            }
            return res;
        }
        #endregion

        #region guild ranking
        /// <summary>Guilds by level, then members, then age.</summary>
        static PkResTopGuildList GetTopGuildList(Call c)
        {
            var res = new PkResTopGuildList();
            var ranked = c.State.Social.Guilds.Values.OrderByDescending(g => g.Lv).ThenByDescending(g => g.Members.Count).ThenBy(g => g.Uid).Take(100).ToList();
            for (int i = 0; i < ranked.Count; i++)
            {
                var g = ranked[i];
                res.GuildRankingInfoList.Add(new PkGuildRankingInfo { Uid = g.Uid, Name = g.Name, Lv = g.Lv, Exp = g.Exp, EmblemId1 = g.EmblemId1, EmblemId2 = g.EmblemId2, Color1 = g.Color1, Color2 = g.Color2, Ranking = i + 1 });
            }
            return res;
        }
        #endregion
        #region guild missions
        /// <summary>The player's action counts for each open guild mission of that condition, up to the mission's joins a
        /// member; each join earns the guild the mission's exp, and the guild levels up as its level table needs.</summary>
        static void CountGuildMission(Call c, MissionConditionID condition)
        {
            var guild = c.State.Social.GuildOf(c.Player.PlayerUid);
            if (guild == null) return;
            foreach (var mission in ServerTables.Get<GuildMissionDatas>().ArrayDatas.Where(m => m.ConditionID == condition && m.ActivationGuildLevel <= guild.Lv))
            {
                var key = Tuple.Create((int)mission.ID, c.Player.PlayerUid);
                int joins;
                guild.MissionJoins.TryGetValue(key, out joins);
                if (joins >= mission.MissionJoinCount) continue;
                guild.MissionJoins[key] = joins + 1;
                guild.Exp += mission.RewardGuildLevelExp;
            }
            var levels = ServerTables.Get<GuildLevelDatas>().ArrayDatas;
            GuildLevelData level, next;
            while ((level = levels.FirstOrDefault(l => (int)l.ID == guild.Lv)) != null && (next = levels.FirstOrDefault(l => (int)l.ID == guild.Lv + 1)) != null && guild.Exp >= level.NeedGuildExp)
            {
                guild.Exp -= level.NeedGuildExp;
                guild.Lv++;
                guild.MaxMember = next.MaxGulidMemberCount;
            }
        }
        #endregion

        #region friend visit
        /// <summary>Another player's heroes, arena defence deck and arena record, as its visitor sees them.</summary>
        static PkResVisitFriend VisitFriend(Call c, PkReqVisitFriend req)
        {
            var s = c.State.Social;
            var p = FindPlayer(c, req.FriendUid);
            if (p == null || p == c.Player) return new PkResVisitFriend { Result = PacketResultCode.NoData, FriendUid = req.FriendUid };
            int win, lose;
            s.ArenaWin.TryGetValue(p.PlayerUid, out win);
            s.ArenaLose.TryGetValue(p.PlayerUid, out lose);
            var defences = s.ArenaDefences.Where(d => d.DefenderUid == p.PlayerUid).ToList();
            var res = new PkResVisitFriend
            {
                FriendUid = p.PlayerUid, Nickname = p.Nickname, Lv = p.Info.Lv, Exp = p.Info.Exp, RepresentativeCharacterUid = p.RepresentativeCharacterUid,
                ArenaRank = Ranked(c).IndexOf(p) + 1, ArenaPoint = s.ScoreOf(p.PlayerUid), ArenaWin = win, ArenaLose = lose,
                ArenaDefenceWin = defences.Count(d => d.IsSuccessDefence), ArenaDefenceDraw = defences.Count(d => d.IsDrawDefence), ArenaDefenceLose = defences.Count(d => !d.IsSuccessDefence && !d.IsDrawDefence),
                IsFriend = s.FriendsOf(c.Player.PlayerUid).Contains(p.PlayerUid),
            };
            res.CharacterList.AddRange(p.Characters.Values);
            PkDeckInfo deck;
            if (p.Decks.TryGetValue((int)DeckType.ArenaDefence, out deck)) res.DefenceDeckCharacterUidList.AddRange(DeckSlots(deck));
            return res;
        }
        #endregion

        #region heroes used
        static void CountDungeonUse(Call c, int dungeonId, List<long> deck)
        {
            var p = c.Player;
            Dictionary<int, int> use;
            if (!c.State.Social.DungeonUse.TryGetValue(dungeonId, out use)) c.State.Social.DungeonUse[dungeonId] = use = new Dictionary<int, int>();
            foreach (var uid in deck.Where(p.Characters.ContainsKey))
            {
                int n;
                use.TryGetValue(p.Characters[uid].CharacterId, out n);
                use[p.Characters[uid].CharacterId] = n + 1;
            }
        }

        /// <summary>For each dungeon asked, the heroes of its clearing decks, most used first.</summary>
        static PkResTopDungeonUseCharacterInfo GetTopDungeonUseCharacterInfo(Call c, PkReqTopDungeonUseCharacterInfo req)
        {
            var res = new PkResTopDungeonUseCharacterInfo();
            foreach (int dungeonId in req.DungeonId)
            {
                Dictionary<int, int> use;
                if (!c.State.Social.DungeonUse.TryGetValue(dungeonId, out use)) use = new Dictionary<int, int>();
                var info = new PkTopDungeonUseCharacterInfo { DungeonId = dungeonId, TotalUseNum = use.Values.Sum() };
                foreach (var kv in use.OrderByDescending(kv => kv.Value).ThenBy(kv => kv.Key).Take(10))
                {
                    info.CharacterIdList.Add(kv.Key);
                    info.UseNumList.Add(kv.Value);
                }
                res.TopDungeonUseCharacterInfoList.Add(info);
            }
            return res;
        }
        #endregion
        #region guild skill
        /// <summary>A master or manager raises a skill a level, when the guild's level reaches the level's and its points pay for it;
        /// more members is a larger guild.</summary>
        static PkResGuildSkillLevelUp LevelUpGuildSkill(Call c, PkReqGuildSkillLevelUp req)
        {
            Guild guild;
            GuildMemberClass myClass;
            var res = new PkResGuildSkillLevelUp { GuildSkillId = req.GuildSkillId, Result = ManagedGuild(c, out guild, out myClass) };
            if (res.Result != PacketResultCode.Success) return res;
            int lv;
            guild.Skills.TryGetValue(req.GuildSkillId, out lv);
            res.Sp = guild.Sp;
            res.Lv = lv;
            var next = ServerTables.GuildSkillLevel((GuildSkillID)req.GuildSkillId, lv + 1);
            if (next == null || next.GuildSkillLevelUpActive > guild.Lv) res.Result = PacketResultCode.Rejected;
            else if (guild.Sp < next.GuildSkillLevelUpNeedPoint) res.Result = PacketResultCode.NotEnoughAbilityPoint;
            else
            {
                res.Sp = guild.Sp -= next.GuildSkillLevelUpNeedPoint;
                res.Lv = guild.Skills[req.GuildSkillId] = lv + 1;
                if ((GuildSkillID)req.GuildSkillId == GuildSkillID.GuildMemberMaxUp)
                {
                    var current = ServerTables.GuildSkillLevel(GuildSkillID.GuildMemberMaxUp, lv);
                    guild.MaxMember += next.GuildSkillValue - (current == null ? 0 : current.GuildSkillValue);
                }
            }
            return res;
        }
        #endregion
        #region friend invite
        /// <summary>One friend invited through the platform; each invite count the reward table names sends its reward by mail.</summary>
        static PkResInviteFriend InviteFriend(Call c)
        {
            var s = c.State.Social;
            long me = c.Player.PlayerUid;
            int invited;
            s.InviteNum.TryGetValue(me, out invited);
            s.InviteNum[me] = ++invited;
            foreach (var reward in ServerTables.InviteRewards().Where(r => r.InviteNum == invited))
                s.MailsOf(me).Add(s.NewMail(MailType.InviteReward, "GM", reward.Type, reward.Num));
            return new PkResInviteFriend { InviteNum = invited, SuccessNum = 1 };
        }
        #endregion
    }
}
