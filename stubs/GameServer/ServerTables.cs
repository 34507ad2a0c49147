// Stand-in for the game's server: the few tables it answers from (quests, daily, weekly and event missions, achievements, shop, random boxes,
// levels, constants, and any table by its class through Get), read from the shipped XML with the game's own table classes.
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Protocol;

namespace GameServer
{
    /// <summary>One quest or mission as the server judges it: what it counts, how far, what it gives, what it opens.</summary>
    public sealed class QuestRule
    {
        public QuestType Type;
        public int Id;
        public MissionConditionID[] Conditions;
        public int[] Targets;
        public ItemType[] RewardTypes;
        public int[] RewardIds;
        public int[] RewardNums;
        public int RequireQuest;
        /// <summary>The week of the month a weekly mission belongs to (0: every week).</summary>
        public int ActivationWeek;
    }

    public static class ServerTables
    {
        static readonly System.Collections.Generic.Dictionary<Type, GameDataBase> s_tables = new System.Collections.Generic.Dictionary<Type, GameDataBase>();

        /// <summary>The table of that class from its file (named after the class), read once and built; an empty one when the file is missing.</summary>
        public static T Get<T>() where T : GameDataBase, new()
        {
            lock (s_tables)
            {
                GameDataBase table;
                if (s_tables.TryGetValue(typeof(T), out table)) return (T)table;
                T read = Read<T>(typeof(T).Name + ".xml") ?? new T();
                foreach (var field in typeof(T).GetFields())
                    if (field.FieldType.IsArray && field.GetValue(read) == null) field.SetValue(read, Array.CreateInstance(field.FieldType.GetElementType(), 0));
                read.CreateData();
                s_tables[typeof(T)] = read;
                return read;
            }
        }

        static QuestRule[] s_rules;
        static ShopDatas s_shop;
        static ShopProductDatas s_products;
        static SeasonEventRandomBoxDatas s_boxes;
        static UserLevelDatas s_levels;
        static FloatConstantDatas s_constants;

        /// <summary>The free action points a level charges up to (0 for a level the tables do not hold).</summary>
        public static int MaxFreeAp(int level)
        {
            if (s_levels == null) s_levels = Get<UserLevelDatas>();
            var d = s_levels.ArrayDatas == null ? null : s_levels.ArrayDatas.FirstOrDefault(l => l != null && (int)l.ID == level);
            return d == null ? 0 : d.MaxFreeAp;
        }

        /// <summary>A constant of the tables, as the client reads it.</summary>
        public static float Constant(FloatConstantID id)
        {
            if (s_constants == null) s_constants = Get<FloatConstantDatas>();
            var d = s_constants.ArrayDatas == null ? null : s_constants.ArrayDatas.FirstOrDefault(c => c != null && c.ID == id);
            return d == null ? 0f : d.Value;
        }

        /// <summary>How many of its season goods a random box takes, or 0 for a box the tables do not hold.</summary>
        public static int BoxCost(int boxId)
        {
            if (s_boxes == null) s_boxes = Get<SeasonEventRandomBoxDatas>();
            var d = s_boxes.ArrayDatas == null ? null : s_boxes.ArrayDatas.FirstOrDefault(b => b != null && (int)b.ID == boxId);
            return d == null ? 0 : d.SeasonEventGoodsValue;
        }

        public static ShopData FindShop(int shopDataId)
        {
            if (s_shop == null) s_shop = Get<ShopDatas>();
            return s_shop.ArrayDatas == null ? null : s_shop.ArrayDatas.FirstOrDefault(d => d != null && (int)d.ID == shopDataId);
        }

