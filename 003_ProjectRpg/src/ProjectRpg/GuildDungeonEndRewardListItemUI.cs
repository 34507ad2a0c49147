/*
 * Renders one grade row of the end-reward list: the grade name in its grade colour and up to two
 * rewards, cash and guild shop points.
 */
namespace ProjectRpg
{
    using UnityEngine;
    using UnityEngine.UI;

    public class GuildDungeonEndRewardListItemUI : BaseUI
    {
        [SerializeField]
        private Text m_rankText = null;
        [SerializeField]
        private RewardInfo[] m_rewardInfos = null;

        //----------------------------------------------------------------------	
        [System.Serializable]
        private class RewardInfo
        {
            [SerializeField]
            public GameObject Root;
            [SerializeField]
            public RawImage RewardIcon;
            [SerializeField]
            public Text RewardAmountText;

            /// <summary>
            /// Character and Equipment rewards are hidden with a logged error, and None is hidden
            /// as well; other types show their icon and amount.
            /// </summary>
            public void SetRewardInfo(ItemType itemType, int itemID, int amount)
            {
                if (itemType == ItemType.None)
                {
                    Root.SetActive(false);
                    return;
                }

                switch (itemType)
                {
                    case ItemType.Character:
                        Root.SetActive(false);
                        DalnoTix.LogError("invalid guild dungeon end reward type : " + itemType);
                        break;
                    case ItemType.Equipment:
                        Root.SetActive(false);
                        DalnoTix.LogError("invalid guild dungeon end reward type : " + itemType);
                        break;
                    default:
                        Root.SetActive(true);
                        RewardIcon.texture = Singleton<GameData>.Instance.GetItemIcon(itemType, itemID);
                        RewardAmountText.text = string.Format("{0:N0}", amount);
                        break;
                }
            }
        }

        //----------------------------------------------------------------------	
        public void SetupUI(GuildDungeonGradeData data)
        {
            // GradeName is a string id resolved through GameData, and the colour comes from the
            // grade id.
            m_rankText.text = Singleton<GameData>.Instance.GetString(data.GradeName);
            m_rankText.color = GameConstant.GuildDungeonGradeColor.GetColor(data.ID);

            // Rewards fill slots in order and zero amounts are skipped. RewardCash 100 and
            // RewardGuildShopPoint 50 use slots 0 and 1, while RewardCash 0 with 50 points puts
            // the points in slot 0.
            int rewardIdx = 0;
            if (data.RewardCash > 0)
            {
                m_rewardInfos[rewardIdx].SetRewardInfo(ItemType.Cash, 0, data.RewardCash);
                rewardIdx++;
            }
            if (data.RewardGuildShopPoint > 0)
            {
                m_rewardInfos[rewardIdx].SetRewardInfo(ItemType.GuildShopPoint, 0, data.RewardGuildShopPoint);
            }
        }
    }
}
