/*
 * Opponent search tab. The initial list response and the refresh response both run RefreshList. It
 * rebuilds the rows from ArenaInfoManager, jumps the scroll view back to the top, and shows a
 * notice when the list is empty.
 */
using Protocol;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ProjectRpg
{
    internal class ArenaEnemyListUI : ArenaBaseListUI<PkArenaEnemyInfo, ArenaEnemyListBoxtUI>
    {
        [SerializeField]
        private GameObject m_emptyText;

        public override void Initialize()
        {
            base.Initialize();
            // The empty notice starts hidden and is next decided by RefreshList.
            this.m_emptyText.SetActive(false);
        }

        public void OnResArenaEnemyList()
        {
            this.RefreshList();
        }

        public void OnResRefreshArenaEnemyList()
        {
            this.RefreshList();
        }

        private void RefreshList()
        {
            this.ClearList();
            List<PkArenaEnemyInfo> arenaEnemyInfoList = Singleton<ArenaInfoManager>.Instance.GetArenaEnemyInfoList();
            base.SetDataList(arenaEnemyInfoList);
            // Resetting the content position and stopping inertia puts the rebuilt list at its
            // start instead of where the old list was scrolled.
            this.m_scrollRect.content.anchoredPosition = Vector2.zero;
            this.m_scrollRect.StopMovement();
            // Zero opponents turns the empty text on, and any other count turns it off again.
            this.m_emptyText.SetActive(arenaEnemyInfoList.Count == 0);
        }

        protected override void ReqList()
        {
            Singleton<GameRequest>.Instance.EnqueueRequest(new Func<bool>(Singleton<GameRequest>.Instance.GetArenaEnemyList));
        }

        protected override void SetItemData(PkArenaEnemyInfo itemData, ArenaEnemyListBoxtUI item)
        {
            item.SetupArenaEnemyInfo(itemData);
        }

        protected override void OnItemChainActions(ArenaEnemyListBoxtUI item)
        {
            item.OnActionSelectArenaBattle += new Action<ArenaMatchType, long, int, long>(this.OnSelectArenaBattle);
        }
    }
}