        /// <summary>What a product gives: (item type, item id, amount) for each of its sets.</summary>
        public static (ItemType Type, int Id, int Num)[] ProductItems(ShopProductID id)
        {
            if (s_products == null) s_products = Get<ShopProductDatas>();
            var d = s_products.ArrayDatas == null ? null : s_products.ArrayDatas.FirstOrDefault(p => p != null && p.ID == id);
            if (d == null) return new (ItemType, int, int)[0];
            return new[]
            {
                (d.ProductSet01itemType, d.ProductSet01itemID, d.ProductSet01itemNum), (d.ProductSet02itemType, d.ProductSet02itemID, d.ProductSet02itemNum), (d.ProductSet03itemType, d.ProductSet03itemID, d.ProductSet03itemNum),
                (d.ProductSet04itemType, d.ProductSet04itemID, d.ProductSet04itemNum), (d.ProductSet05itemType, d.ProductSet05itemID, d.ProductSet05itemNum), (d.ProductSet06itemType, d.ProductSet06itemID, d.ProductSet06itemNum),
                (d.ProductSet07itemType, d.ProductSet07itemID, d.ProductSet07itemNum),
            }.Where(i => i.Item1 != ItemType.None && i.Item3 > 0).ToArray();
        }

        public static QuestRule[] Rules
        {
            get
            {
                if (s_rules == null) s_rules = Load();
                return s_rules;
            }
        }

        public static QuestRule Find(QuestType type, int id)
        {
            return Rules.FirstOrDefault(r => r.Type == type && r.Id == id);
        }

        static QuestRule[] Load()
        {
            var quests = Read<QuestDatas>("QuestDatas.xml");
            var daily = Read<DailyMissionDatas>("DailyMissionDatas.xml");
            var events = Read<EventMissionDatas>("EventMissionDatas.xml");
            var weekly = Read<WeeklyMissionDatas>("WeeklyMissionDatas.xml");
            var achievements = Read<AchievementDatas>("AchievementDatas.xml");
            var rules = new System.Collections.Generic.List<QuestRule>();
            if (quests != null && quests.ArrayDatas != null)
                foreach (var q in quests.ArrayDatas.Where(q => q != null && q.ID != QuestID.None))
                {
                    var conditions = new[] { q.ConditionId01, q.ConditionId02, q.ConditionId03 };
                    var targets = new[] { q.ConditionValue01, q.ConditionValue02, q.ConditionValue03 };
                    int n = conditions.Count(c => c != MissionConditionID.None);
                    rules.Add(new QuestRule
                    {
                        Type = QuestType.Normal, Id = (int)q.ID, RequireQuest = (int)q.RequireQuest,
                        Conditions = conditions.Take(n).ToArray(), Targets = targets.Take(n).ToArray(),
                        RewardTypes = new[] { q.RewardType01, q.RewardType02 }, RewardIds = new[] { q.RewardId01, q.RewardId02 }, RewardNums = new[] { q.RewardNum01, q.RewardNum02 },
                    });
                }
            if (daily != null && daily.ArrayDatas != null)
                foreach (var d in daily.ArrayDatas.Where(d => d != null && d.ID != DailyMissionID.None))
                    rules.Add(new QuestRule
                    {
                        Type = QuestType.DailyMission, Id = (int)d.ID,
                        Conditions = new[] { d.ConditionID }, Targets = new[] { d.ConditionValue },
                        RewardTypes = new[] { d.RewardType01, d.RewardType02 }, RewardIds = new[] { d.RewardId01, d.RewardId02 }, RewardNums = new[] { d.RewardNum01, d.RewardNum02 },
                    });
            if (weekly != null && weekly.ArrayDatas != null)
                foreach (var d in weekly.ArrayDatas.Where(d => d != null && d.ID != WeeklyMissionID.None))
                    rules.Add(new QuestRule
                    {
                        Type = QuestType.Weekly, Id = (int)d.ID, ActivationWeek = d.ActivationWeek,
                        Conditions = new[] { d.ConditionID }, Targets = new[] { d.ConditionValue },
                        RewardTypes = new[] { d.RewardType01, d.RewardType02 }, RewardIds = new[] { d.RewardId01, d.RewardId02 }, RewardNums = new[] { d.RewardNum01, d.RewardNum02 },
                    });
            if (achievements != null && achievements.ArrayDatas != null)
                foreach (var d in achievements.ArrayDatas.Where(d => d != null && d.ID != AchievementID.None))
                    rules.Add(new QuestRule
                    {
                        Type = QuestType.Achievement, Id = (int)d.ID,
                        Conditions = new[] { d.ConditionID }, Targets = new[] { d.ConditionValue },
                        RewardTypes = new[] { d.RewardType01, d.RewardType02 }, RewardIds = new[] { d.RewardId01, d.RewardId02 }, RewardNums = new[] { d.RewardNum01, d.RewardNum02 },
                    });
            if (events != null && events.ArrayDatas != null)
                foreach (var d in events.ArrayDatas.Where(d => d != null && d.ID != EventMissionID.None))
                    rules.Add(new QuestRule
                    {
                        Type = QuestType.Event, Id = (int)d.ID,
                        Conditions = new[] { d.ConditionID }, Targets = new[] { d.ConditionValue },
                        RewardTypes = new[] { d.RewardType01, d.RewardType02 }, RewardIds = new[] { d.RewardId01, d.RewardId02 }, RewardNums = new[] { d.RewardNum01, d.RewardNum02 },
                    });
            return rules.ToArray();
        }

