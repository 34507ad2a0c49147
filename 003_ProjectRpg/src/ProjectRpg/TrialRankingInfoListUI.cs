/*
 * Fills a scrolling ranking list from dungeon ranker records, clearing old rows before handing the
 * new data to the base list, which sets up each row through SetItemData.
 */
using System.Collections.Generic;

namespace ProjectRpg
{
    public class TrialRankingInfoListUI : CustomScrollListBoxUI<DungeonRankerInfo, TrialRankingInfoListItemUI>
    {
        public void SetupUI(List<DungeonRankerInfo> rankerInfoList)
        {
            ResetList();
            SetDataList(rankerInfoList);
        }

        protected override void SetItemData(DungeonRankerInfo itemData, TrialRankingInfoListItemUI item)
        {
            item.SetupUI(itemData);
        }
    }
}
