/*
 * Shared base for the arena list tabs. On the first selection after Initialize it asks the
 * subclass to request its list. On later selections it only redraws the rows it already holds.
 * Battle selections from rows are forwarded through one event, and closing the tab clears the rows
 * and drops every subscriber.
 */
using Protocol;
using System;
using UnityEngine;

namespace ProjectRpg
{
    internal abstract class ArenaBaseListUI<K, T> : CustomScrollListBoxUI<K, T> where T : BaseUI
    {
        /// <summary>
        /// True until the first OnSelect after Initialize, and decides whether OnSelect requests
        /// data or only redraws.
        /// </summary>
        private bool isFirstSelect;

        public event Action<ArenaMatchType, long, int, long> OnActionSelectArenaBattle;

        public override void Initialize()
        {
            base.Initialize();
            this.isFirstSelect = true;
        }

        public void OnSelect()
        {
            base.SetActive(true);
            if (this.isFirstSelect)
            {
                this.isFirstSelect = false;
                this.ReqList();
            }
            else
            {
                this.RefreshScrollList();
            }
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            this.ClearList();
            this.OnActionSelectArenaBattle = null;
        }

        protected abstract void ReqList();

        protected virtual void ClearList()
        {
            this.ResetList();
        }

        /// <summary>
        /// Subclasses subscribe this to each row's own battle event, so any row's selection reaches
        /// this list's single subscriber list.
        /// </summary>
        protected void OnSelectArenaBattle(ArenaMatchType matchType, long uid, int rivalDataid, long defenceUid)
        {
            if (this.OnActionSelectArenaBattle != null)
            {
                this.OnActionSelectArenaBattle(matchType, uid, rivalDataid, defenceUid);
            }
        }
    }
}
