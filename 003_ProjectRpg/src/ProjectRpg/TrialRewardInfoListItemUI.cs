/*
 * Fills one row of the trial reward list with a localized floor label and the icon and name of a
 * single reward item.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class TrialRewardInfoListItemUI : BaseUI
    {
        [SerializeField]
        private Text m_floorText;

        [SerializeField]
        private RawImage m_icon;

        [SerializeField]
        private Text m_descText;


        public void SetupUI(int floor, DungeonRewardData rewardData)
        {
            m_floorText.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupTrialDungeonRewardFloor), floor);

            // Only the first reward item is shown, and an empty reward list clears the icon and
            // the text.
            var rewardItem = rewardData.DungeonRewardItemList.Count > 0 ? rewardData.DungeonRewardItemList[0] : null;
            if (rewardItem != null)
            {
                m_icon.texture = Singleton<GameData>.Instance.GetItemIcon(rewardItem.ItemType, rewardItem.ID);
                // The amount is appended only when it is above one, so 3 gives "<name> x 3" while
                // 1 gives the name alone.
                if (rewardItem.Amount > 1)
                {
                    m_descText.text = string.Format("{0} x {1}", Singleton<GameData>.Instance.GetItemName(rewardItem.ItemType, rewardItem.ID), rewardItem.Amount);
                }
                else
                {
                    m_descText.text = Singleton<GameData>.Instance.GetItemName(rewardItem.ItemType, rewardItem.ID);
                }
            }
            else
            {
                m_icon.texture = null;
                m_descText.text = string.Empty;
            }
        }
        
        private void ClearUI()
        {
            m_floorText.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupTrialDungeonFloor), 0);
            m_icon.texture = null;
            m_descText.text = string.Empty;
        }
    }
}
