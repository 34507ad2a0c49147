/*
 * Ranking tab. ReqList queues the ranker list request, and OnResArenaRankerList rebuilds the rows
 * from ArenaInfoManager. Ranking rows derive from BaseUI and have no battle event, so no item
 * wiring is overridden.
 */
using Protocol;
using System;
using UnityEngine;

namespace ProjectRpg
{
    internal class ArenaRankingListUI : ArenaBaseListUI<PkArenaRankerInfo, ArenaRankingListBoxtUI>
    {
        public void OnResArenaRankerList()
        {
            this.ClearList();
            base.SetDataList(Singleton<ArenaInfoManager>.Instance.GetArenaRankerInfoList());
        }

        protected override void ReqList()
        {
            Singleton<GameRequest>.Instance.EnqueueRequest(new Func<bool>(Singleton<GameRequest>.Instance.GetArenaRankerList));
        }

        protected override void SetItemData(PkArenaRankerInfo itemData, ArenaRankingListBoxtUI item)
        {
            item.SetUpArenaRankerInfo(itemData);
        }
    }
}
