// Stand-in for the game's server: a dungeon's clear reward, drawn from the reward rows the dungeon's table row names
// (DungeonDatas RewardDataID1..5, DungeonRewardDatas); an equipment reward becomes a new item of the player's, as the
// equipment table makes it, and an awakening material reward adds to the player's stack of it; the creature the
// dungeon's row names (RewardSummonedCreature) joins the player's once; a secret dungeon's hero pieces.
using System;
using System.Linq;
using Protocol;

namespace GameServer
{
    public static partial class GameHandlers
    {
        static readonly Random s_rewardRandom = new Random();

        /// <summary>The dungeon's creature, when not held yet, joins the player's; one equipment or awakening material item of the dungeon's reward
        /// rows, at random, goes to the player, and the result shows it as the clear reward.</summary>
        static void GiveClearReward(Call c, DungeonData dungeon, PkResLeaveDungeon res)
        {
            GiveSecretDungeonPieces(c, res);
            var creature = dungeon.RewardSummonedCreature;
            if (creature != SummonedCreatureID.None && !c.Player.SummonedCreatures.ContainsKey((int)creature))
            {
                c.Player.SummonedCreatures.Add((int)creature, new PkSummonedCreatureInfo { SummonedCreatureId = (int)creature });
                res.RewardSummonedCreatureId = (int)creature;
            }
            var rewards = ServerTables.Get<DungeonRewardDatas>();
            var items = new[] { dungeon.RewardDataId1, dungeon.RewardDataId2, dungeon.RewardDataId3, dungeon.RewardDataId4, dungeon.RewardDataId5 }
                .Select(rewards.GetData).Where(r => r != null).SelectMany(r => r.DungeonRewardItemList)
                .Where(i => i.ItemType == ItemType.Equipment || i.ItemType == ItemType.AwakenMaterial).ToList();
            if (items.Count == 0) return;
            var item = items[s_rewardRandom.Next(items.Count)];
            if (item.ItemType == ItemType.AwakenMaterial)
                res.RewardResultInfo.UpdateItemInfoList.Add(AddItem(c.Player, item.ItemType, item.ID, item.Amount));
            else
            {
                var equipment = GameTables.NewEquipment(c.State.NextUid(), item.ID);
                if (equipment == null) return;
                c.Player.Equipments.Add(equipment.Uid, equipment);
                res.RewardResultInfo.NewEquipItemInfoList.Add(equipment);
            }
            res.ClearRewardInfo = new PkItemInfo { ItemType = (int)item.ItemType, ItemId = item.ID, Amount = item.Amount };
        }
    }
}
