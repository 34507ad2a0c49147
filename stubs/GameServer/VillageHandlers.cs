// Stand-in for the game's server: the village (buildings, town hall tax, ruby spring) and the academy's techniques,
// answered from the player's VillageState and the shipped building, town hall and technique tables.
using System;
using System.Collections.Generic;
using System.Linq;
using Protocol;

namespace GameServer
{
    /// <summary>A player's village as the server keeps it.</summary>
    public sealed class VillageState
    {
        /// <summary>BuildingID to level; a building is there once it has opened.</summary>
        public readonly Dictionary<int, int> Buildings = new Dictionary<int, int>();
        public readonly Dictionary<int, int> Techniques = new Dictionary<int, int>();
        public int SpSpent;
        /// <summary>Town hall tax: the gold stored at GoldStart, growing by the hour up to the storage.</summary>
        public int GoldStored;
        public DateTime GoldStart;
        /// <summary>Ruby spring: the charges stored at CashStart, one more each period up to MaxCashCharges.</summary>
        public int CashStored;
        public DateTime CashStart;
        public bool IsStarted;
        public readonly Dictionary<int, WishState> Wishes = new Dictionary<int, WishState>();
        public readonly CartState Cart = new CartState();
    }

    public static partial class GameHandlers
    {
        public const int SpPerLevel = 1;
        public const int SpResetCash = 50;
        public const int MaxCashCharges = 6;
        public const int MinTaxGold = 150;
        const int BuildingMaxLevel = 10;

        #region village state
        /// <summary>Opens (at level 1) every building whose dungeon is cleared or that needs none; returns the new ones.</summary>
        static List<int> OpenBuildings(Player p)
        {
            var v = p.Village;
            if (!v.IsStarted)
            {
                v.IsStarted = true;
                v.GoldStart = v.CashStart = DateTime.UtcNow;
            }
            var opened = new List<int>();
            foreach (var data in ServerTables.Get<BuildingDatas>().ArrayDatas)
            {
                int id = (int)data.ID;
                if (v.Buildings.ContainsKey(id)) continue;
                if (data.OpenDungeonID != DungeonID.None && p.LastClearDungeon < (int)data.OpenDungeonID) continue;
                v.Buildings[id] = 1;
                opened.Add(id);
            }
            return opened;
        }

        /// <summary>Fills the village part of the player info: buildings, techniques, sp and both free charges.</summary>
        static void VillageInfo(Player p, PkResPlayerInfo res)
        {
            OpenBuildings(p);
            RefreshVillage(p);
            res.BuildingInfoList.AddRange(p.Village.Buildings.Select(b => new PkBuildingInfo { BuildingId = b.Key, Lv = b.Value }));
            res.TechniqueInfoList.AddRange(p.Village.Techniques.Select(t => new PkTechniqueInfo { TechniqueId = t.Key, Lv = t.Value }));
        }

        static void RefreshVillage(Player p)
        {
            var now = DateTime.UtcNow;
            p.Info.Sp = p.Info.Lv * SpPerLevel - p.Village.SpSpent;
            p.Info.FreeChargeGoldNum = TaxGold(p, now);
            p.Info.MaxFreeChargeGoldRemainTime = TaxRemain(p, now);
            p.Info.FreeChargeCashNum = CashCharges(p, now);
            p.Info.MaxFreeChargeCashRemainTime = CashRemain(p, now);
        }

        static int Level(Dictionary<int, int> levels, int id)
        {
            int lv;
            return levels.TryGetValue(id, out lv) ? lv : 0;
        }

        static int TechniqueValue(Player p, TechniqueID id)
        {
            var data = ServerTables.Get<TechniqueLevelDatas>().GetData((TechniqueLevelID)((int)id * 100 + Level(p.Village.Techniques, (int)id)));
            return data == null ? 0 : data.InLevelApplyTechniqueValue;
        }

        static TownHallUpData TownHall(Player p)
        {
            return ServerTables.Get<TownHallUpDatas>().GetData((TownHallLevelID)Level(p.Village.Buildings, (int)BuildingID.VillageTownHall));
        }

