// Stand-in for the game's server: the dungeons' entry (open story dungeons and the hell gate after them, action points), clear times and the player's
// level by the level table; world progress beyond the last cleared story dungeon — the world clear rewards,
// the trial dungeon (its weekly floors, the player's progress and the rankers of all players) and the special
// dungeons (today's day-of-week dungeon and the secret dungeons open to the player: opened by a ticket, entered, their
// hero's pieces given on a clear), answered from the players' WorldState and the shipped world clear reward, trial
// arrangement, dungeon and secret dungeon tables.
using System;
using System.Collections.Generic;
using System.Linq;
using Protocol;

namespace GameServer
{
    public sealed class WorldState
    {
        public readonly List<int> ClearRewardIds = new List<int>();
        public DateTime EnterTime;
        /// <summary>Trial dungeon id to the player's best clear time, since TrialResetTime.</summary>
        public readonly Dictionary<int, TimeSpan> TrialBest = new Dictionary<int, TimeSpan>();
        public DateTime TrialResetTime;
        public readonly List<SecretDungeon> SecretDungeons = new List<SecretDungeon>();
        /// <summary>The secret dungeon of the current entry, or null.</summary>
        public SecretDungeon SecretEntered;
        /// <summary>Day-of-week, devil, hell gate and event worlds: world id to the furthest dungeon cleared in it.</summary>
        public readonly Dictionary<int, int> LastClears = new Dictionary<int, int>();
        /// <summary>Every other dungeon id to the player's best clear time.</summary>
        public readonly Dictionary<int, TimeSpan> BestTimes = new Dictionary<int, TimeSpan>();
    }

    /// <summary>A secret dungeon opened to the player by its owner, until its end time.</summary>
    public sealed class SecretDungeon
    {
        public int SecretDungeonId;
        public long OwnerUid;
        public string Nickname;
        public DateTime EndTime;
    }

    public static partial class GameHandlers
    {
        const int TrialDungeonIdStart = 500000, TrialDungeonIdEnd = 600000;
        const int TrialRankerMax = 10;

        /// <summary>A cleared dungeon counts for its world's clear reward, and in a day-of-week, devil, hell gate or event world for the furthest cleared.</summary>
        static void OnDungeonCleared(Call c, int dungeonId)
        {
            WorldClearReward(c, dungeonId);
            var p = c.Player;
            var world = WorldOf(dungeonId);
            if (world != null && (world.WorldType == WorldType.DayOfWeek || world.WorldType == WorldType.Devil || world.WorldType == WorldType.HellGate || world.WorldType == WorldType.Event))
            {
                int last;
                if (!p.World.LastClears.TryGetValue((int)world.ID, out last) || last < dungeonId) p.World.LastClears[(int)world.ID] = dungeonId;
            }
        }

        /// <summary>The time since the entry is kept when it is the player's best of the dungeon (a trial's since the trial's reset).</summary>
        static bool KeepBestTime(Player p, int dungeonId, out TimeSpan best)
        {
            var now = DateTime.UtcNow;
            bool trial = dungeonId >= TrialDungeonIdStart && dungeonId < TrialDungeonIdEnd;
            if (trial) TrialReset(p, now);
            var times = trial ? p.World.TrialBest : p.World.BestTimes;
            var time = now - p.World.EnterTime;
            if (times.TryGetValue(dungeonId, out best) && best <= time) return false;
            times[dungeonId] = best = time;
            return true;
        }

        static DungeonData DungeonOf(int dungeonId)
        {
            return dungeonId == 0 ? null : ServerTables.Get<DungeonDatas>().ArrayDatas.FirstOrDefault(d => (int)d.ID == dungeonId);
        }

