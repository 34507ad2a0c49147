/*
 * Fills a scroll list with one requirement row for each guild dungeon grade from GameData, keyed
 * by grade id.
 */
namespace ProjectRpg
{
    using UnityEngine;
    using UnityEngine.UI;

    public class GuildDungeonGradeInfoListUI : ScrollListBoxUI<GuildDungeonGradeID, GuildDungeonGradeInfoListItemUI>
    {
		//----------------------------------------------------------------------	
		public void SetupListUI()
		{
			// Cleared first so a repeated call does not add duplicate rows; the None grade is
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