        static int TaxPerHour(Player p)
        {
            var hall = TownHall(p);
            return hall == null ? 0 : hall.GoldCollection * (100 + TechniqueValue(p, TechniqueID.TownHallGoldAdd)) / 100;
        }

        static int TaxGold(Player p, DateTime now)
        {
            var hall = TownHall(p);
            if (hall == null) return 0;
            double gold = p.Village.GoldStored + Math.Floor(TaxPerHour(p) * (now - p.Village.GoldStart).TotalHours);
            return (int)Math.Min(hall.GoldStorageMax, gold);
        }

        static TimeSpan TaxRemain(Player p, DateTime now)
        {
            var hall = TownHall(p);
            int missing = hall == null ? 0 : hall.GoldStorageMax - TaxGold(p, now);
            return missing <= 0 || TaxPerHour(p) <= 0 ? TimeSpan.Zero : TimeSpan.FromHours((double)missing / TaxPerHour(p));
        }

        /// <summary>One ruby spring charge takes the table's produce time (in hours), shortened by the produce-time technique.</summary>
        static TimeSpan CashPeriod(Player p)
        {
            var constant = ServerTables.Get<FloatConstantDatas>().GetData(FloatConstantID.RubySpringProduceTime);
            double minutes = (constant == null ? 1 : constant.Value) * 60 * (1 - TechniqueValue(p, TechniqueID.RubySpringProduceTimeDown) / 100.0);
            return TimeSpan.FromMinutes(Math.Max(1, minutes));
        }

        static int CashCharges(Player p, DateTime now)
        {
            if (!p.Village.Buildings.ContainsKey((int)BuildingID.VillageRubySpring)) return 0;
            long produced = (now - p.Village.CashStart).Ticks / CashPeriod(p).Ticks;
            return (int)Math.Min(MaxCashCharges, p.Village.CashStored + produced);
        }

        static TimeSpan CashRemain(Player p, DateTime now)
        {
            int missing = MaxCashCharges - p.Village.CashStored;
            if (!p.Village.Buildings.ContainsKey((int)BuildingID.VillageRubySpring) || missing <= 0) return TimeSpan.Zero;
            var remain = p.Village.CashStart + TimeSpan.FromTicks(CashPeriod(p).Ticks * missing) - now;
            return remain > TimeSpan.Zero ? remain : TimeSpan.Zero;
        }

        /// <summary>Restarts the tax and the spring from what they hold now, so that a change of rate counts from here on.</summary>
        static void BankCharges(Player p, DateTime now)
        {
            p.Village.GoldStored = TaxGold(p, now);
            p.Village.GoldStart = now;
            p.Village.CashStored = CashCharges(p, now);
            p.Village.CashStart = now;
        }

        static int Money(PkPlayerInfo info, ItemType type)
        {
            switch (type)
            {
                case ItemType.Gold: return info.Gold;
                case ItemType.Cash: return info.Cash;
                case ItemType.HonorPoint: return info.HonorPoint;
                case ItemType.FriendshipPoint: return info.FriendshipPoint;
                case ItemType.GuildShopPoint: return info.GuildShopPoint;
                case ItemType.AcademySp: return info.Sp;
                default: return 0;
            }
        }

        /// <summary>Takes the amount of that money, or answers the shortage the client checks for.</summary>
        static PacketResultCode Spend(Player p, ItemType type, int amount)
        {
            var info = p.Info;
            if (Money(info, type) < amount)
            {
                switch (type)
                {
                    case ItemType.Gold: return PacketResultCode.NotEnoughGold;
                    case ItemType.Cash: return PacketResultCode.NotEnoughCash;
                    case ItemType.HonorPoint: return PacketResultCode.NotEnoughHonerPoint;
                    case ItemType.FriendshipPoint: return PacketResultCode.NotEnoughSocialPoint;
                    case ItemType.GuildShopPoint: return PacketResultCode.NotEnoughGuildShopPoint;
                    case ItemType.AcademySp: return PacketResultCode.NotEnoughAcademySp;
                    default: return PacketResultCode.NoData;
                }
            }
            switch (type)
            {
                case ItemType.Gold: info.Gold -= amount; break;
                case ItemType.Cash: info.Cash -= amount; break;
                case ItemType.HonorPoint: info.HonorPoint -= amount; break;
                case ItemType.FriendshipPoint: info.FriendshipPoint -= amount; break;
                case ItemType.GuildShopPoint: info.GuildShopPoint -= amount; break;
                case ItemType.AcademySp: p.Village.SpSpent += amount; info.Sp -= amount; break;
            }
            return PacketResultCode.Success;
        }
        #endregion

