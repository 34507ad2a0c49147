// Stand-in for the game's server: the shipped tables it prices growth, sales and summons by, read once from the
// project's XML table files with the game's own table classes (through ServerTables.Get).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public static class GameTables
    {
        static readonly Lazy<CharacterCostDatas> s_costs = new Lazy<CharacterCostDatas>(ServerTables.Get<CharacterCostDatas>);
        static readonly Lazy<CharacterLevelDatas> s_levels = new Lazy<CharacterLevelDatas>(ServerTables.Get<CharacterLevelDatas>);
        static readonly Lazy<CharacterRankDatas> s_ranks = new Lazy<CharacterRankDatas>(ServerTables.Get<CharacterRankDatas>);
        static readonly Lazy<CharacterSlotDatas> s_slots = new Lazy<CharacterSlotDatas>(ServerTables.Get<CharacterSlotDatas>);
        static readonly Lazy<CharacterStorageSlotDatas> s_storageSlots = new Lazy<CharacterStorageSlotDatas>(ServerTables.Get<CharacterStorageSlotDatas>);
        static readonly Lazy<EquipmentDatas> s_equipments = new Lazy<EquipmentDatas>(ServerTables.Get<EquipmentDatas>);
        static readonly Lazy<EnchantDatas> s_enchants = new Lazy<EnchantDatas>(ServerTables.Get<EnchantDatas>);
        static readonly Lazy<StripCostDatas> s_stripCosts = new Lazy<StripCostDatas>(ServerTables.Get<StripCostDatas>);
        static readonly Lazy<GachaDatas> s_gachas = new Lazy<GachaDatas>(ServerTables.Get<GachaDatas>);
        static readonly Lazy<SummonedCreatureFeedDatas> s_feeds = new Lazy<SummonedCreatureFeedDatas>(ServerTables.Get<SummonedCreatureFeedDatas>);
        static readonly Lazy<SummonedCreatureEvolveDatas> s_evolves = new Lazy<SummonedCreatureEvolveDatas>(ServerTables.Get<SummonedCreatureEvolveDatas>);
        static readonly Lazy<AltarDatas> s_altars = new Lazy<AltarDatas>(ServerTables.Get<AltarDatas>);
        static readonly Lazy<AwakenDatas> s_awakens = new Lazy<AwakenDatas>(ServerTables.Get<AwakenDatas>);
        static readonly Lazy<CharacterDatas> s_characters = new Lazy<CharacterDatas>(ServerTables.Get<CharacterDatas>);

        static CharacterCostData Cost(int targetRank, int victimRank)
        {
            var costs = s_costs.Value;
            return costs == null || costs.ArrayDatas == null ? null : costs.ArrayDatas.FirstOrDefault(d => d.TakeChrRank == targetRank && d.GiveChrRank == victimRank);
        }

        public static int LevelUpCost(int targetRank, int victimRank) { var c = Cost(targetRank, victimRank); return c == null ? 0 : c.LearnCost; }
        public static int StrengthenCost(int targetRank, int victimRank) { var c = Cost(targetRank, victimRank); return c == null ? 0 : c.ChrEnchantCost; }
        public static int EvolutionCost(int targetRank, int victimRank) { var c = Cost(targetRank, victimRank); return c == null ? 0 : c.EvolutionCost; }

        static CharacterLevelData Level(int level)
        {
            var levels = s_levels.Value;
            return levels == null || levels.ArrayDatas == null ? null : levels.ArrayDatas.FirstOrDefault(d => (int)d.ID == level);
        }

        static CharacterRankData Rank(int rank)
        {
            var ranks = s_ranks.Value;
            return ranks == null || ranks.ArrayDatas == null ? null : ranks.ArrayDatas.FirstOrDefault(d => (int)d.ID == rank);
        }

        /// <summary>Exp to go from this level to the next at this rank; 0 past the table.</summary>
        public static int NeedExp(int level, int rank)
        {
            var d = Level(level);
            if (d == null) return 0;
            switch (rank)
            {
                case 1: return d.NeedExpRank01;
                case 2: return d.NeedExpRank02;
                case 3: return d.NeedExpRank03;
                case 4: return d.NeedExpRank04;
                case 5: return d.NeedExpRank05;
                case 6: return d.NeedExpRank06;
                default: return 0;
            }
        }

        /// <summary>Exp a material of this level and rank gives.</summary>
        public static int LearnExp(int level, int rank)
        {
            var d = Level(level);
            if (d == null) return 0;
            switch (rank)
            {
                case 1: return d.LearnExpRank01;
                case 2: return d.LearnExpRank02;
                case 3: return d.LearnExpRank03;
                case 4: return d.LearnExpRank04;
                case 5: return d.LearnExpRank05;
                case 6: return d.LearnExpRank06;
                default: return 0;
            }
        }

        public static int MaxLevel(int rank) { var d = Rank(rank); return d == null ? 1 : d.MaxLevel; }

        public static int SellingPrice(int rank) { var d = Rank(rank); return d == null ? 0 : d.SellingPrice; }

        public static CharacterData Character(int characterId)
        {
            var characters = s_characters.Value;
            return characters == null || characters.ArrayDatas == null ? null : characters.ArrayDatas.FirstOrDefault(d => (int)d.ID == characterId);
        }

        /// <summary>The price (gold, cash) of going from this box size to the next one, and that size; false at the table's end.</summary>
        public static bool NextCharacterSlot(int slotNum, out int gold, out int cash, out int nextSlotNum)
        {
            var rows = s_slots.Value == null || s_slots.Value.ArrayDatas == null ? new CharacterSlotData[0] : s_slots.Value.ArrayDatas.OrderBy(d => d.SlotNum).ToArray();
            var current = rows.FirstOrDefault(d => d.SlotNum == slotNum);
            var next = rows.FirstOrDefault(d => d.SlotNum > slotNum);
            gold = current == null ? 0 : current.ExtendGoldCost;
            cash = current == null ? 0 : current.ExtendCashCost;
            nextSlotNum = next == null ? slotNum : next.SlotNum;
            return current != null && next != null;
        }

        /// <summary>The same for the storage.</summary>
        public static bool NextStorageSlot(int slotNum, out int gold, out int cash, out int nextSlotNum)
        {
            var rows = s_storageSlots.Value == null || s_storageSlots.Value.ArrayDatas == null ? new CharacterStorageSlotData[0] : s_storageSlots.Value.ArrayDatas.OrderBy(d => d.SlotNum).ToArray();
            var current = rows.FirstOrDefault(d => d.SlotNum == slotNum);
            var next = rows.FirstOrDefault(d => d.SlotNum > slotNum);
            gold = current == null ? 0 : current.ExtendGoldCost;
            cash = current == null ? 0 : current.ExtendCashCost;
            nextSlotNum = next == null ? slotNum : next.SlotNum;
            return current != null && next != null;
        }

        /// <summary>The price of the enchant step to this level for an item of this rank; -1 past the table.</summary>
        public static int EnchantCost(int toLevel, int itemRank)
        {
            var enchants = s_enchants.Value;
            var d = enchants == null || enchants.ArrayDatas == null ? null : enchants.ArrayDatas.FirstOrDefault(e => (int)e.ID == toLevel);
            if (d == null) return -1;
            switch (itemRank)
            {
                case 1: return d.Rank1Cost;
                case 2: return d.Rank2Cost;
                case 3: return d.Rank3Cost;
                case 4: return d.Rank4Cost;
                case 5: return d.Rank5Cost;
                case 6: return d.Rank6Cost;
                default: return -1;
            }
        }

        /// <summary>What an item sells for: its table price, 1200 a rank above 1 and its rank's strip cost by rarity (of 20).</summary>
        public static int EquipmentPrice(int equipmentId, int rank, int rarity)
        {
            var data = Equipment(equipmentId);
            if (data == null || rank < 1 || rank > 6 || rarity < 1 || rarity > 5) return 0;
            if (data.IsUnique) return data.Price;
            var strip = Strip(rank);
            return strip == null ? 0 : data.Price + (rank - 1) * 1200 + (int)(strip.Cost * (rarity / 20f));
        }

        /// <summary>The gold taking off an item of this rank costs, its strip cost row; 0 past the table.</summary>
        public static int StripCost(int rank)
        {
            var strip = Strip(rank);
            return strip == null ? 0 : strip.Cost;
        }

        static StripCostData Strip(int rank)
        {
            var strips = s_stripCosts.Value;
            return strips == null || strips.ArrayDatas == null ? null : strips.ArrayDatas.FirstOrDefault(d => (int)d.ID == rank);
        }

        static EquipmentData Equipment(int equipmentId)
        {
            var equipments = s_equipments.Value;
            return equipments == null || equipments.ArrayDatas == null ? null : equipments.ArrayDatas.FirstOrDefault(e => (int)e.ID == equipmentId);
        }

        /// <summary>The slot an item of this table id goes in (0 when unknown).</summary>
        public static int EquipSlot(int equipmentId)
        {
            var data = Equipment(equipmentId);
            return data == null ? 0 : (int)data.EquipType;
        }

        /// <summary>A new item of this table id as its equipment row makes it: its rank, rarity and basic attribute (null when unknown).</summary>
        public static Protocol.PkEquipItemInfo NewEquipment(long uid, int equipmentId)
        {
            var data = Equipment(equipmentId);
            return data == null ? null : new Protocol.PkEquipItemInfo
            {
                Uid = uid, EquipItemId = equipmentId, Rank = data.Rank, Rarity = (int)data.Rarity, BasicAttribute = (int)data.BasicAttributeType,
            };
        }

        public static GachaData Gacha(int gachaId)
        {
            var gachas = s_gachas.Value;
            return gachas == null || gachas.ArrayDatas == null ? null : gachas.ArrayDatas.FirstOrDefault(g => (int)g.ID == gachaId);
        }

        /// <summary>The characters a summon can give.</summary>
        public static CharacterData[] Summonable()
        {
            var characters = s_characters.Value;
            return characters == null || characters.ArrayDatas == null ? new CharacterData[0] : characters.ArrayDatas.Where(d => d.GachaObtainable).ToArray();
        }

        public static SummonedCreatureFeedData Feed(SummonedCreatureFeedDataType type)
        {
            var feeds = s_feeds.Value;
            return feeds == null || feeds.ArrayDatas == null ? null : feeds.ArrayDatas.FirstOrDefault(f => f.ID == type);
        }

        /// <summary>Exp for a summoned creature to reach this evolution level (10 at most).</summary>
        public static int SmonNeedExp(int level)
        {
            var evolves = s_evolves.Value;
            var d = evolves == null || evolves.ArrayDatas == null ? null : evolves.ArrayDatas.FirstOrDefault(e => (int)e.ID == Math.Min(level, GameConstant.MaxSummonEvolutionLevel));
            return d == null ? int.MaxValue : d.NeedExpPhase;
        }

        /// <summary>The altar's recipe for this hero: the heroes it takes and its gold.</summary>
        public static AltarData Altar(int characterId)
        {
            var altars = s_altars.Value;
            return altars == null || altars.ArrayDatas == null ? null : altars.ArrayDatas.FirstOrDefault(a => (int)a.ID == characterId);
        }

        /// <summary>The materials (id, count) an awakening takes.</summary>
        public static KeyValuePair<AwakenMaterialID, int>[] AwakenMaterials(AwakenID id)
        {
            var awakens = s_awakens.Value;
            var d = awakens == null || awakens.ArrayDatas == null ? null : awakens.ArrayDatas.FirstOrDefault(a => a.ID == id);
            if (d == null) return null;
            return new[]
            {
                new KeyValuePair<AwakenMaterialID, int>(d.RequireAwakenMaterialId01, d.AwakenMaterial01num),
                new KeyValuePair<AwakenMaterialID, int>(d.RequireAwakenMaterialId02, d.AwakenMaterial02num),
                new KeyValuePair<AwakenMaterialID, int>(d.RequireAwakenMaterialId03, d.AwakenMaterial03num),
                new KeyValuePair<AwakenMaterialID, int>(d.RequireAwakenMaterialId04, d.AwakenMaterial04num),
            }.Where(m => m.Key != AwakenMaterialID.None && m.Value > 0).ToArray();
        }
    }
}
