/*
 * Rival tab built on the shared arena list base, using the defence packet type for its data. Each
 * rival row's battle selection is relayed through the base selection event.
 */
using Protocol;
using System;
using UnityEngine;

namespace ProjectRpg
{
    internal class ArenaRivalListUI : ArenaBaseListUI<PkArenaDefenceInfo, ArenaRivalListBoxtUI>
    {
        public void OnResArenaRivalList()
        {
        }

        protected override void ReqList()
        {
        }

        protected override void SetItemData(PkArenaDefenceInfo itemData, ArenaRivalListBoxtUI item)
        {
        }

        protected override void OnItemChainActions(ArenaRivalListBoxtUI item)
        {
            item.OnActionSelectArenaBattle += new Action<ArenaMatchType, long, int, long>(this.OnSelectArenaBattle);
        }
    }
}
