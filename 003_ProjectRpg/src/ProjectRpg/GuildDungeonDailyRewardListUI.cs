/*
 * Fills a scroll list with one row for each daily damage reward entry from GameData, keyed by its
 * GuildDungeonDailyRewardID.
 */
namespace ProjectRpg
{
    using UnityEngine;
    using UnityEngine.UI;

    public class GuildDungeonDailyRewardListUI : ScrollListBoxUI<GuildDungeonDailyRewardID, GuildDungeonDailyRewardListItemUI>
    {
        //----------------------------------------------------------------------	
        public void SetupListUI()
        {
            // Existing rows are cleared first so a repeated call does not duplicate them. None
            // entries are skipped, and a null row from AddListItem is left unset.
            ClearListItems();

            foreach (var data in Singleton<GameData>.Instance.GuildDungeonDailyDamageRewardDataList)
            {
                if (data.ID == GuildDungeonDailyRewardID.None)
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
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            // Rows are removed when the list closes.
            ClearListItems();
        }
    }
}
