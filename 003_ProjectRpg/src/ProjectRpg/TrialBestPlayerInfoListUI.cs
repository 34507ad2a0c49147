/*
 * Scroll list that binds each ranker entry to a TrialBestPlayerInfoListItemUI row; SetupUI clears
 * the old rows before handing over the new list.
 */
using System.Collections.Generic;

namespace ProjectRpg
{

	public class TrialBestPlayerInfoListUI : CustomScrollListBoxUI<DungeonRankerInfo, TrialBestPlayerInfoListItemUI>
	{

		public void SetupUI(List<DungeonRankerInfo> rankerInfoList)
		{
			ResetList();

			SetDataList(rankerInfoList);
		}

		protected override void SetItemData(DungeonRankerInfo itemData, TrialBestPlayerInfoListItemUI item)
		{
			item.SetupUI(itemData);
		}

	}

}
