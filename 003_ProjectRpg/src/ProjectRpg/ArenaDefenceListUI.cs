/*
 * Defence history tab. ReqList queues the server request, and OnResArenaDefenceList rebuilds the
 * rows from the list cached in ArenaInfoManager. Each row's battle selection is relayed through
 * the base event.
 */
using Protocol;
using System;
using UnityEngine;

namespace ProjectRpg
{
    internal class ArenaDefenceListUI : ArenaBaseListUI<PkArenaDefenceInfo, ArenaDefenseListBoxtUI>
    {
        public void OnResArenaDefenceList()
        {
            this.ClearList();
            base.SetDataList(Singleton<ArenaInfoManager>.Instance.GetArenaDefenceInfoList());
            // Runs only after the rows are set, and stores the latest defence uid locally from the
            // same manager data.
            Singleton<ArenaInfoManager>.Instance.SaveLastArenaDefenceUidToClientLocalData();
        }

        protected override void ReqList()
        {
            // The request method is handed to GameRequest's queue as a delegate instead of being
            // called here.
            Singleton<GameRequest>.Instance.EnqueueRequest(new Func<bool>(Singleton<GameRequest>.Instance.GetArenaDefenceList));
        }

        protected override void SetItemData(PkArenaDefenceInfo itemData, ArenaDefenseListBoxtUI item)
        {
            item.SetUpArenaDefenceInfo(itemData);
        }

        protected override void OnItemChainActions(ArenaDefenseListBoxtUI item)
        {
            item.OnActionSelectArenaBattle += new Action<ArenaMatchType, long, int, long>(this.OnSelectArenaBattle);
        }
    }
}
