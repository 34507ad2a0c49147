/*
 * Rebuilds the ranking list from a packet list. It clears old rows, sorts by Ranking ascending,
 * and adds one row per non-null entry keyed by PlayerUid.
 */
using System.Collections.Generic;
using Protocol;

namespace ProjectRpg
{
	public class GuildDungeonUserRankingListUI : ScrollListBoxUI<long, GuildDungeonUserRankingListItemUI>
	{
		public void	SetupList(List<PkGuildDungeonIndividualRankerInfo> rankerList)
		{
			ClearListItems();

			if (null != rankerList)
			{
				// Sorts the caller's list in place. Rankings 3, 1, 2 become 1, 2, 3, so rank 1 is
				// added first.
				rankerList.Sort(delegate(PkGuildDungeonIndividualRankerInfo x, PkGuildDungeonIndividualRankerInfo y) 
				                { return x.Ranking.CompareTo(y.Ranking); });

				for (int i = 0; i < rankerList.Count; ++i)
				{
					var info = rankerList[i];

					if ( null == info )
						continue;

					var item = AddListItem(info.PlayerUid, m_listRoot);
					if ( null != item )
						item.SetupUI(info);
				}
			}
		}
	}
}