        #region building
        /// <summary>Raises an open building by one level for the table's cost of its current level; the town hall's tax is banked first.</summary>
        static PkResUpgradeBuilding UpgradeBuilding(Call c, PkReqUpgradeBuilding req)
        {
            var p = c.Player;
            OpenBuildings(p);
            var data = ServerTables.Get<BuildingDatas>().GetData((BuildingID)req.BuildingId);
            int lv = Level(p.Village.Buildings, req.BuildingId);
            var now = DateTime.UtcNow;
            var res = new PkResUpgradeBuilding { BuildingId = req.BuildingId, lv = lv };
            if (data == null || lv == 0) res.Result = PacketResultCode.NoData;
            else if (lv >= BuildingMaxLevel) res.Result = PacketResultCode.AlreadyAction;
            else
            {
                BankCharges(p, now);
                res.Result = Spend(p, data.BuildingLevelUpCostType, BuildingCost(data, lv));
            }
            res.FreeChargeGoldNum = TaxGold(p, now);
            res.MaxFreeChargeGoldRemainTime = TaxRemain(p, now);
            if (res.Result == PacketResultCode.Success) res.lv = p.Village.Buildings[req.BuildingId] = lv + 1;
            if (data != null)
            {
                res.MoneyType = (int)data.BuildingLevelUpCostType;
                res.MoneyValue = Money(p.Info, data.BuildingLevelUpCostType);
            }
            return res;
        }

        static int BuildingCost(BuildingData data, int lv)
        {
            switch (lv)
            {
                case 1: return data.BuildingLevel1needCost;
                case 2: return data.BuildingLevel2needCost;
                case 3: return data.BuildingLevel3needCost;
                case 4: return data.BuildingLevel4needCost;
                case 5: return data.BuildingLevel5needCost;
                case 6: return data.BuildingLevel6needCost;
                case 7: return data.BuildingLevel7needCost;
                case 8: return data.BuildingLevel8needCost;
                default: return data.BuildingLevel9needCost;
            }
        }

        /// <summary>The town hall's stored tax goes to the player's gold once it reaches the minimum.</summary>
        static PkResRecvFreeChargeGold RecvFreeChargeGold(Call c)
        {
            var p = c.Player;
            OpenBuildings(p);
            var now = DateTime.UtcNow;
            int gold = TaxGold(p, now);
            if (gold < MinTaxGold)
                return new PkResRecvFreeChargeGold { Result = PacketResultCode.AlreadyAction, TotalGold = p.Info.Gold, MaxChargeRemainTime = TaxRemain(p, now) };
            p.Info.Gold += gold;
            p.Village.GoldStored = 0;
            p.Village.GoldStart = now;
            return new PkResRecvFreeChargeGold { TotalGold = p.Info.Gold, RecvGold = gold, MaxChargeRemainTime = TaxRemain(p, now) };
        }

        /// <summary>Each ruby spring charge is one cash; an empty spring gives nothing.</summary>
        static PkResRecvFreeChargeCash RecvFreeChargeCash(Call c)
        {
            var p = c.Player;
            OpenBuildings(p);
            var now = DateTime.UtcNow;
            int charges = CashCharges(p, now);
            if (charges == 0)
                return new PkResRecvFreeChargeCash { Result = PacketResultCode.NoData, TotalCash = p.Info.Cash, MaxChargeRemainTime = CashRemain(p, now) };
            p.Info.Cash += charges;
            p.Village.CashStored = 0;
            p.Village.CashStart = now;
            return new PkResRecvFreeChargeCash { TotalCash = p.Info.Cash, RecvCash = charges, MaxChargeRemainTime = CashRemain(p, now) };
        }
        #endregion

