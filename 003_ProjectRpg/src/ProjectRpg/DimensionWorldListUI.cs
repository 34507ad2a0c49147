/*
 * Builds the scrolling list of dimension worlds and keeps one selection mark in step with the
 * world the player picks. Worlds whose data is flagged disabled are left out. Every other world
 * gets an item keyed by its world ID cast to long, with OnSelectWorld as its callback.
 * OnSelectWorld moves the mark and passes the choice on to OnActionSelectWorld.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ProjectRpg
{
    internal class DimensionWorldListUI : ScrollListBoxUI<long, DimensionWorldListItemUI>
    {
        //--------------------------------------------------------------------------
        public event System.Action<WorldID> OnActionSelectWorld;

        //--------------------------------------------------------------------------
        public void SetupWorldList(List<DimensionWorldInfo> worldInfoList, WorldID selectWorldID)
        {
            // Clearing first stops repeated setups from stacking rows.
            ClearListItems();

            foreach(DimensionWorldInfo info in worldInfoList)
            {
                // A disabled world gets no row. If it was the selected world, no row shows the
                // mark.
                if(info.WorldData.IsDisable)
                    continue;

                DimensionWorldListItemUI itemUI = AddListItem((long)info.WorldID, m_listRoot);
                if (itemUI == null)
                {
                    // A failed add is logged and skipped, so the other worlds still get their
                    // rows.
                    DalnoTix.LogError("error failed add DimensionWorldListItemUI : " + info.WorldID);
                    continue;
                }

                itemUI.SetupUI(info, selectWorldID == info.WorldID, OnSelectWorld);
            }
        }

        //--------------------------------------------------------------------------
        private void OnSelectWorld(WorldID worldID)
        {
            foreach(DimensionWorldListItemUI itemUI in m_itemList)
            {
                // Only items whose WorldID matches keep the mark, and every other item is cleared.
                itemUI.SetSelectMark(itemUI.WorldID == worldID);
            }

            if(OnActionSelectWorld != null)
            {
                OnActionSelectWorld(worldID);
            }
        }
    }
}
