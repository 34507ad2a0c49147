namespace ProjectRpg
{
    using UnityEngine;
	using UnityEngine.UI;
    using StoveSDK;

    /// <summary>
    /// Export class : ShopUI.
    /// </summary>
    public class ShopUI : PopupBaseUI
    {
        [SerializeField]
        private GameObject m_couponBtn;

        // 원정대 상점
        [SerializeField]
        private HonorShopUI m_shopHonor = null;

        // 충전 상점
        [SerializeField]
        private ChargeShopUI m_shopCharge = null;

        // 캐시 상점
        [SerializeField]
        private CashShopUI m_shopCash = null;

        // 잡화 상점
        [SerializeField]
        private EtcShopUI m_shopEtc = null;

        // 길드 상점
        [SerializeField]
        private GuildShopUI m_shopGuild = null;

        // 재화 정보 창
        [SerializeField]
        private WealthInfoUI m_money = null;

        // 원정대 상점 토글 버튼
        [SerializeField]
        private Toggle m_toggleHonorShop;

        // 충전 상점 토글 버튼
        [SerializeField]
        private Toggle m_toggleChargeShop;

        // 캐시 상점 토글 버튼
        [SerializeField]
        private Toggle m_toggleCashShop;

        // 잡화 상점 토글 버튼
        [SerializeField]
        private Toggle m_toggleEtcShop;

        // 길드 상점 토글 버튼
        [SerializeField]
        private Toggle m_toggleGuildShop;

        // 길드 상점 포인트
        [SerializeField]
        private Text m_textGuildShopPoint;

        //
        // Variable
        private ShopType m_shopType;

        //
        // Property
        /// <summary>
        /// Gets a value indicating whether this <see cref="ProjectRpg.ShopUI"/> is open.
        /// </summary>
        /// <value><c>true</c> if is open; otherwise, <c>false</c>.</value>
        public static bool IsOpen { get; private set; }

        /// <summary>
        /// 원정대 상점을 연다.
        /// </summary>
        //
        // Method
        public void OnClickHonorShopToggle()
        {
            // Every tab handler hides all five shop panels first, so only one panel is ever active
            // after a tab change.
            DisableShopObject();

            m_shopHonor.SetActive(true);
        }

        /// <summary>
        /// 충전 상점을 연다.
        /// </summary>
        public void OnClickChargeShopToggle()
        {
            DisableShopObject();

            m_shopCharge.SetActive(true);
        }

        /// <summary>
        /// 캐시 상점을 연다.
        /// </summary>
        public void OnClickCashShopToggle()
        {
            DisableShopObject();

            m_shopCash.SetActive(true);
        }

        /// <summary>
        /// 잡화 상점을 연다.
        /// </summary>
        public void OnClickEtcShopToggle()
        {
            DisableShopObject();

            m_shopEtc.SetActive(true);
        }

        /// <summary>
        /// The show shop guild.
        /// </summary>
        public void OnClickGuildShopToggle()
        {
            DisableShopObject();

            m_shopGuild.SetActive(true);
        }

        /// <summary>
        /// Raises the click button back event.
        /// </summary>
        public void OnClickBtnBack()
        {
            OnEventBackButton();
        }

        /// <summary>
        /// Raises the click button coupon event.
        /// </summary>
        public void OnClickBtnCoupon()
        {
            // Opens the platform's coupon screen through the platform manager.
            PlatformManager.Instance.InvokeRequestLaunchUi(StoveLaunchUI.COUPON);
        }

        /// <summary>
        /// Raises the click button billing sync event.
        /// </summary>
        public void OnClickBtnBillingSync()
        {
        }

        /// <summary>
        /// Initialize this instance.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            m_shopHonor.Initialize();
            m_shopCharge.Initialize();
            m_shopCash.Initialize();
            m_shopEtc.Initialize();
            m_shopGuild.Initialize();
            m_money.Initialize();

            // The guild point text is filled at open time, because the change event subscribed in
            // OnChainActions only reports later changes.
            OnRefreshGuildShopPoint(PlayerInfo.Instance.GuildShopPoint);

            // IsOpen is static, so it reflects whether any ShopUI is open; OnWillBeClosed clears
            // it.
            IsOpen = true;
        }

        /// <summary>
        /// Raises the complete open UI event.
        /// </summary>
        protected override void OnCompleteOpenUI()
        {
            base.OnCompleteOpenUI();

            // 상점의 종류를 선택하여 표시한다.
            SelectShopType(m_shopType);

            // Asks for purchase counts once the open animation has finished, after the tab has
            // been chosen.
            Singleton<GameRequest>.Instance.GetPurchaseNumber();
        }

        /// <summary>
        /// Opens the shop.
        /// </summary>
        /// <param name="type">Type.</param>
        public void OpenShop(ShopType type)
        {
            // The requested type is stored first; if the opening is not complete, OnCompleteOpenUI
            // applies it later.
            m_shopType = type;

            if (IsCompleteOpen)
                // 상점의 종류를 선택하여 표시한다.
                SelectShopType(m_shopType);
        }

        /// <summary>
        /// Raises the chain actions event.
        /// </summary>
        protected override void OnChainActions()
        {
            base.OnChainActions();
            ShopManager.Instance.OnInitShopData += OnInitShopItemList;
            ShopManager.Instance.OnReqOpenBuyPopup += OnReqOpenBuyPopupUI;
            ShopManager.Instance.OnReqOpenBuySetItemPopup += OpenBuySetItemPopupUI;
            PlayerInfo.Instance.OnActionSetGuildShopPoint += OnRefreshGuildShopPoint;
            
        }

        /// <summary>
        /// Raises the unchain actions event.
        /// </summary>
        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            // Skips unsubscribing while the application is quitting so that reaching the singleton
            // does not touch a manager being torn down.
            if (!Singleton<ShopManager>.IsApplicationIsQuitting)
            {
                ShopManager.Instance.OnInitShopData -= OnInitShopItemList;
                ShopManager.Instance.OnReqOpenBuyPopup -= OnReqOpenBuyPopupUI;
                ShopManager.Instance.OnReqOpenBuySetItemPopup -= OpenBuySetItemPopupUI;
            }

            // PlayerInfo is checked on its own, since the two singletons are checked for quitting
            // separately.
            if (!Singleton<PlayerInfo>.IsApplicationIsQuitting)
            {
                PlayerInfo.Instance.OnActionSetGuildShopPoint -= OnRefreshGuildShopPoint;
            }
        }

        /// <summary>
        /// Makes the open tweener.
        /// </summary>
        protected override void MakeOpenTweener()
        {
            base.MakeOpenTweener();
        }

        /// <summary>
        /// Raises the init shop item list event.
        /// </summary>
        private void OnInitShopItemList()
        {
            // Rebuilds the item lists of all five shops when the shop data is initialised, not
            // only the visible one.
            m_shopHonor.InitHonorShopItemList();
            m_shopCharge.InitChargeShopItemList();
            m_shopCash.InitCashShopItemList();
            m_shopEtc.InitEtcShopItemList();
            m_shopGuild.InitGuildShopItemList();
        }

        /// <summary>
        /// 상점 오브젝트들을 전부 숨긴다.
        /// </summary>
        private void DisableShopObject()
        {
            m_shopHonor.SetActive(false);
            m_shopCharge.SetActive(false);
            m_shopCash.SetActive(false);
            m_shopEtc.SetActive(false);
            m_shopGuild.SetActive(false);
        }

        /// <summary>
        /// Selects the type of the shop.
        /// </summary>
        /// <param name="shopType">Shop type.</param>
        private void SelectShopType(ShopType shopType)
        {
            // A type not listed here changes nothing, so the previously shown panel and toggle
            // stay as they were.
            switch (shopType)
            {
                case ShopType.HonorShop:
                    OnClickHonorShopToggle();
                    // The panel is shown before the toggle is set, so the toggle state follows the
                    // selected shop.
                    this.m_toggleHonorShop.isOn = true;
                    break;
                case ShopType.ChargeShop:
                    OnClickChargeShopToggle();
                    m_toggleChargeShop.isOn = true;
                    break;
                case ShopType.CashShop:
                    OnClickCashShopToggle();
                    m_toggleCashShop.isOn = true;
                    break;
                case ShopType.EtcShop:
                    OnClickEtcShopToggle();
                    m_toggleEtcShop.isOn = true;
                    break;

                case ShopType.GuildShop:
                    OnClickGuildShopToggle();
                    m_toggleGuildShop.isOn = true;
                    break;
            }
        }

        /// <summary>
        /// 상점 아이템 구입 팝업을 연다.
        /// </summary>
        /// <param name="shopItemInfo">Shop item info.</param>
        private void OnReqOpenBuyPopupUI(ShopItemInfo shopItemInfo)
        {
            // 아이템 상세 팝업을 로드
            var buyPopup = UIManager.Instance.LoadUI<ShopBuyItemInfoUI>();
            // LoadUI can return null; the popup is then skipped and no data is set.
            if (buyPopup != null)
                buyPopup.SetData(shopItemInfo);
        }

        /// <summary>
        /// Opens the buy set item popup user interface.
        /// </summary>
        /// <param name="shopItemInfo">Shop item info.</param>
        private void OpenBuySetItemPopupUI(ShopItemInfo shopItemInfo)
        {
            var setItemPopup = UIManager.Instance.LoadUI<ShopItemPackageInfoUI>();
            if (setItemPopup != null)
            {
                setItemPopup.Setup(shopItemInfo);
            }
        }

        /// <summary>
        /// The refresh guild shop point.
        /// </summary>
        /// <param name="point">Point.</param>
        private void OnRefreshGuildShopPoint(int point)
        {
            // The guild point text is optional in the layout.
            if (m_textGuildShopPoint != null)
                m_textGuildShopPoint.text = string.Format("{0:N0}", point);
        }
        /// <summary>
        /// Raises the will be closed event.
        /// </summary>
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            // Cleared before the child panels close.
            IsOpen = false;

            // Each shop panel and the wallet panel are closed with the shop so their timers and
            // subscriptions end too.
            m_shopHonor.CloseUI();
            m_shopCharge.CloseUI();
            m_shopCash.CloseUI();
            m_shopEtc.CloseUI();
            m_shopGuild.CloseUI();
            m_money.CloseUI();
        }

        /// <summary>
        /// Raises the event back button event.
        /// </summary>
        protected override void OnEventBackButton()
        {
            // Back destroys the shop rather than only hiding it.
            DestroyUI();
        }
    }    
}
