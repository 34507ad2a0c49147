/*
 * Fills a scroll list with one row for each guild dungeon grade from GameData, keyed by
 * GuildDungeonGradeID.
 */
namespace ProjectRpg
{
    using UnityEngine;
    using UnityEngine.UI;

    public class GuildDungeonEndRewardListUI : ScrollListBoxUI<GuildDungeonGradeID, GuildDungeonEndRewardListItemUI>
    {
		//----------------------------------------------------------------------	
		public void SetupListUI()
		{
			// Cleared first so a repeated setup does not add duplicate rows; the None grade is
			// skipped.
			ClearListItems();

			foreach (var data in Singleton<GameData>.Instance.GuildDungeonGradeDataList)
			{
                if (data.ID == GuildDungeonGradeID.None)
                {
                    continue;
                }

				var ui = AddListItem(data.ID, m_listRoot);
				if (ui != null)
				{
					ui.SetupUI(data);
				}
			}
		}

        //----------------------------------------------------------------------	
		protected override void OnWillBeClosed ()
		{
			base.OnWillBeClosed ();

			ClearListItems();
		}
	}
}
