/*
 * Runs the Halloween season event popup, which has two tabs. The product tab lists Halloween event
 * missions as reward rows, and the draw tab spends event goods on a random box. The popup shows
 * held goods, progress toward the last Halloween mission and the event period. A remaining-time
 * label ticks every second, and the popup closes itself when that time runs out. Inventory, quest
 * and request events are subscribed while the popup is chained, so goods changes, mission updates
 * and box results refresh the view. The gacha child's IsWaitRes blocks tab switching, closing and
 * new box requests while its effect plays.
 */
using System;
using Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    /// <summary>
    /// 가을 이벤트상품 팝업
    /// </summary>
    public class SeasonEventPopupUI : PopupBaseUI
    {
        [SerializeField]
        private Text m_totalAmount;

        [SerializeField]
        private Text m_curAmount;

        [SerializeField]
        private Text m_eventDay;

        [SerializeField]
        private Text m_remainTime;

        [SerializeField]
        private Toggle m_productToggle;

        [SerializeField]
        private Toggle m_pumpkinToggle;

        [SerializeField]
        private SeasonEventProductUI[] m_seasonEventProductUis;

        [SerializeField]
        private SeasonEventGachaUI m_eventGachaUI;

        public override void Initialize()
        {
            base.Initialize();
            // The gacha panel is initialized first so its cost and wait flag are set before the
            // tabs are arranged.
            m_eventGachaUI.Initialize();

            RefreshCurAmount();
            RefreshTotalAmount();
            RefreshTime();

            // Rows start hidden; RefreshProduct binds missions later, and SetUp or Refresh shows
            // the rows that have one.
            foreach (SeasonEventProductUI productUi in m_seasonEventProductUis)
            {
                productUi.SetActive(false);
            }

            m_eventGachaUI.SetActive(false);
            m_productToggle.isOn = true;
            m_pumpkinToggle.isOn = false;
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            m_eventGachaUI.CloseUI();

            // Stops the one-second timer started by RefreshTime so it no longer ticks once the
            // popup is closing.
            CancelInvoke("InvokeUpdateRemainTime");
        }

        protected override void OnCompleteOpenUI()
        {
            base.OnCompleteOpenUI();

            // Preloaded instances skip building the rows.
            if (m_isPreloadUI) return;

            RefreshProduct();
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();

            Singleton<ItemInventory>.Instance.SeasonEventInventory.OnActionSeasonEventGoodsAmountUpdate += RefreshCurAmount;
            Singleton<QuestController>.Instance.OnActionRefreshMissions += OnActionRefreshMissions;
            Singleton<QuestController>.Instance.OnActionResultCompleteQuest += OnResultCompleteMission;
            Singleton<GameRequest>.Instance.OnResSeasonEventRandomBox += OnResSeasonEventRandomBox;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            // Each removal is skipped while its singleton reports the application is quitting, so
            // that singleton is not touched then.
            if (!Singleton<ItemInventory>.IsApplicationIsQuitting)
            {
                Singleton<ItemInventory>.Instance.SeasonEventInventory.OnActionSeasonEventGoodsAmountUpdate -= RefreshCurAmount;
            }

            if (!Singleton<QuestController>.IsApplicationIsQuitting)
            {
                Singleton<QuestController>.Instance.OnActionRefreshMissions -= OnActionRefreshMissions;
                Singleton<QuestController>.Instance.OnActionResultCompleteQuest -= OnResultCompleteMission;
            }

            if (!Singleton<GameRequest>.IsApplicationIsQuitting)
            {
                Singleton<GameRequest>.Instance.OnResSeasonEventRandomBox -= OnResSeasonEventRandomBox;
            }
        }

        protected override void OnEventBackButton()
        {
            OnClickClose();
        }

        private void RefreshTotalAmount()
        {
            var lastEventMissionInfo = Singleton<QuestController>.Instance.GetLastHalloweenMission();
            int totalValue = 0;

            // With no last Halloween mission the progress label is left empty.
            if (lastEventMissionInfo == null)
            {
                m_totalAmount.text = string.Empty;
                return;
            }

            totalValue = lastEventMissionInfo.Condition.CurrentValue;

            // Once progress reaches the target the completion string is shown; otherwise the
            // number is shown, so 850 toward 1000 gives "850".
            if (totalValue >= lastEventMissionInfo.Condition.TargetValue)
            {
                m_totalAmount.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupHalloweenEventAccumulateRewardComplete);
            }
            else
            {
                m_totalAmount.text = string.Format("{0:N0}", totalValue);
            }
        }

        private void RefreshCurAmount()
        {
            int seasonGoodsAmount = Singleton<ItemInventory>.Instance.SeasonEventInventory.GetAmount(SeasonEventGoodsID.HalloweenGoods);
            m_curAmount.text = string.Format("{0:N0}", seasonGoodsAmount);
        }

        private void RefreshTime()
        {
            // The default Halloween mission supplies the event dates and end time. Without it both
            // labels are cleared and no timer starts.
            EventMissionInfo eventMissionInfo = (EventMissionInfo)Singleton<QuestController>.Instance.GetDefaultHalloweenMission();
            if (eventMissionInfo == null)
            {
                m_eventDay.text = string.Empty;
                m_remainTime.text = string.Empty;
                return;
            }

            m_eventDay.text = string.Format("{0}/{1} ~ {2}/{3}", eventMissionInfo.StartTime.Month, eventMissionInfo.StartTime.Day
                                                                , eventMissionInfo.EndTime.Month, eventMissionInfo.EndTime.Day);

            // Cancelling first means repeated calls never leave two timers running. The first tick
            // is immediate, then one per second.
            CancelInvoke("InvokeUpdateRemainTime");

            InvokeRepeating("InvokeUpdateRemainTime", 0f, 1.0f);
        }

        /// <summary>
        /// Refreshes every product row and the progress label. Quest refresh events, the product
        /// tab and mission completion all call it.
        /// </summary>
        private void OnActionRefreshMissions()
        {
            foreach (SeasonEventProductUI productUi in m_seasonEventProductUis)
            {
               productUi.Refresh();
            }

            RefreshTotalAmount();
        }

        private void RefreshProduct()
        {
            // On first load, rows are bound to Halloween event missions in enumeration order, one
            // per row; later openings only refresh the existing bindings.
            if (m_isFirstLoad)
            {
                var missions = Singleton<QuestController>.Instance.GetMissionEnumerable(QuestType.EVENT_QUEST);
                int index = 0;

                foreach (EventMissionInfo missionInfo in missions)
                {
                    if (missionInfo.SeasonEventType != (int)SeasonEventType.HalloweenEvent)
                    {
                        continue;
                    }

                    // Missions beyond the row count are skipped. For example, three rows and five
                    // Halloween missions bind rows 0 to 2 to the first three missions and ignore
                    // the rest.
                    if (index < m_seasonEventProductUis.Length)
                    {
                        m_seasonEventProductUis[index].SetUp(missionInfo);
                    }
                    index++;
                }

                m_isFirstLoad = false;
            }
            else
            {
                OnActionRefreshMissions();
            }
        }

        private void OnResultCompleteMission(PacketResultCode resultCode, QuestType missionType, int missionID)
        {
            // Failed completions change nothing.
            if (resultCode != PacketResultCode.SUCCEEDED)
            {
                return;
            }

            if (missionType == QuestType.EVENT_QUEST)
            {
                EventMissionData eventData = Singleton<GameData>.Instance.GetEventMissionData((EventMissionID)missionID);
                // The confirm dialog appears only for Halloween event missions, but the rows
                // refresh after any successful completion.
                if (eventData != null && eventData.SeasonEventType == (int)SeasonEventType.HalloweenEvent)
                {
                    UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiPopupHalloweenEventRewardGetcomfirm));
                }
            }

            OnActionRefreshMissions();
        }

        private void InvokeUpdateRemainTime()
        {
            EventMissionInfo eventMissionInfo = (EventMissionInfo)Singleton<QuestController>.Instance.GetDefaultHalloweenMission();
            if (eventMissionInfo == null)
            {
                return;
            }

            TimeSpan timeRemain = Singleton<ServerTime>.Instance.GetRemainTime(eventMissionInfo.EndTime, true);

            m_remainTime.text = Singleton<GameData>.Instance.GetTimeSpanString(timeRemain, true);

            // When the time left reaches zero, the timer is stopped and the popup asks to close
            // through OnClickClose.
            if (timeRemain <= TimeSpan.Zero)
            {
                CancelInvoke("InvokeUpdateRemainTime");
                OnClickClose();
            }
        }

        private void OnResSeasonEventRandomBox(PkResSeasonEventRandomBox pkResSeasonEventRandomBox)
        {
            // On success the inventory is updated with the returned item info, and the gacha panel
            // plays its effect before showing the reward.
            if (NetEventErrorHandler.CheckPacketResult(pkResSeasonEventRandomBox.Result, typeof(PkResSeasonEventRandomBox).ToString()))
            {
                Singleton<ItemInventory>.Instance.UpdateItem(pkResSeasonEventRandomBox.UpdateItemInfo);
                m_eventGachaUI.StartEffect(pkResSeasonEventRandomBox.RewardInfo);
            }
            else if (pkResSeasonEventRandomBox.Result == PacketResultCode.NOT_ENOUGH_ITEM)
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiPopupAlertLackHalloweenEventConsumeReward));
            }
        }

        /// <summary>
        /// Product tab: refreshing the rows shows again those with a mission, since the draw tab
        /// hid them all.
        /// </summary>
        public void OnClickProductToggle()
        {
            if (m_eventGachaUI.IsWaitRes)
            {
                return;
            }    

            OnActionRefreshMissions();
            m_eventGachaUI.SetActive(false);

            m_productToggle.isOn = true;
            m_pumpkinToggle.isOn = false;
        }

        /// <summary>
        /// Draw tab: hides every product row and shows the gacha panel.
        /// </summary>
        public void OnClickPumpkintoggle()
        {
            if (m_eventGachaUI.IsWaitRes)
            {
                return;
            }    

            foreach (SeasonEventProductUI productUi in m_seasonEventProductUis)
            {
                productUi.SetActive(false);
            }

            m_eventGachaUI.SetActive(true);

            m_productToggle.isOn = false;
            m_pumpkinToggle.isOn = true;
        }

        public void OnClickClose()
        {
            if (m_eventGachaUI.IsWaitRes)
            {
                return;
            }

            DestroyUI();
        }

        public void OnClickGetEventRandomBox()
        {
            if (m_eventGachaUI.IsWaitRes)
            {
                return;
            }

            // Sends a request for the Halloween box; the reply arrives in
            // OnResSeasonEventRandomBox.
            Singleton<GameRequest>.Instance.UseSeasonEventRandomBox(new PkReqSeasonEventRandomBox() { Id = (int)SeasonEventRandomBoxID.HalloweenRandombox });
        }
    }
}
