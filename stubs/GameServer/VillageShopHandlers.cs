// Stand-in for the game's server: the wish spring and the golden cart shop of the village, answered from the
// player's VillageState and the shipped wish spring, spring reward, golden cart and slot cost tables.
using System;
using System.Collections.Generic;
using System.Linq;
using Protocol;

namespace GameServer
{
    /// <summary>A wish spring's wishes left and when they renew (general) or when the next free wish comes (high class).</summary>
    public sealed class WishState
    {
        public int Remain = -1;
        public DateTime RenewTime;
        public DateTime NextFreeTime;
    }

    public sealed class CartState
    {
        public int OpenSlotNum;
        public readonly List<PkCartShopProductInfo> Products = new List<PkCartShopProductInfo>();
        public DateTime RefreshTime;
    }

    public static partial class GameHandlers
    {
        public const int CartDefaultSlots = 3;
        public const int CartMaxSlots = 12;
        public static readonly TimeSpan CartRefreshPeriod = TimeSpan.FromHours(6);

        #region wish spring
        /// <summary>The spring's state, renewed (wishes back to the table's number) once its renew time has come.</summary>
        static WishState Wish(Player p, WishSpringID id, DateTime now)
        {
            WishState wish;
            if (!p.Village.Wishes.TryGetValue((int)id, out wish)) p.Village.Wishes[(int)id] = wish = new WishState();
            var data = ServerTables.Get<WishSpringDatas>().GetData(id);
            if (data != null && (wish.Remain < 0 || now >= wish.RenewTime))
            {
                wish.Remain = data.WishNumber;
                wish.RenewTime = now + TimeSpan.FromHours(data.WishRenewTime);
            }
            return wish;
        }

        static TimeSpan Until(DateTime time, DateTime now)
        {
            return time > now ? time - now : TimeSpan.Zero;
        }

        /// <summary>Wishes left of the general and the high-class spring, and the time to the general's renewal and to the next free high-class wish.</summary>
        static PkResWishSpringInfo GetWishSpringInfo(Call c)
        {
            var now = DateTime.UtcNow;
            var general = Wish(c.Player, WishSpringID.GeneralWish, now);
            var high = Wish(c.Player, WishSpringID.HighclassWish, now);
            var res = new PkResWishSpringInfo();
            res.RemainNumList.AddRange(new[] { general.Remain, high.Remain });
            res.RemainTimeList.AddRange(new[] { general.Remain > 0 ? TimeSpan.Zero : Until(general.RenewTime, now), Until(high.NextFreeTime, now) });
            return res;
        }

        /// <summary>
        /// A general wish is always free and takes one of the wishes left; a high-class wish is free once per renew time,
        /// else paid at the table's price. The reward is one row of the spring's reward table, drawn at random.
        /// </summary>
        static PkResUseWishSpring UseWishSpring(Call c, PkReqUseWishSpring req)
        {
            var p = c.Player;
            var now = DateTime.UtcNow;
            var id = (WishSpringID)req.WishSpringId;
            var data = ServerTables.Get<WishSpringDatas>().GetData(id);
            var res = new PkResUseWishSpring { WishSpringId = req.WishSpringId };
            if (data == null) { res.Result = PacketResultCode.NoData; return res; }
            var wish = Wish(p, id, now);
            bool isFree = id == WishSpringID.GeneralWish || req.IsFree;
            if (wish.Remain <= 0) res.Result = PacketResultCode.NotEnoughFreeWish;
            else if (id == WishSpringID.HighclassWish && req.IsFree && wish.NextFreeTime > now) res.Result = PacketResultCode.AlreadyUseFreeWish;
            else if (!isFree) res.Result = Spend(p, data.WishPriceType, data.WishPriceValue);
            if (res.Result == PacketResultCode.Success)
            {
                wish.Remain--;
                if (id == WishSpringID.HighclassWish && isFree) wish.NextFreeTime = now + TimeSpan.FromHours(data.WishRenewTime);
                var rewards = id == WishSpringID.GeneralWish
                    ? ServerTables.Get<GeneralSpringDatas>().ArrayDatas.Where(r => r.ID != GeneralSpringDataID.None).Select(r => Tuple.Create((int)r.ID, r.RewardType, r.RewardTypeID, r.RewardNum)).ToList()
                    : ServerTables.Get<HighclassSpringDatas>().ArrayDatas.Where(r => r.ID != HighclassSpringDataID.None).Select(r => Tuple.Create((int)r.ID, r.RewardType, r.RewardTypeID, r.RewardNum)).ToList();
                if (rewards.Count > 0)
                {
                    var reward = rewards[s_random.Next(rewards.Count)];
                    res.SelectMenuId = reward.Item1;
                    res.RecvItemInfo = new PkItemInfo { ItemType = (int)reward.Item2, ItemId = reward.Item3, Amount = reward.Item4 };
                    res.RewardResultInfo = Give(c, reward.Item2, reward.Item3, reward.Item4);
                }
            }
            RefreshVillage(p);
            res.RemainNum = wish.Remain;
            res.RemainTime = id == WishSpringID.GeneralWish ? (wish.Remain > 0 ? TimeSpan.Zero : Until(wish.RenewTime, now)) : Until(wish.NextFreeTime, now);
            if (res.RewardResultInfo == null) res.RewardResultInfo = new PkRewardResultInfo { UpdatePlayerInfo = p.Info };
            return res;
        }
        #endregion

