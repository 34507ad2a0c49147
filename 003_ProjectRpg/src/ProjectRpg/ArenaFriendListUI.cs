/*
 * Friend tab. ReqList queues the friend list request, and OnResArenaFriendList rebuilds the rows
 * from ArenaInfoManager. Each row's battle selection is relayed through the base event.
 */
using Protocol;
using System;
using UnityEngine;

namespace ProjectRpg
{
    internal class ArenaFriendListUI : ArenaBaseListUI<PkArenaFriendInfo, ArenaFriendListBoxtUI>
    {
        public void OnResArenaFriendList()
        {
            // The old rows are cleared before the manager's current list is applied.
            this.ClearList();
            base.SetDataList(Singleton<ArenaInfoManager>.Instance.GetArenaFriendInfoList());
        }

        protected override void ReqList()
        {
            Singleton<GameRequest>.Instance.EnqueueRequest(new Func<bool>(Singleton<GameRequest>.Instance.GetArenaFriendList));
        }

        protected override void SetItemData(PkArenaFriendInfo itemData, ArenaFriendListBoxtUI item)
        {
            item.SetUpArenaFriendInfo(itemData);
        }

        protected override void OnItemChainActions(ArenaFriendListBoxtUI item)
        {
            item.OnActionSelectArenaBattle += new Action<ArenaMatchType, long, int, long>(this.OnSelectArenaBattle);
        }
    }
}