        /// <summary>A story dungeon opens once the one before it (in id order: level, world, stage) is cleared, a bonus dungeon
        /// (beside the story) once the dungeon it belongs to is; the hell gate once the last story dungeon is (the client's IsLastDungeonClear).</summary>
        static bool IsLocked(Player p, DungeonData dungeon)
        {
            var world = ServerTables.Get<WorldDatas>().ArrayDatas.FirstOrDefault(w => w.ID == dungeon.WorldID);
            if (world == null || (world.WorldType != WorldType.Scenario && world.WorldType != WorldType.HellGate)) return false;
            if (IsBonus((int)dungeon.ID)) return p.LastClearDungeon < (int)dungeon.ID - ProjectRpg.ScenarioWorldManager.BonusDungeonPositionalNumber;
            var scenario = ServerTables.Get<WorldDatas>().ArrayDatas.Where(w => w.WorldType == WorldType.Scenario).Select(w => w.ID).ToList();
            var story = ServerTables.Get<DungeonDatas>().ArrayDatas.Where(d => scenario.Contains(d.WorldID) && !IsBonus((int)d.ID)).Select(d => (int)d.ID).OrderBy(id => id).ToList();
            if (world.WorldType == WorldType.HellGate) return p.LastClearDungeon < story.Last();
            return story.IndexOf((int)dungeon.ID) > story.Count(id => id <= p.LastClearDungeon);
        }

        /// <summary>A bonus dungeon, as the client tells it: the id's last two digits above 10; it belongs to the dungeon 10 below.</summary>
        static bool IsBonus(int dungeonId)
        {
            return ProjectRpg.ScenarioWorldManager.IsBonusDungeonID((DungeonID)dungeonId);
        }

        /// <summary>The action points a dungeon takes, as the client counts them: none for the arena's and guild's worlds,
        /// none during a free event of its world type and one less during a discount event, none for a cleared trial.</summary>
        static int NeedAp(Call c, DungeonData dungeon)
        {
            var world = ServerTables.Get<WorldDatas>().ArrayDatas.FirstOrDefault(w => w.ID == dungeon.WorldID);
            if (world == null || world.WorldType == WorldType.None || world.WorldType == WorldType.Arena || world.WorldType == WorldType.GuildDungeon) return 0;
            if (IsRunning(c, ServerEventType.FreeDungeonAp, (int)world.WorldType)) return 0;
            if (IsRunning(c, ServerEventType.DiscountDungeon1Ap, (int)world.WorldType)) return Math.Max(0, dungeon.NeedActionPoint - 1);
            if (world.WorldType == WorldType.Trial)
            {
                TrialReset(c.Player, DateTime.UtcNow);
                if (c.Player.World.TrialBest.ContainsKey((int)dungeon.ID)) return 0;
            }
            return dungeon.NeedActionPoint;
        }

        /// <summary>A level's NeedExp (the level table's) takes the player to the next level, while the table holds one.</summary>
        static void AddPlayerExp(Player p, int exp)
        {
            p.Info.Exp += exp;
            var levels = ServerTables.Get<UserLevelDatas>().ArrayDatas;
            UserLevelData level;
            while ((level = levels.FirstOrDefault(l => l != null && (int)l.ID == p.Info.Lv)) != null && p.Info.Exp >= level.NeedExp
                   && levels.Any(l => l != null && (int)l.ID == p.Info.Lv + 1))
            {
                p.Info.Exp -= level.NeedExp;
                p.Info.Lv++;
            }
            // a level gained may raise the AP cap: the charge is figured again for it before the answer carries the player's info
            ChargeAp(p);
        }

        /// <summary>The first clear of a world's reward dungeon gives the reward's sets and marks it received.</summary>
        static void WorldClearReward(Call c, int dungeonId)
        {
            var p = c.Player;
            var data = ServerTables.Get<WorldClearRewardDatas>().ArrayDatas.FirstOrDefault(d => (int)d.RewardTargetDungeonID == dungeonId);
            if (data == null || p.World.ClearRewardIds.Contains((int)data.ID)) return;
            p.World.ClearRewardIds.Add((int)data.ID);
            var sets = new[]
            {
                new { Type = data.RewardSet01itemType, Id = data.RewardSet01itemID, Num = data.RewardSet01itemNum },
                new { Type = data.RewardSet02itemType, Id = data.RewardSet02itemID, Num = data.RewardSet02itemNum },
                new { Type = data.RewardSet03itemType, Id = data.RewardSet03itemID, Num = data.RewardSet03itemNum },
            };
            foreach (var set in sets)
                if (set.Type != ItemType.None && set.Num > 0) Give(c, set.Type, set.Id, set.Num);
        }

