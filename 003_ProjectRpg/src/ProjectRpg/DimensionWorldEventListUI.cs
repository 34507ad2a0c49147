/*
 * Builds a scrolling list of event dimension worlds and keeps the selection mark in step with the
 * chosen world. SetupWorldList empties the list, then adds one item per world info, keyed by the
 * world ID cast to long. Each item gets its selected flag and OnSelectWorld as its callback. When
 * an item reports a choice, OnSelectWorld moves the mark and passes the world ID on through
 * OnActionSelectWorld.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ProjectRpg
{
    public class DimensionWorldEventListUI : ScrollListBoxUI<long, DimensionWorldEventListItemUI>
    {
        //--------------------------------------------------------------------------
        public event System.Action<WorldID> OnActionSelectWorld;

        //--------------------------------------------------------------------------
        public void SetupWorldList(List<DimensionWorldInfo> worldInfoList, WorldID selectWorldID)
        {
            // Old items are removed first, so calling this again replaces the list instead of
            // adding to it.
            ClearListItems();

            foreach(DimensionWorldInfo info in worldInfoList)
            {
                // A null result means no item could be made for this key; it is logged and the
                // world gets no row.
                DimensionWorldEventListItemUI itemUI = AddListItem((long)info.WorldID, m_listRoot);
                if (itemUI == null)
                {
                    DalnoTix.LogError("error failed add DimensionWorldListItemUI : " + info.WorldID);
                    continue;
                }

                itemUI.SetupUI(info, selectWorldID == info.WorldID, OnSelectWorld);
            }
        }

        //--------------------------------------------------------------------------
        private void OnSelectWorld(WorldID worldID)
        {
            foreach(DimensionWorldEventListItemUI itemUI in m_itemList)
            {
                // Only items whose WorldID equals the chosen one keep the mark, and every other
                // item is cleared.
                itemUI.SetSelectMark(itemUI.WorldID == worldID);
            }

            if (OnActionSelectWorld != null)
            {
                OnActionSelectWorld(worldID);
            }
        }
    }
}
