/*
 * Stores one reward as an item type, item id and count, set once in the constructor and read-only
 * afterwards.
 */
using Protocol;

namespace ProjectRpg
{
    public class RewardInfo
    {
        public RewardInfo(ItemType type, int itemID, int count)
        {
            RewardType = type;
            RewardItemID = itemID;
            ItemCount = count;
        }

        public ItemType RewardType { get; private set; }
        public int RewardItemID { get; private set; }
        public int ItemCount { get; private set; }
    }
}