        static void WorldInfo(Player p, PkResPlayerInfo res)
        {
            res.WorldClearRewardIdList.AddRange(p.World.ClearRewardIds);
            // The day-of-week worlds in the client's order: all-day, then Sunday to Saturday.
            var days = new[] { WorldID.AlldayWorld, WorldID.SundayWorld, WorldID.MondayWorld, WorldID.TuesdayWorld, WorldID.WednesdayWorld, WorldID.ThursdayWorld, WorldID.FridayWorld, WorldID.SaturdayWorld };
            int last;
            foreach (var day in days) res.LastClearDayOfWeekDungeonIdList.Add(p.World.LastClears.TryGetValue((int)day, out last) ? last : 0);
            foreach (var world in ServerTables.Get<WorldDatas>().ArrayDatas.Where(w => w.WorldType == WorldType.Devil && p.World.LastClears.ContainsKey((int)w.ID)))
                res.DevilDungeonList.Add(new PkEventDungeonInfo { WorldId = (int)world.ID, LastDungeonId = p.World.LastClears[(int)world.ID] });
            var hellgate = ServerTables.Get<WorldDatas>().ArrayDatas.FirstOrDefault(w => w.WorldType == WorldType.HellGate);
            if (hellgate != null && p.World.LastClears.TryGetValue((int)hellgate.ID, out last)) res.LastHellGateDungeonId = last;
        }

        static WorldData WorldOf(int dungeonId)
        {
            var dungeon = ServerTables.Get<DungeonDatas>().ArrayDatas.FirstOrDefault(d => (int)d.ID == dungeonId);
            return dungeon == null ? null : ServerTables.Get<WorldDatas>().ArrayDatas.FirstOrDefault(w => w.ID == dungeon.WorldID);
        }

        #region trial
        /// <summary>The trial resets every Monday 00:00 (UTC): progress starts over.</summary>
        static DateTime NextTrialReset(DateTime now)
        {
            int days = ((int)DayOfWeek.Monday - (int)now.DayOfWeek + 7) % 7;
            return now.Date.AddDays(days == 0 ? 7 : days);
        }

        static void TrialReset(Player p, DateTime now)
        {
            if (now < p.World.TrialResetTime) return;
            p.World.TrialBest.Clear();
            p.World.TrialResetTime = NextTrialReset(now);
        }

        /// <summary>Trial dungeon ids read 5, level (1 normal, 2 hard), floor - 1 (two digits), stage (two digits).</summary>
        static int TrialLevel(int dungeonId) { return dungeonId / 10000 % 10 - 1; }

        static TrialArrangementData TrialArrangement(int level)
        {
            return ServerTables.Get<TrialArrangementDatas>().ArrayDatas.Where(d => d.ID != TrialArrangementID.None && d.TrialLevel == level).OrderBy(d => (int)d.ID).FirstOrDefault();
        }

        static List<int> TrialDungeons(WorldID world)
        {
            return ServerTables.Get<DungeonDatas>().ArrayDatas.Where(d => d.WorldID == world).Select(d => (int)d.ID).OrderBy(id => id).ToList();
        }

        static List<WorldID> TrialFloors(TrialArrangementData data)
        {
            var floors = new[] { data.TrialFloor1, data.TrialFloor2, data.TrialFloor3, data.TrialFloor4, data.TrialFloor5, data.TrialFloor6, data.TrialFloor7, data.TrialFloor8, data.TrialFloor9, data.TrialFloor10 };
            return floors.TakeWhile(w => w != WorldID.None).ToList();
        }

        /// <summary>Every dungeon of the level's floors, in order.</summary>
        static List<int> TrialLevelDungeons(int level)
        {
            var data = TrialArrangement(level);
            return data == null ? new List<int>() : TrialFloors(data).SelectMany(TrialDungeons).ToList();
        }

