/*
 * Displays the player's honor point, action point, arena ticket, cash, gold and friendship point,
 * plus two free-charge countdowns. Initialize writes the current PlayerInfo values once.
 * OnChainActions subscribes the same refresh methods to PlayerInfo change events, and
 * OnUnchainActions removes them. The countdowns are polled once per second by a named repeating
 * invoke that starts in Initialize and stops in OnWillBeClosed. The charge buttons for action
 * point, arena ticket, cash and gold open the shop on a specific tab.
 */
namespace ProjectRpg
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Export class : WealthInfoUI.
    /// 재화 정보 UI
    /// </summary>
    public class WealthInfoUI : BaseUI
    {
        // 무료 충전 남은 시간 갱신 함수 명
        private const string InvokeFuncName = "OnUpdateApFreeChargeRemainTime";

        [SerializeField]
        private Text m_textHonor = null;        // 원정대 : 포인트

        [SerializeField]
        private Text m_textActionPoint = null;        // 행동력

        [SerializeField]
        private Text m_apFreeChargeTimeText = null;        // 무료 충전 까지 남은 시간

        [SerializeField]
        private Text m_arenaTicketFreeChargeTimeText = null;        // 무료 충전 까지 남은 시간

        [SerializeField]
        private Text m_textArenaTicket = null;        // 재회의 주화

        [SerializeField]
        private Text m_textCash = null;        // 보석

        [SerializeField]
        private Text m_textGold = null;        // 골드

        [SerializeField]
        private Text m_textFriendPoint = null;        // 우정포인트

        //
        // EventMethod
        /// <summary>
        /// 충전 버튼 눌렀을때 처리 : 원정대
        /// </summary>
        public void OnClickChargeHonor()
        {

        }

        /// <summary>
        /// 충전 버튼 눌렀을때 처리 : 행동력
        /// </summary>
        public void OnClickChargeActionPoint()
        {
            // Action point, arena ticket and gold buttons all open the cash shop tab, while the
            // cash button opens the charge shop tab.
            UIManager.Instance.OpenShopUI(ShopType.CashShop);
        }

        /// <summary>
        /// 충전 버튼 눌렀을때 처리 : 재획의 주화
        /// </summary>
        public void OnClickChargeArenaTicket()
        {
            UIManager.Instance.OpenShopUI(ShopType.CashShop);
        }

        /// <summary>
        /// 충전 버튼 눌렀을때 처리 : 보석
        /// </summary>
        public void OnClickChargetCash()
        {
            UIManager.Instance.OpenShopUI(ShopType.ChargeShop);
        }

        /// <summary>
        /// 충전 버튼 눌렀을때 처리 : 골드
        /// </summary>
        public void OnClickChargetGold()
        {
            UIManager.Instance.OpenShopUI(ShopType.CashShop);
        }

        public override void Initialize()
        {
            // Values are written from the current PlayerInfo state so the text is correct before
            // any change event arrives. The countdown timer starts only when both countdown texts
            // are assigned.
            base.Initialize();

            // 원정대 : 포인트
            OnRefreshHonorPoint(Singleton<PlayerInfo>.Instance.HonorPoint);

            // 행동력
            OnRefreshActionPoint(Singleton<PlayerInfo>.Instance.ActionPoint);

            // 재획의 주화
            OnRefreshArenaTicket(Singleton<PlayerInfo>.Instance.ArenaTicket);

            // 보석
            OnRefreshCash(Singleton<PlayerInfo>.Instance.Cash);

            // 골드
            OnRefreshGold(Singleton<PlayerInfo>.Instance.Gold);

            // 우정 포인트
            this.OnRefreshFriendshipPoint(Singleton<PlayerInfo>.Instance.FriendshipPoint);

            // 타이머 갱신
            if ((this.m_apFreeChargeTimeText != null) && (this.m_arenaTicketFreeChargeTimeText != null))
                base.InvokeRepeating(InvokeFuncName, 0f, 1f);
        }

        protected override void OnWillBeClosed()
        {
            // The invoke is cancelled by the same name it was started with. InvokeFuncName must
            // therefore keep matching OnUpdateApFreeChargeRemainTime, because Unity looks the
            // method up by that string and a rename would stop the countdown with no compile
            // error.
            base.OnWillBeClosed();

            // 타이머 중지
            base.CancelInvoke(InvokeFuncName);
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();

            // 활동력
            Singleton<PlayerInfo>.Instance.OnActionSetHonorPoint += OnRefreshHonorPoint;
            Singleton<PlayerInfo>.Instance.OnActionSetActionPoint += OnRefreshActionPoint;
            Singleton<PlayerInfo>.Instance.OnActionSetArenaTicket += OnRefreshArenaTicket;
            Singleton<PlayerInfo>.Instance.OnActionSetCash += OnRefreshCash;
            Singleton<PlayerInfo>.Instance.OnActionSetGold += OnRefreshGold;
            Singleton<PlayerInfo>.Instance.OnActionSetFriendshipPoint += OnRefreshFriendshipPoint;

            // Village technique changes can raise the maximum action point, which
            // OnRefreshVillageTech handles.
            Singleton<VillageInfoManager>.Instance.OnActionRefreshTechnique += OnRefreshVillageTech;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            // Unsubscribing is skipped when a singleton reports that the application is quitting,
            // so a close during shutdown does not reach into it.
            if (!Singleton<PlayerInfo>.IsApplicationIsQuitting)
            {
                // 원정대 포인트
                Singleton<PlayerInfo>.Instance.OnActionSetHonorPoint -= OnRefreshHonorPoint;
                Singleton<PlayerInfo>.Instance.OnActionSetActionPoint -= OnRefreshActionPoint;
                Singleton<PlayerInfo>.Instance.OnActionSetArenaTicket -= OnRefreshArenaTicket;
                Singleton<PlayerInfo>.Instance.OnActionSetCash -= OnRefreshCash;
                Singleton<PlayerInfo>.Instance.OnActionSetGold -= OnRefreshGold;
                Singleton<PlayerInfo>.Instance.OnActionSetFriendshipPoint -= OnRefreshFriendshipPoint;
            }

            if (!Singleton<VillageInfoManager>.IsApplicationIsQuitting)
            {
                Singleton<VillageInfoManager>.Instance.OnActionRefreshTechnique -= OnRefreshVillageTech;
            }
        }

        private void OnRefreshHonorPoint(int point)
        {
            // Honor and friendship texts are null-checked so the panel works without them, but the
            // other currency texts must be assigned.
            if (m_textHonor != null)
                m_textHonor.text = string.Format("{0:N0}", point);
        }

        //
        // Method
        /// <summary>
        /// 활동력 UI : 갱신 처리
        /// </summary>
        /// <param name="ap">Action point.</param>
        private void OnRefreshActionPoint(int ap)
        {
            // The maximum is read from PlayerInfo each time, so 45 with a maximum of 120 shows
            // 45/120.
            int maxAP = Singleton<PlayerInfo>.Instance.GetMaxActionPoint();
            m_textActionPoint.text = string.Format("{0:N0}/{1}", ap, maxAP);
        }

        private void OnRefreshArenaTicket(int arenaTicket)
        {
            // The arena ticket cap is fixed here at 10, so 3 tickets show 3/10 whatever PlayerInfo
            // holds.
            int maxArenaTicket = 10;
            m_textArenaTicket.text = string.Format("{0:N0}/{1}", arenaTicket, maxArenaTicket);
        }

        private void OnRefreshCash(int cash)
        {
            m_textCash.text = string.Format("{0:N0}",cash);
        }

        private void OnRefreshGold(int gold)
        {
            m_textGold.text = string.Format("{0:N0}", gold);
        }

        private void OnRefreshVillageTech(TechniqueID techniqueID, int level)
        {
            // Only the max-AP technique affects this panel, and the current AP is re-rendered so
            // the new maximum appears. Other techniques are ignored.
            if (techniqueID == TechniqueID.MaxApAdd )
            {
                OnRefreshActionPoint(Singleton<PlayerInfo>.Instance.ActionPoint);
            }
        }

        private void OnRefreshFriendshipPoint(int point)
        {
            if (null != this.m_textFriendPoint)
                this.m_textFriendPoint.text = string.Format("{0:N0}", point);
        }

        // 소탕권 무료 충전 남은 시간 표시 갱신
        private void OnUpdateApFreeChargeRemainTime()
        {
            var apFreeChargeTime = Singleton<PlayerInfo>.Instance.ApFreeChargeRemainTime;
            // Uses total minutes rather than the minutes component, so 1 hour 5 minutes 30 seconds
            // shows 65 : 30. D2 pads 4 minutes 7 seconds to 04 : 07, and zero or negative
            // remaining time clears the text.
            this.m_apFreeChargeTimeText.text = (TimeSpan.Zero < apFreeChargeTime) ? string.Format("{0:D2} : {1:D2}", (int)apFreeChargeTime.TotalMinutes, apFreeChargeTime.Seconds) : string.Empty;
            
            var arenaFreeChargeTime = Singleton<PlayerInfo>.Instance.ArenaTicketFreeChargeRemainTime;
            // The arena ticket countdown uses the same format and the same clearing rule.
            this.m_arenaTicketFreeChargeTimeText.text = (TimeSpan.Zero < arenaFreeChargeTime) ? string.Format("{0:D2} : {1:D2}", (int)arenaFreeChargeTime.TotalMinutes, arenaFreeChargeTime.Seconds) : string.Empty;
        }
    }
}
