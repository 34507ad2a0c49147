// Stand-in for the game's server: world progress beyond the last cleared dungeon — the world clear rewards,
// answered from the player's WorldState and the shipped world clear reward table.
using System.Collections.Generic;
using System.Linq;
using Protocol;

namespace GameServer
{
    public sealed class WorldState
    {
        public readonly List<int> ClearRewardIds = new List<int>();
    }

    public static partial class GameHandlers
    {
        /// <summary>Story dungeon ids are below this; the last cleared dungeon of the player counts only those.</summary>
        const int StoryDungeonIdEnd = 200000;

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
        }
    }
}