        #region golden cart
        static GoldenData GoldenPrices(Player p)
        {
            var table = ServerTables.Get<GoldenDatas>();
            return table.GetData((UserLevelID)p.Info.Lv) ?? table.ArrayDatas.Where(d => (int)d.ID <= p.Info.Lv).OrderBy(d => (int)d.ID).LastOrDefault();
        }

        /// <summary>A product for sale: a playable character (by birth rank's price) or, every third slot, a glory moon stone.</summary>
        static PkCartShopProductInfo NewProduct(Player p, int slot)
        {
            var prices = GoldenPrices(p);
            var heroes = ServerTables.Get<CharacterDatas>().ArrayDatas.Where(d => d.IsPlayable).ToList();
            if (slot % 3 == 2 || heroes.Count == 0)
                return new PkCartShopProductInfo { ItemType = (int)ItemType.MoonStone, ItemId = (int)MoonStoneID.GloryMoonStone, Price = prices == null ? 0 : prices.GloryMoonStoneMinCost };
            var hero = heroes[s_random.Next(heroes.Count)];
            int price = prices == null ? 0 : hero.BirthRank <= 1 ? prices.Birth1chrMinCost : prices.Birth2chrMinCost;
            return new PkCartShopProductInfo { ItemType = (int)ItemType.Character, ItemId = (int)hero.ID, Price = price };
        }

        static void RestockCart(Player p, DateTime now)
        {
            var cart = p.Village.Cart;
            cart.Products.Clear();
            for (int slot = 0; slot < CartDefaultSlots + cart.OpenSlotNum; slot++) cart.Products.Add(NewProduct(p, slot));
            cart.RefreshTime = now + CartRefreshPeriod;
        }

        static PacketResultCode CartOpen(Player p)
        {
            OpenBuildings(p);
            var data = ServerTables.Get<BuildingDatas>().GetData(BuildingID.VillageGoldenCart);
            if (data == null || !p.Village.Buildings.ContainsKey((int)BuildingID.VillageGoldenCart)) return PacketResultCode.NoData;
            return p.Info.Lv >= data.OpenUserLevel ? PacketResultCode.Success : PacketResultCode.Rejected;
        }

        /// <summary>The products on sale; a new stock comes once the refresh time has passed.</summary>
        static PkResCartShop GetCartShop(Call c)
        {
            var p = c.Player;
            var now = DateTime.UtcNow;
            var res = new PkResCartShop { Result = CartOpen(p) };
            if (res.Result != PacketResultCode.Success) return res;
            var cart = p.Village.Cart;
            if (cart.Products.Count == 0 || now >= cart.RefreshTime) RestockCart(p, now);
            res.OpenSlotNum = cart.OpenSlotNum;
            res.ProductList.AddRange(cart.Products);
            res.RemainTime = Until(cart.RefreshTime, now);
            return res;
        }

        /// <summary>A new stock at once for the table's ruby cost.</summary>
        static PkResRefreshCartShop RefreshCartShop(Call c)
        {
            var p = c.Player;
            var now = DateTime.UtcNow;
            var res = new PkResRefreshCartShop { Result = CartOpen(p) };
            var cost = ServerTables.Get<FloatConstantDatas>().GetData(FloatConstantID.NextGoldenCartRubyCost);
            if (res.Result == PacketResultCode.Success) res.Result = Spend(p, ItemType.Cash, cost == null ? 0 : (int)cost.Value);
            if (res.Result == PacketResultCode.Success) RestockCart(p, now);
            res.Cash = p.Info.Cash;
            res.ProductList.AddRange(p.Village.Cart.Products);
            res.RemainTime = Until(p.Village.Cart.RefreshTime, now);
            return res;
        }