        /// <summary>The normal level is open to all; the hard one once every normal dungeon is cleared.</summary>
        static PkResTrialDungeonInfo GetTrialDungeonInfo(Call c)
        {
            var p = c.Player;
            var now = DateTime.UtcNow;
            TrialReset(p, now);
            var res = new PkResTrialDungeonInfo { ResetRemainTime = p.World.TrialResetTime - now };
            for (int level = 0; level < 2; level++)
            {
                var data = TrialArrangement(level);
                var dungeons = TrialLevelDungeons(level);
                bool isOpen = data != null && (level == 0 || TrialLevelDungeons(level - 1).All(p.World.TrialBest.ContainsKey));
                res.TrialArrangementIdList.Add(isOpen ? (int)data.ID : 0);
                res.LastClearDungeonIdList.Add(dungeons.TakeWhile(p.World.TrialBest.ContainsKey).LastOrDefault());
            }
            return res;
        }

        static PkTrialDungeonRankerInfo Ranker(Player p, TimeSpan time, int ranking)
        {
            PkCharacterInfo representative;
            p.Characters.TryGetValue(p.RepresentativeCharacterUid, out representative);
            return new PkTrialDungeonRankerInfo { PlayerUid = p.PlayerUid, Nickname = p.Nickname, Lv = p.Info.Lv, ClearTime = time, Ranking = ranking, RepresentativeCharacterInfo = representative };
        }

        /// <summary>The players' best times of a dungeon, fastest first.</summary>
        static List<PkTrialDungeonRankerInfo> TrialRankers(Call c, Func<Player, TimeSpan?> timeOf)
        {
            var now = DateTime.UtcNow;
            var times = new List<Tuple<Player, TimeSpan>>();
            foreach (var account in c.State.Accounts)
            {
                if (account.Player == null) continue;
                TrialReset(account.Player, now);
                var time = timeOf(account.Player);
                if (time.HasValue) times.Add(Tuple.Create(account.Player, time.Value));
            }
            return times.OrderBy(t => t.Item2).Take(TrialRankerMax).Select((t, i) => Ranker(t.Item1, t.Item2, i + 1)).ToList();
        }

        static TimeSpan? BestTime(Player p, int dungeonId)
        {
            TimeSpan best;
            return p.World.TrialBest.TryGetValue(dungeonId, out best) ? best : null;
        }

        /// <summary>For each dungeon of the floor that someone cleared, its fastest player.</summary>
        static PkResTrialDungeonFloorRankerList GetTrialDungeonFloorRankerList(Call c, PkReqTrialDungeonFloorRankerList req)
        {
            var res = new PkResTrialDungeonFloorRankerList { TrialWorldId = req.TrialWorldId, DungeonLv = req.DungeonLv };
            foreach (int dungeonId in TrialDungeons((WorldID)req.TrialWorldId))
            {
                var top = TrialRankers(c, p => BestTime(p, dungeonId)).FirstOrDefault();
                if (top == null) continue;
                res.DungeonIdList.Add(dungeonId);
                res.TopRankerList.Add(top);
            }
            return res;
        }

        static PkResTrialDungeonRankerList GetTrialDungeonRankerList(Call c, PkReqTrialDungeonRankerList req)
        {
            var res = new PkResTrialDungeonRankerList { DungeonId = req.DungeonId };
            if (req.DungeonId < TrialDungeonIdStart || req.DungeonId >= TrialDungeonIdEnd) { res.Result = PacketResultCode.NoData; return res; }
            res.RankerList.AddRange(TrialRankers(c, p => BestTime(p, req.DungeonId)));
            return res;
        }

        /// <summary>The players who cleared every dungeon of a level, by the sum of their best times.</summary>
        static PkResTrialDungeonAllClearRankerList GetTrialDungeonAllClearRankerList(Call c)
        {
            var res = new PkResTrialDungeonAllClearRankerList();
            for (int level = 0; level < 2; level++)
            {
                var dungeons = TrialLevelDungeons(level);
                var rankers = TrialRankers(c, p => dungeons.Count > 0 && dungeons.All(p.World.TrialBest.ContainsKey)
                    ? dungeons.Aggregate(TimeSpan.Zero, (sum, id) => sum + p.World.TrialBest[id]) : null);
                (level == 0 ? res.NormalRankerList : res.HardRankerList).AddRange(rankers);
            }
            return res;
        }
        #endregion

