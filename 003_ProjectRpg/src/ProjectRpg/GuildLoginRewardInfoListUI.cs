/*
 * Fills the attendance reward list with one row per GuildAttendanceData entry except ID 0, keyed
 * by ID. The row whose ID matches the argument is marked as selected.
 */
namespace ProjectRpg
{
	public class GuildLoginRewardInfoListUI : ScrollListBoxUI<GuildAttendanceID, GuildLoginRewardListItemUI>
	{
		public void	Setup(GuildAttendanceID guildAttendanceID)
		{
			foreach( var data in Singleton<GameData>.Instance.GuildAttendanceDataList )
			{
				if ( (GuildAttendanceID)0 == data.ID )
					continue;

				var item = AddListItem<GuildLoginRewardListItemUI>(data.ID, m_listRoot);
				if( null != item )
				{
					item.Setup(data, data.ID == guildAttendanceID);
					// Each new row moves to the top, so the list shows the data in reverse order.
					// Entries A, B, C display as C, B, A.
					item.transform.SetAsFirstSibling();
				}
			}
		}
	}
}