        /// <summary>Opens the next paid slot for its cost in the slot cost table and stocks it.</summary>
        static PkResOpenCartShopSlot OpenCartShopSlot(Call c)
        {
            var p = c.Player;
            var cart = p.Village.Cart;
            var res = new PkResOpenCartShopSlot { Result = CartOpen(p) };
            var data = ServerTables.Get<GoldenAddSlotCostDatas>().GetData((GoldenAddSlotID)(cart.OpenSlotNum + 1));
            if (res.Result == PacketResultCode.Success && (data == null || CartDefaultSlots + cart.OpenSlotNum >= CartMaxSlots)) res.Result = PacketResultCode.AlreadyAction;
            if (res.Result == PacketResultCode.Success) res.Result = Spend(p, data.CostType, data.Cost);
            if (res.Result == PacketResultCode.Success)
            {
                if (cart.Products.Count == 0) RestockCart(p, DateTime.UtcNow);
                cart.OpenSlotNum++;
                res.NewProduct = NewProduct(p, cart.Products.Count);
                cart.Products.Add(res.NewProduct);
            }
            res.OpenSlotNum = cart.OpenSlotNum;
            res.MoneyType = (int)(data == null ? ItemType.Cash : data.CostType);
            res.MoneyValue = Money(p.Info, (ItemType)res.MoneyType);
            return res;
        }

        /// <summary>Buys the product of that slot once, for its price in gold.</summary>
        static PkResBuyCartShop BuyCartShop(Call c, PkReqBuyCartShop req)
        {
            var p = c.Player;
            var cart = p.Village.Cart;
            var res = new PkResBuyCartShop { Index = req.Index, Result = CartOpen(p) };
            PkCartShopProductInfo product = req.Index >= 0 && req.Index < cart.Products.Count ? cart.Products[req.Index] : null;
            if (res.Result == PacketResultCode.Success && product == null) res.Result = PacketResultCode.NoData;
            else if (res.Result == PacketResultCode.Success && product.IsBuy) res.Result = PacketResultCode.AlreadyAction;
            if (res.Result == PacketResultCode.Success) res.Result = Spend(p, ItemType.Gold, product.Price);
            if (res.Result == PacketResultCode.Success)
            {
                product.IsBuy = true;
                res.RewardResultInfo = Give(c, (ItemType)product.ItemType, product.ItemId, 1);
            }
            res.Gold = p.Info.Gold;
            return res;
        }
        #endregion

        /// <summary>Gives money, a character or an item to the player; the result lists what changed.</summary>
        static PkRewardResultInfo Give(Call c, ItemType type, int id, int amount)
        {
            var p = c.Player;
            var result = new PkRewardResultInfo();
            switch (type)
            {
                case ItemType.Gold: p.Info.Gold += amount; break;
                case ItemType.Cash: p.Info.Cash += amount; break;
                case ItemType.ActionPoint: p.Info.Ap += amount; break;
                case ItemType.FriendshipPoint: p.Info.FriendshipPoint += amount; break;
                case ItemType.HonorPoint: p.Info.HonorPoint += amount; break;
                case ItemType.Character:
                    for (int i = 0; i < amount; i++)
                    {
                        var character = new PkCharacterInfo { CharacterId = id, Rank = 1, Lv = 1, Uid = c.State.NextUid() };
                        character.SkillLvList.AddRange(new[] { 1, 1 });
                        p.Characters.Add(character.Uid, character);
                        result.NewCharacterInfoList.Add(character);
                    }
                    break;
                default:
                    var item = p.Items.FirstOrDefault(it => it.ItemType == (int)type && it.ItemId == id);
                    if (item == null) p.Items.Add(item = new PkItemInfo { ItemType = (int)type, ItemId = id });
                    item.Amount += amount;
                    result.UpdateItemInfoList.Add(item);
                    break;
            }
            RefreshVillage(p);
            result.UpdatePlayerInfo = p.Info;
            return result;
        }
    }
}
