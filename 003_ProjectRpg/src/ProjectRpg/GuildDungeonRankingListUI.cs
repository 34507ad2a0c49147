/*
 * Lists the guild dungeon ranking rows. SetupUI clears the old rows, sorts the given packets by
 * rank and adds one GuildDungeonRankingListItemUI per guild, keyed by the guild's uid.
 */
using Protocol;
using System.Collections.Generic;
using UnityEngine;

namespace ProjectRpg
{
	public class GuildDungeonRankingListUI : ScrollListBoxUI<long,GuildDungeonRankingListItemUI>
	{
		#region Method
		
		public override void Initialize()
		{
			base.Initialize();

			ClearListItems();
		}
		
		public void SetupUI( List<PkGuildDungeonRankingInfo> guildDungeonRankingInfoList ) 
		{
			ClearListItems();

			if( null == guildDungeonRankingInfoList )
				return;

			// Sorts the caller's list in place, ascending by Ranking, so rank 1 comes first. Equal
			// ranks compare as 0 and keep no guaranteed order.
			guildDungeonRankingInfoList.Sort((PkGuildDungeonRankingInfo info1, PkGuildDungeonRankingInfo info2) => 
			{
				if (info1.Ranking == info2.Ranking)
				{
					return 0;
				}
				
				return info1.Ranking < info2.Ranking ? -1 : 1;
			});

			foreach( PkGuildDungeonRankingInfo pkInfo in guildDungeonRankingInfoList )
			{
				GuildDungeonRankingListItemUI itemUI = AddListItem( pkInfo.Uid, m_listRoot );
				
				// AddListItem can return null, and then that guild gets no row.
				if( null != itemUI )
				{
					itemUI.SetupUI( pkInfo );
				}
			}
		}
		#endregion
		#region Local Method
		
		protected override void OnWillBeClosed ()
		{
			base.OnWillBeClosed ();
			
			ClearListItems();
		}
		#endregion
	}
}
