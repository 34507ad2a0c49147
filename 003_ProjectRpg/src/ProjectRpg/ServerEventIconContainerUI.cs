/*
 * Keeps a row of icons for the server events currently in effect. Initialize builds the icons from
 * the event manager's list, skipping events with no time left or no buff data. The manager's
 * refresh event rebuilds the whole row, and its remove event destroys only the icon matching an
 * event type and parameter. Subscriptions are added in OnChainActions and removed in
 * OnUnchainActions, and closing destroys every icon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ProjectRpg
{
     /// <summary>
     /// 投入されるイベントを表示する.
     /// </summary>
    public class ServerEventIconContainerUI : BaseUI
    {
        [SerializeField] GameObject m_iconUiPrefab;

        /// <summary>
        /// Holds the created icons; every removal path destroys the UI as well as removing it from
        /// the list.
        /// </summary>
        private readonly List<ServerEventIconUI> m_eventIconList = new List<ServerEventIconUI>();

        public override void Initialize()
        {
            base.Initialize();
            RefreshEventIconList();
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            ClearEventIconList();
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();
            Singleton<GameEventManager>.Instance.OnActionRefreshEventItem += OnEventRefreshEvents;
            Singleton<GameEventManager>.Instance.OnActionRemoveServerEvent += OnEventRemoveServerEvent;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();
            // Skipped while the application is quitting, so the manager singleton is not accessed
            // during shutdown.
            if (!Singleton<GameEventManager>.IsApplicationIsQuitting) {
                Singleton<GameEventManager>.Instance.OnActionRefreshEventItem -= OnEventRefreshEvents;
                Singleton<GameEventManager>.Instance.OnActionRemoveServerEvent -= OnEventRemoveServerEvent;
            }
        }

        private void ClearEventIconList()
        {
            foreach (var ui in m_eventIconList) {
                ui.DestroyUI();
            }
            m_eventIconList.Clear();
        }

        private void RefreshEventIconList()
        {
            // Full rebuild: old icons are destroyed first, so repeated refreshes never duplicate
            // icons.
            ClearEventIconList();
            var eventItems = Singleton<GameEventManager>.Instance.GetServerEventList();
            // 有効なイベント限定で表示する.
            foreach (var eventItem in eventItems) {
                if (eventItem.RemainTime <= TimeSpan.Zero) {
                    continue;
                }
                if (eventItem.BuffData == null) {
                    continue;
                }
                var ui = UIManager.Instance.LoadUI<ServerEventIconUI>(m_iconUiPrefab, gameObject);
                // A failed load is skipped and leaves no entry in the list.
                if (ui != null) {
                    ui.SetupUI(eventItem);
                    m_eventIconList.Add(ui);
                }
            }
        }

        private void OnEventRefreshEvents()
        {
            RefreshEventIconList();
        }

        /// <summary>
        /// 指定したイベントを終了させる(ジェム付与の演出).
        /// </summary>
        /// <param name="eventType"></param>
        /// <param name="param"></param>
        private void OnEventRemoveServerEvent(ServerEventType eventType, int param)
        {
            // Only the first icon matching both type and param is removed; icons without event
            // info never match.
            var target = m_eventIconList.Find(item => item.EventInfo != null &&
                                              item.EventInfo.EventType == eventType && item.EventInfo.Param == param);
            if (target != null) {
                m_eventIconList.Remove(target);
                target.DestroyUI();
            }
        }
        
    }
}
