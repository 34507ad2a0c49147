/*
 * Runs a roulette event popup. After it opens it asks the server for event info, then fills the
 * term, daily ticket and ticket count texts and enables spinning. A start click sends a
 * use-roulette request unless the wheel is still turning or a reply is pending. The reply starts
 * the wheel, sets its target slot, stores the reward and lowers the local free or ticket count.
 * When the wheel raises its end event, the stored reward opens in an item info popup. m_isWaitRes
 * and the wheel's end state together gate starting; the end state alone gates closing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    /// <summary>
    ///     유저에게 룰렛돌려서 아이템을 지급하는 이벤트 팝업
    /// </summary>
    public class RouletteEventPopupUI : PopupBaseUI
    {
        [SerializeField]
        private RouletteWheel m_rouletteWheel;

        [SerializeField]
        private GameObject m_activeEffect;

        [SerializeField]
        private Text m_term;

        [SerializeField]
        private Text m_paymentDesc;

        [SerializeField]
        private Text m_curCount;

        [SerializeField]
        private Text m_dailyGainTicket;

        [SerializeField]
        private Button m_startBtn;

        /// <summary>
        /// True while a server reply is awaited. It starts true, so no spin can be requested before
        /// the event info arrives.
        /// </summary>
        bool m_isWaitRes;
        /// <summary>
        /// Reward from the last successful spin. It is kept until the wheel finishes so it can be
        /// shown then, and cleared on close.
        /// </summary>
        Protocol.PkItemInfo m_resultItemInfo;
        bool m_isFree;
        /// <summary>
        /// Ticket count seeded from the server's total and lowered by one per paid spin, so the
        /// label updates without another info request.
        /// </summary>
        int m_ticketCount;

        public override void Initialize()
        {
            base.Initialize();

            m_activeEffect.SetActive(false);
            m_term.text = string.Empty;
            m_paymentDesc.text = string.Empty;
            m_curCount.text = string.Empty;
            m_dailyGainTicket.text = string.Empty;

            // Blocks spin requests until OnResRouletteEventInfo clears it.
            m_isWaitRes = true;
            m_resultItemInfo = null;
            m_isFree = false;
            m_startBtn.interactable = false;
        }

        protected override void OnCompleteOpenUI()
        {
            base.OnCompleteOpenUI();

            // Preloaded instances skip the request; the info is fetched only when the popup is
            // really shown.
            if (m_isPreloadUI) return;

            Singleton<GameRequest>.Instance.EnqueueRequest(Singleton<GameRequest>.Instance.GetRouletteEventInfo);
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            m_resultItemInfo = null;
        }

        protected override void OnEventBackButton()
        {
            OnClickClose();
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();

            m_rouletteWheel.OnActionWheelEnd += OnEndRouletteWheel;

            Singleton<GameRequest>.Instance.OnResRouletteEventInfo += OnResRouletteEventInfo;
            Singleton<GameRequest>.Instance.OnResUseRoulette += OnResUseRoulette;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            m_rouletteWheel.OnActionWheelEnd -= OnEndRouletteWheel;

            // Removing the GameRequest handlers is skipped while the application is quitting, so
            // that singleton is not touched then.
            if (false == Singleton<GameRequest>.IsApplicationIsQuitting)
            {
                Singleton<GameRequest>.Instance.OnResRouletteEventInfo -= OnResRouletteEventInfo;
                Singleton<GameRequest>.Instance.OnResUseRoulette -= OnResUseRoulette;
            }
        }

        private void OnResRouletteEventInfo(Protocol.PkResRouletteEventInfo pkRes)
        {
            // Texts are filled only on a good result, but the wait flag and button are released
            // either way, so a failed reply does not leave the popup locked.
            if (NetEventErrorHandler.CheckPacketResult(pkRes.Result, pkRes.GetType().Name))
            {
                // Renders month/day pairs; for example, a start of March 5 and an end of March 19
                // give "3/5 ~ 3/19".
                m_term.text = string.Format("{0}/{1} ~ {2}/{3}"
                                            , pkRes.StartTime.Month
                                            , pkRes.StartTime.Day
                                            , pkRes.EndTime.Month
                                            , pkRes.EndTime.Day
                                            );

                m_dailyGainTicket.text = string.Format("{0}/{1}", pkRes.DailyGainTicket, pkRes.DailyMaxTicket);
                m_isFree = pkRes.IsFree;
                m_ticketCount = pkRes.TotalTicket;

                RefreshTicketCount();
            }

            m_isWaitRes = false;
            m_startBtn.interactable = true;
        }

        private void OnResUseRoulette(Protocol.PkResUseRoulette pkRes)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkRes.Result, pkRes.GetType().Name))
            {
                // The wheel is started and then given its target slot, which comes from the
                // server's event data id.
                m_rouletteWheel.RouletteStart();
                m_rouletteWheel.SetSelectIdx(pkRes.RouletteEventDataId);

                m_resultItemInfo = pkRes.RewardInfo;

                m_activeEffect.SetActive(true);
                m_startBtn.interactable = false;

                // A free spin uses up the free play first, and only a paid spin takes a ticket,
                // never below zero. For example, with m_isFree false and a count of 3, the count
                // becomes 2.
                if (m_isFree)
                    m_isFree = false;
                else
                {
                    if (m_ticketCount > 0)
                        m_ticketCount--;
                }
                RefreshTicketCount();
            }
            else if(pkRes.Result == Protocol.PacketResultCode.NOT_ENOUGH_ITEM)
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiPopupLackRouletteEventTicket));
            }

            // Cleared on any result so the player can press start again after a failure.
            m_isWaitRes = false;
        }

        /// <summary>
        ///     룰렛종료
        /// </summary>
        private void OnEndRouletteWheel()
        {
            // Runs from the wheel's end event and re-enables the button that was disabled when the
            // spin began.
            m_activeEffect.SetActive(false);
            m_startBtn.interactable = true;

            var itemInfoUi = UIManager.Instance.LoadUI<CommonItemInfoUI>();
            if (itemInfoUi != null)
            {
                itemInfoUi.Setup((ItemType)m_resultItemInfo.ItemType, m_resultItemInfo.ItemId, m_resultItemInfo.Amount);
            }
        }
        
        private void RefreshTicketCount()
        {
            // Shows the free-play string while a free spin is available, else the ticket-play
            // string. The count is clamped at zero and digit-grouped, so 1234 becomes "1,234".
            m_paymentDesc.text = m_isFree ? Singleton<GameData>.Instance.GetString(StringID.UiPopupRouletteEventFreePlay) : Singleton<GameData>.Instance.GetString(StringID.UiPopupRouletteEventTicketPlay);
            m_curCount.text = string.Format("{0:N0}", (m_ticketCount > 0 ? m_ticketCount : 0));
        }

        public void OnClickClose()
        {
            // Closing is ignored until the wheel reports its event has ended.
            if (false == m_rouletteWheel.IsRouletteEventEnd)
                return;

            DestroyUI();
        }

        public void OnClickRouletteStart()
        {
            if (false == m_rouletteWheel.IsRouletteEventEnd)
                return;

            if (m_isWaitRes)
                return;

            // The wait flag takes UseRoulette's return value, so a false return leaves further
            // clicks allowed. The request tells the server whether this spin is the free one.
            m_isWaitRes = Singleton<GameRequest>.Instance.UseRoulette(new Protocol.PkReqUseRoulette()
            {
                IsFree = m_isFree
            });
        }
    }
}
