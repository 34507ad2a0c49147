/*
 * Lists the reward of each floor of the trial world set for a given dungeon level, with one row
 * per world, keyed by WorldID, for each world whose reward data is found.
 */
namespace ProjectRpg
{
    public class TrialRewardInfoListUI : ScrollListBoxUI<WorldID, TrialRewardInfoListItemUI>
    {
        public void SetupUI(int dungeonLevel)
        {
            // Old rows are cleared first, so a missing world list leaves the list empty after the
            // error is logged.
            ClearListItems();

            var worldInfoList = Singleton<WorldInfoManager>.Instance.TrialWorld.GetTrialWorldInfoList(dungeonLevel);
            if (worldInfoList == null)
            {
                DalnoTix.LogError("failed trial reward info list setup : not found world list : " + dungeonLevel, true);
                return;
            }

            for (int i = 0; i < worldInfoList.Count; i++)
            {
                // Null entries are skipped but still use up a floor number: for [A, null, B] the
                // rows are floors 1 and 3.
                if (worldInfoList[i] == null) continue;
                AddTrialRewardInfoListItemUI(i + 1, worldInfoList[i]);
            }
        }

        private void AddTrialRewardInfoListItemUI(int floor, TrialWorldInfo worldInfo)
        {
            var rewardData = Singleton<GameData>.Instance.GetDungeonRewardData(worldInfo.RewardDataID);
            // A world without reward data gets no row, and the remaining worlds are still added.
            if (rewardData == null)
            {
                DalnoTix.LogError(string.Format("failed add trial reward info list item : not found reward data : {0}, {1}", worldInfo.WorldID, worldInfo.RewardDataID), true);
                return;
            }

            var item = AddListItem(worldInfo.WorldID, m_listRoot);
            item.SetupUI(floor, rewardData);
        }
    }
}