        #region special dungeons
        /// <summary>Today's day-of-week dungeon (a bit per day from Sunday) until midnight (UTC), and the secret dungeons still open to the player.</summary>
        static PkResSpecialDungeon GetSpecialDungeon(Call c)
        {
            var now = DateTime.UtcNow;
            var p = c.Player;
            var res = new PkResSpecialDungeon { ActivatedDayOfWeek = 1 << (int)now.DayOfWeek, DayOfWeekRemainTime = now.Date.AddDays(1) - now };
            p.World.SecretDungeons.RemoveAll(s => s.EndTime <= now);
            res.SecretDungeonList.AddRange(p.World.SecretDungeons.Select(s => new PkSecretDungeonInfo { SecretDungeonId = s.SecretDungeonId, OwnerUid = s.OwnerUid, Nickname = s.Nickname, RemainTime = s.EndTime - now }));
            res.EventDungeonList.AddRange(EventDungeons(c));
            return res;
        }

        /// <summary>How long a secret dungeon stays open once its ticket is used (no table gives it: the stand-in's own rule).</summary>
        static readonly TimeSpan SecretDungeonOpenTime = TimeSpan.FromDays(1);

        static SecretDungeonInfoData SecretDungeonInfo(int secretDungeonId)
        {
            return ServerTables.Get<SecretDungeonInfoDatas>().ArrayDatas.FirstOrDefault(d => d != null && (int)d.ID == secretDungeonId);
        }

        /// <summary>A ticket opens the secret dungeon of its id (a row of the secret dungeon table) unless the player's own one is still open.</summary>
        static PacketResultCode CanOpenSecretDungeon(Player p, int secretDungeonId)
        {
            var now = DateTime.UtcNow;
            p.World.SecretDungeons.RemoveAll(s => s.EndTime <= now);
            if (p.World.SecretDungeons.Any(s => s.OwnerUid == p.PlayerUid)) return PacketResultCode.SecretDungeonOpenFaildAlready;
            return SecretDungeonInfo(secretDungeonId) == null ? PacketResultCode.SecretDungeonOpenConditionNotEnough : PacketResultCode.Success;
        }

        /// <summary>The player's own secret dungeon of that id opens for the open time; its id, for the reward's result.</summary>
        static int OpenSecretDungeon(Player p, int secretDungeonId)
        {
            p.World.SecretDungeons.Add(new SecretDungeon { SecretDungeonId = secretDungeonId, OwnerUid = p.PlayerUid, Nickname = p.Nickname, EndTime = DateTime.UtcNow + SecretDungeonOpenTime });
            return secretDungeonId;
        }

        /// <summary>A secret world's dungeon is entered only as a secret dungeon open to the player (by its owner and id); it is kept for the leave.</summary>
        static bool EnterSecretDungeon(Player p, DungeonData dungeon, PkReqEnterDungeon req)
        {
            var world = WorldOf((int)dungeon.ID);
            bool secret = world != null && world.WorldType == WorldType.Secret;
            p.World.SecretEntered = !secret ? null
                : p.World.SecretDungeons.FirstOrDefault(s => s.OwnerUid == req.DungeonOwnerUid && s.SecretDungeonId == req.SecretDungeonId && s.EndTime > DateTime.UtcNow);
            return !secret || p.World.SecretEntered != null;
        }

        /// <summary>A secret dungeon's clear gives from one to the table's most of its hero's pieces, shown as the clear reward.</summary>
        static void GiveSecretDungeonPieces(Call c, PkResLeaveDungeon res)
        {
            var entered = c.Player.World.SecretEntered;
            var info = entered == null ? null : SecretDungeonInfo(entered.SecretDungeonId);
            if (info == null || info.HeroPieceMaxNumber <= 0) return;
            int amount = s_rewardRandom.Next(1, info.HeroPieceMaxNumber + 1);
            res.RewardResultInfo.UpdateItemInfoList.Add(AddItem(c.Player, ItemType.Piece, (int)info.HeroPieceID, amount));
            res.ClearRewardInfo = new PkItemInfo { ItemType = (int)ItemType.Piece, ItemId = (int)info.HeroPieceID, Amount = amount };
        }
        #endregion
    }
}
