/*
 * Renders one row of the daily reward list: the damage score required and the guild shop points it
 * rewards.
 */
namespace ProjectRpg
{
    using UnityEngine;
    using UnityEngine.UI;

    public class GuildDungeonDailyRewardListItemUI : BaseUI
    {
        [SerializeField]
        private Text m_requireDamageScoreText = null;
        [SerializeField]
        private GameObject m_rewardRoot = null;
        [SerializeField]
        private RawImage m_rewardIcon = null;
        [SerializeField]
        private Text m_rewardAmountText = null;

        //----------------------------------------------------------------------	
        public void SetupUI(GuildDungeonDailyRewardData data)
        {
            // Null data leaves the row as it was.
            if (data == null)
            {
                return;
            }

            m_requireDamageScoreText.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupGuildDungeonDailyRewardScore), data.RequireDamageScore);
            // The reward is always guild shop points, with item id 0 for the icon lookup.
            SetRewardInfo(ItemType.GuildShopPoint, 0, data.RewardGuildShopPoint);
        }

        private void SetRewardInfo(ItemType itemType, int itemID, int amount)
        {
            // None hides the reward. Character and Equipment are logged as invalid and hidden.
            // Other types show their icon and the amount with group separators.
            if (itemType == ItemType.None)
            {
                m_rewardRoot.SetActive(false);
                return;
            }

            switch (itemType)
            {
                case ItemType.Character:
                    m_rewardRoot.SetActive(false);
                    DalnoTix.LogError("invalid guild dungeon daily reward type : " + itemType);
                    break;
                case ItemType.Equipment:
                    m_rewardRoot.SetActive(false);
                    DalnoTix.LogError("invalid guild dungeon daily reward type : " + itemType);
                    break;
                default:
                    m_rewardRoot.SetActive(true);
                    m_rewardIcon.texture = Singleton<GameData>.Instance.GetItemIcon(itemType, itemID);
                    m_rewardAmountText.text = string.Format("{0:N0}", amount);
                    break;
            }
        }
    }
}