        static DungeonDatas s_dungeons;
        static WorldDatas s_worlds;

        /// <summary>The guild dungeons of the dungeon table: the ones of a guild dungeon world.</summary>
        public static DungeonID[] GuildDungeons()
        {
            if (s_dungeons == null) s_dungeons = Get<DungeonDatas>();
            if (s_worlds == null) s_worlds = Get<WorldDatas>();
            var worlds = (s_worlds.ArrayDatas ?? new WorldData[0]).Where(w => w != null && w.WorldType == WorldType.GuildDungeon).Select(w => w.ID).ToList();
            return (s_dungeons.ArrayDatas ?? new DungeonData[0]).Where(d => d != null && worlds.Contains(d.WorldID)).Select(d => d.ID).ToArray();
        }

        static ArenaRivalDatas s_rivals;

        /// <summary>How many heroes a rival's deck holds (0 for a rival the table does not hold).</summary>
        public static int RivalDeckSize(int rivalDataId)
        {
            ArenaRivals();
            var d = s_rivals.ArrayDatas == null ? null : s_rivals.ArrayDatas.FirstOrDefault(r => r != null && (int)r.ID == rivalDataId);
            return d == null ? 0 : new[] { d.DeckCharacter01, d.DeckCharacter02, d.DeckCharacter03, d.DeckCharacter04 }.Count(id => id != ChrID.None);
        }

        /// <summary>The tournament's rivals in the rival table's order.</summary>
        public static int[] ArenaRivals()
        {
            if (s_rivals == null) s_rivals = Get<ArenaRivalDatas>();
            return (s_rivals.ArrayDatas ?? new ArenaRivalData[0]).Where(r => r != null).Select(r => (int)r.ID).ToArray();
        }

        static GuildSkillLevelDatas s_guildSkills;

        /// <summary>A guild skill's row of that level, or null.</summary>
        public static GuildSkillLevelData GuildSkillLevel(GuildSkillID skill, int lv)
        {
            if (s_guildSkills == null) s_guildSkills = Get<GuildSkillLevelDatas>();
            return (s_guildSkills.ArrayDatas ?? new GuildSkillLevelData[0]).FirstOrDefault(d => d != null && d.GuildSkill == skill && d.GuildSkillLevel == lv);
        }

        static InviteRewardDatas s_inviteRewards;

        /// <summary>The invite rewards: (invites wanted, item type, amount), in the table's order.</summary>
        public static (int InviteNum, ItemType Type, int Num)[] InviteRewards()
        {
            if (s_inviteRewards == null) s_inviteRewards = Get<InviteRewardDatas>();
            return (s_inviteRewards.ArrayDatas ?? new InviteRewardData[0]).Where(d => d != null).Select(d => (d.InviteNum, d.RewardType, d.RewardNum)).ToArray();
        }

        static T Read<T>(string file) where T : class
        {
            string folder = UnityEngine.Resources.DataRoot;
            if (folder == null || !File.Exists(Path.Combine(folder, file))) return null;
            using (var stream = File.OpenRead(Path.Combine(folder, file))) return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }
    }
}