        #region academy
        /// <summary>
        /// Learning (level 0 to 1) and upgrading take the next level's cost. An academy technique needs the academy above
        /// the technique's level; another building's technique needs that building at its open level.
        /// </summary>
        static PacketResultCode RaiseTechnique(Player p, int techniqueId, bool isLearn, out int lv)
        {
            OpenBuildings(p);
            RefreshVillage(p);
            lv = Level(p.Village.Techniques, techniqueId);
            var data = ServerTables.Get<TechniqueDatas>().GetData((TechniqueID)techniqueId);
            var next = ServerTables.Get<TechniqueLevelDatas>().GetData((TechniqueLevelID)(techniqueId * 100 + lv + 1));
            if (data == null) return PacketResultCode.NoData;
            if (isLearn != (lv == 0) || next == null) return PacketResultCode.AlreadyAction;
            int buildingLv = Level(p.Village.Buildings, (int)data.UseBuilding);
            bool isBuildingReady = data.UseBuilding == BuildingID.VillageAcademy ? buildingLv > lv : buildingLv >= data.OpenUseBuildingLevel;
            if (!isBuildingReady) return PacketResultCode.Rejected;
            var now = DateTime.UtcNow;
            BankCharges(p, now);
            var code = Spend(p, next.LevelUpCostType, next.LevelToBecomeCost);
            if (code != PacketResultCode.Success) return code;
            lv = p.Village.Techniques[techniqueId] = lv + 1;
            RefreshVillage(p);
            return code;
        }

        static ItemType TechniqueCostType(int techniqueId, int lv)
        {
            var data = ServerTables.Get<TechniqueLevelDatas>().GetData((TechniqueLevelID)(techniqueId * 100 + Math.Max(1, lv)));
            return data == null ? ItemType.AcademySp : data.LevelUpCostType;
        }

        static PkResLearnBuildingTechnique LearnBuildingTechnique(Call c, PkReqLearnBuildingTechnique req)
        {
            var p = c.Player;
            int lv;
            var code = RaiseTechnique(p, req.TechniqueId, true, out lv);
            var type = TechniqueCostType(req.TechniqueId, lv);
            return new PkResLearnBuildingTechnique
            {
                Result = code, TechniqueId = req.TechniqueId, MoneyType = (int)type, MoneyValue = Money(p.Info, type), Ap = p.Info.Ap,
                FreeChargeCashNum = p.Info.FreeChargeCashNum, MaxFreeChargeCashRemainTime = p.Info.MaxFreeChargeCashRemainTime,
            };
        }

        static PkResUpgradeBuildingTechnique UpgradeBuildingTechnique(Call c, PkReqUpgradeBuildingTechnique req)
        {
            var p = c.Player;
            int lv;
            var code = RaiseTechnique(p, req.TechniqueId, false, out lv);
            var type = TechniqueCostType(req.TechniqueId, lv);
            return new PkResUpgradeBuildingTechnique
            {
                Result = code, TechniqueId = req.TechniqueId, Lv = lv, MoneyType = (int)type, MoneyValue = Money(p.Info, type), Ap = p.Info.Ap,
                FreeChargeCashNum = p.Info.FreeChargeCashNum, MaxFreeChargeCashRemainTime = p.Info.MaxFreeChargeCashRemainTime,
            };
        }

        /// <summary>For SpResetCash the academy's techniques go back to 0 and their sp comes back.</summary>
        static PkResInitializeSp InitializeSp(Call c)
        {
            var p = c.Player;
            RefreshVillage(p);
            var academy = p.Village.Techniques.Keys.Where(id =>
            {
                var data = ServerTables.Get<TechniqueDatas>().GetData((TechniqueID)id);
                return data != null && data.UseBuilding == BuildingID.VillageAcademy;
            }).ToList();
            var res = new PkResInitializeSp();
            if (p.Village.SpSpent == 0) res.Result = PacketResultCode.AlreadyAction;
            else res.Result = Spend(p, ItemType.Cash, SpResetCash);
            if (res.Result == PacketResultCode.Success)
            {
                foreach (var id in academy) p.Village.Techniques[id] = 0;
                p.Village.SpSpent = 0;
                RefreshVillage(p);
            }
            res.Sp = p.Info.Sp;
            res.Cash = p.Info.Cash;
            return res;
        }
        #endregion
    }
}
