/*
 * Keeps one ShopItemInfo per shop item, updates purchase counts from server replies and hands out
 * sorted per-section lists. Server handlers are attached in OnEnable. A buy has two paths.
 * Ordinary items go from ReqBuyShopItem to BuyShopItem, and OnResShopBuy handles the reply.
 * Billing items go from StartPELRILIOBilling through OnResStartPelrilioBilling to the platform
 * purchase; ReqBillingItem then claims the paid order, and OnResRecvBillingItem handles that
 * reply. Two flags, m_bWaitResult and m_isWaitBilling, make ReqBuyShopItem ignore new buys while
 * either is set.
 */
using System;
using System.Collections.Generic;
using Protocol;

namespace ProjectRpg
{
    /// <summary>
    /// 상점 관리자
    /// Holds one ShopItemInfo per shop table row, keeps their purchase counts from the server and
    /// sends the buy requests. Real-money items go through the platform's billing: the server opens
    /// an order, the platform takes the payment and the item is received only once it was paid.
    /// </summary>
    public class ShopManager : Singleton<ShopManager>
    {
        public event Action OnInitShopData;                         // 상점 목록 갱신
        public event Action<ShopItemInfo> OnReqOpenBuyPopup;        // 구매 팝업 요청
        public event Action<ShopItemInfo> OnReqOpenBuySetItemPopup; // 패키지 구매 팝업 요청
        /// <summary>
        /// Of the purchase events, exactly one is raised by RaiseResBuy after a successful buy or
        /// claim, chosen by the item's shop section.
        /// </summary>
        public event Action OnResBuyHonorShop;
        public event Action OnResBuyChargeShop;
        public event Action OnResBuyCashShop;
        public event Action OnResBuyEtcShop;
        public event Action OnResBuyGuildShop;
        public event Action OnResBuyPopupShop;
        public event Action OnActionBillingSyncFail;                // 빌링 아이템 수령 실패

        /// <summary>
        /// Filled lazily by ShopItems from the shop table; OnSuccessGetMarketItemList replaces
        /// entries with store-priced ones under the same key.
        /// </summary>
        readonly Dictionary<ShopDataID, ShopItemInfo> m_shopItemDictionary = new Dictionary<ShopDataID, ShopItemInfo>();

        /// <summary>
        /// Set once the store's item list has arrived, even if it was empty, so GetMarketItemInfo
        /// stops asking for it.
        /// </summary>
        bool m_isMarketItemListLoaded;
        /// <summary>
        /// Set when a billing order starts. Within this class it is cleared only when the billing
        /// start is refused; otherwise it stays set until SetWaitBillingState(false) is called.
        /// </summary>
        bool m_isWaitBilling;
        /// <summary>
        /// Set when any request is enqueued and cleared by the response handlers for buys, billing
        /// starts and billing claims.
        /// </summary>
        bool m_bWaitResult;

        /// <summary>
        /// 패키지에서 선택한 세트 아이템 ID (0 은 선택 없음)
        /// </summary>
        public int ChoiceSetItemId { get; private set; }

        #region Network

        void OnEnable()
        {
            Singleton<GameRequest>.Instance.OnResShopBuy += OnResShopBuy;
            Singleton<GameRequest>.Instance.OnResPurchaseNumber += OnResPurchaseNumber;
            Singleton<GameRequest>.Instance.OnResStartPelrilioBilling += OnResStartPelrilioBilling;
            Singleton<GameRequest>.Instance.OnResRecvBillingItem += OnResRecvBillingItem;
            Singleton<PlatformManager>.Instance.OnActionSuccessStoveGetMarketItemList += OnSuccessGetMarketItemList;
        }

        /// <summary>
        /// The quitting checks keep these handlers from reaching for singletons during shutdown.
        /// </summary>
        void OnDisable()
        {
            if (Singleton<GameRequest>.IsApplicationIsQuitting == false)
            {
                Singleton<GameRequest>.Instance.OnResShopBuy -= OnResShopBuy;
                Singleton<GameRequest>.Instance.OnResPurchaseNumber -= OnResPurchaseNumber;
                Singleton<GameRequest>.Instance.OnResStartPelrilioBilling -= OnResStartPelrilioBilling;
                Singleton<GameRequest>.Instance.OnResRecvBillingItem -= OnResRecvBillingItem;
            }

            if (Singleton<PlatformManager>.IsApplicationIsQuitting == false)
            {
                Singleton<PlatformManager>.Instance.OnActionSuccessStoveGetMarketItemList -= OnSuccessGetMarketItemList;
            }
        }

        void OnResShopBuy(PkResShopBuy pkResShopBuy)
        {
            // Cleared before the result check so that a refused buy does not leave the shop
            // locked.
            m_bWaitResult = false;

            if (CheckResult(pkResShopBuy.Result, typeof(PkResShopBuy).ToString()) == false)
            {
                return;
            }

            Singleton<PlayerInfo>.Instance.SetRewardResult(pkResShopBuy.RewardResultInfo);
            SetPurchaseNumber((ShopDataID)pkResShopBuy.ShopDataId, pkResShopBuy.PurchaseNumber);
            RaiseResBuy((ShopDataID)pkResShopBuy.ShopDataId);
        }

        void OnResPurchaseNumber(PkResPurchaseNumber pkResPurchaseNumber)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkResPurchaseNumber.Result, typeof(PkResPurchaseNumber).ToString()) == false)
            {
                return;
            }

            // Items the reply does not name have not been bought in their current term.
            foreach (var shopItemInfo in ShopItems.Values)
            {
                shopItemInfo.SetResetState(0);
            }

            // Pairs the two lists by index. If the reply has 3 IDs but 2 counts, only the first 2
            // pairs are applied and the third item keeps the 0 set above.
            int count = Math.Min(pkResPurchaseNumber.ShopDataIdList.Count, pkResPurchaseNumber.PurchaseNumberList.Count);
            for (int i = 0; i < count; ++i)
            {
                SetPurchaseNumber((ShopDataID)pkResPurchaseNumber.ShopDataIdList[i], pkResPurchaseNumber.PurchaseNumberList[i]);
            }

            if (OnInitShopData != null)
            {
                OnInitShopData();
            }
        }

        void OnResStartPelrilioBilling(PkResStartPelrilioBilling pkResStartPelrilioBilling)
        {
            // A refusal clears both flags, which makes the shop usable again at once.
            m_bWaitResult = false;

            if (CheckResult(pkResStartPelrilioBilling.Result, typeof(PkResStartPelrilioBilling).ToString()) == false)
            {
                SetWaitBillingState(false);
                return;
            }

            // The platform answers through the pay finish, error or cancel message, each of which
            // ends the billing wait.
            var shopDataID = (ShopDataID)pkResStartPelrilioBilling.ShopDataId;
            // The platform receives the product as the ShopDataID enum name, together with the
            // server's order ID.
            Singleton<PlatformManager>.Instance.eglsManager.InvokeRequestPurchase(shopDataID.ToString(), pkResStartPelrilioBilling.OrderId);
        }

        void OnResRecvBillingItem(PkResRecvBillingItem pkResRecvBillingItem)
        {
            m_bWaitResult = false;
            // Cleared before the result check, so a refused claim also drops the chosen set item.
            ChoiceSetItemId = 0;

            if (CheckResult(pkResRecvBillingItem.Result, typeof(PkResRecvBillingItem).ToString()) == false)
            {
                if (OnActionBillingSyncFail != null)
                {
                    OnActionBillingSyncFail();
                }
                return;
            }

            Singleton<PlayerInfo>.Instance.SetRewardResult(pkResRecvBillingItem.RewardResultInfo);
            SetPurchaseNumber((ShopDataID)pkResRecvBillingItem.ShopDataId, pkResRecvBillingItem.PurchaseNumber);
            RaiseResBuy((ShopDataID)pkResRecvBillingItem.ShopDataId);
        }

        /// <summary>
        /// A refused result shows the dialog CheckPacketResult opens for its code; the connection-error
        /// dialog opens only for a code that opened none (dialogs are counted hidden or not, since a
        /// new one hides the screens below it).
        /// </summary>
        static bool CheckResult(PacketResultCode resultCode, string packetName)
        {
            // Example: with 2 dialogs present before the check, a refusal that opens its own
            // dialog leaves 3, so nothing more is opened. If the count is still 2, the
            // connection-error dialog is shown.
            int openDialogs = UIManager.Instance.GetComponentsInChildren<SystemDialog>(true).Length;
            if (NetEventErrorHandler.CheckPacketResult(resultCode, packetName))
            {
                return true;
            }

            if (UIManager.Instance.GetComponentsInChildren<SystemDialog>(true).Length == openDialogs)
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupServerConnectionError));
            }
            return false;
        }

        void OnSuccessGetMarketItemList(List<MarketItemInfo> marketItemInfos)
        {
            m_isMarketItemListLoaded = true;

            foreach (var marketItemInfo in marketItemInfos)
            {
                ShopDataID shopDataID;
                // Store IDs that do not parse as a ShopDataID are skipped, as are IDs with no shop
                // row.
                if (Enum.TryParse(marketItemInfo.ItemId, out shopDataID) == false)
                {
                    continue;
                }

                var shopData = Singleton<GameData>.Instance.GetShopData(shopDataID);
                if (shopData == null)
                {
                    continue;
                }

                // The store's price replaces the table's; the purchase count already known is kept.
                ShopItemInfo oldInfo;
                // Reading ShopItems here also builds the table entries if the dictionary is still
                // empty. The old count is read before the entry is replaced and is then applied to
                // the new entry.
                int purchaseCount = ShopItems.TryGetValue(shopDataID, out oldInfo) ? oldInfo.PurchaseCount : 0;
                var shopItemInfo = new ShopItemInfo(shopData, marketItemInfo);
                m_shopItemDictionary[shopDataID] = shopItemInfo;
                shopItemInfo.SetResetState(purchaseCount);
            }

            if (OnInitShopData != null)
            {
                OnInitShopData();
            }
        }

        #endregion

        /// <summary>
        /// Built from the shop table on first use, since the table is loaded after this manager may
        /// have been created.
        /// </summary>
        Dictionary<ShopDataID, ShopItemInfo> ShopItems
        {
            get
            {
                // The table fill runs only while the dictionary is empty and both table
                // collections exist. Once any entry is present, the fill is not retried.
                if (m_shopItemDictionary.Count == 0 && Singleton<GameData>.Instance.ShopDatas != null && Singleton<GameData>.Instance.ShopDataList != null)
                {
                    foreach (var shopData in Singleton<GameData>.Instance.ShopDataList)
                    {
                        // For a duplicate ID in the table list, the first row wins.
                        if (m_shopItemDictionary.ContainsKey(shopData.ID) == false)
                        {
                            m_shopItemDictionary.Add(shopData.ID, new ShopItemInfo(shopData));
                        }
                    }
                }
                return m_shopItemDictionary;
            }
        }

        /// <summary>
        /// Counts for IDs with no entry are dropped.
        /// </summary>
        void SetPurchaseNumber(ShopDataID shopDataID, int purchaseNumber)
        {
            ShopItemInfo shopItemInfo;
            if (ShopItems.TryGetValue(shopDataID, out shopItemInfo))
            {
                shopItemInfo.SetResetState(purchaseNumber);
            }
        }

        void RaiseResBuy(ShopDataID shopDataID)
        {
            var shopData = Singleton<GameData>.Instance.GetShopData(shopDataID);
            if (shopData == null)
            {
                return;
            }

            Action action = null;
            // Any section other than these five raises OnResBuyPopupShop.
            switch (shopData.Section)
            {
                case ShopType.HonorShop:  action = OnResBuyHonorShop;  break;
                case ShopType.ChargeShop: action = OnResBuyChargeShop; break;
                case ShopType.CashShop:   action = OnResBuyCashShop;   break;
                case ShopType.EtcShop:    action = OnResBuyEtcShop;    break;
                case ShopType.GuildShop:  action = OnResBuyGuildShop;  break;
                default:                  action = OnResBuyPopupShop;  break;
            }

            if (action != null)
            {
                action();
            }
        }

        /// <summary>
        /// Builds a new list on each call, sorted by ascending numeric ID. For example, IDs 12, 3
        /// and 7 come back as 3, 7, 12. Items whose shop row is missing are left out.
        /// </summary>
        List<ShopItemInfo> GetShopDataList(ShopType shopType)
        {
            var list = new List<ShopItemInfo>();
            foreach (var shopItemInfo in ShopItems.Values)
            {
                var shopData = Singleton<GameData>.Instance.GetShopData(shopItemInfo.ShopDataID);
                if (shopData != null && shopData.Section == shopType)
                {
                    list.Add(shopItemInfo);
                }
            }
            list.Sort((a, b) => ((int)a.ShopDataID).CompareTo((int)b.ShopDataID));
            return list;
        }

        public List<ShopItemInfo> GetHonorShopDataList()  { return GetShopDataList(ShopType.HonorShop); }
        public List<ShopItemInfo> GetChargeShopDataList() { return GetShopDataList(ShopType.ChargeShop); }
        public List<ShopItemInfo> GetCashShopDataList()   { return GetShopDataList(ShopType.CashShop); }
        public List<ShopItemInfo> GetEtcShopDataList()    { return GetShopDataList(ShopType.EtcShop); }
        public List<ShopItemInfo> GetGuildShopDataList()  { return GetShopDataList(ShopType.GuildShop); }

        /// <summary>
        /// Returns null for an ID with no entry.
        /// </summary>
        public ShopItemInfo GetShopItem(int shopDataID)
        {
            ShopItemInfo shopItemInfo;
            return ShopItems.TryGetValue((ShopDataID)shopDataID, out shopItemInfo) ? shopItemInfo : null;
        }

        /// <summary>
        /// The item with the store's price, or null while the store has not listed it.
        /// </summary>
        public ShopItemInfo GetMarketItemInfo(ShopDataID shopDataID)
        {
            // Until the store list has arrived, every call sends the request again. The item is
            // returned only once its entry has been rebuilt with store data.
            if (m_isMarketItemListLoaded == false)
            {
                Singleton<PlatformManager>.Instance.InvokeRequestGetMarketItemList();
            }

            var shopItemInfo = GetShopItem((int)shopDataID);
            return (shopItemInfo != null && shopItemInfo.IsMarketItem) ? shopItemInfo : null;
        }

        /// <summary>
        /// Items sharing one stock: the share row's limit less what all of them have bought.
        /// </summary>
        public int ShopItemRemainCount(int shopDataID)
        {
            // An unknown ID gives 0.
            var shopData = Singleton<GameData>.Instance.GetShopData((ShopDataID)shopDataID);
            if (shopData == null)
            {
                return 0;
            }

            var shareShopData = Singleton<GameData>.Instance.GetShopData(shopData.ShareShopDataID);
            if (shareShopData == null)
            {
                // Without a share row, the item's own limit is returned as it is, without
                // subtracting purchases.
                return shopData.PossibleBuyCount;
            }

            int purchaseCount = 0;
            // Sums the purchases of every item that points at the same share row. For example, a
            // limit of 5 with purchases of 2 and 2 leaves 1; purchases of 4 and 3 clamp to 0.
            foreach (var shopItemInfo in ShopItems.Values)
            {
                var data = Singleton<GameData>.Instance.GetShopData(shopItemInfo.ShopDataID);
                if (data != null && data.ShareShopDataID == shopData.ShareShopDataID)
                {
                    purchaseCount += shopItemInfo.PurchaseCount;
                }
            }

            return Math.Max(0, shareShopData.PossibleBuyCount - purchaseCount);
        }

        /// <summary>
        /// 리셋 주기의 일 수 (1 일일, 2 주간, 3 월간)
        /// </summary>
        public int GetResetTime(int resetTerm)
        {
            // For example, resetTerm 2 gives 7. Any value other than 1 to 3 gives 0.
            switch (resetTerm)
            {
                case 1: return 1;
                case 2: return 7;
                case 3: return 30;
            }
            return 0;
        }

        /// <summary>
        /// A product with more than one set slot is a package and opens the package popup.
        /// </summary>
        public bool IsSetItem(ShopItemInfo shopItemInfo)
        {
            if (shopItemInfo == null)
            {
                return false;
            }

            var shopProductData = Singleton<GameData>.Instance.GetShopProductData(shopItemInfo.ProductID);
            // Only the second set slot is checked; a missing product row counts as not a package.
            return shopProductData != null && shopProductData.ProductSet02itemType != ItemType.None;
        }

        public void ReqOpenBuyPopup(ShopItemInfo shopItemInfo)
        {
            // Does nothing when no popup listener is attached.
            if (shopItemInfo != null && OnReqOpenBuyPopup != null)
            {
                OnReqOpenBuyPopup(shopItemInfo);
            }
        }

        public void ReqOpenSetItemPopup(ShopItemInfo shopItemInfo)
        {
            if (shopItemInfo != null && OnReqOpenBuySetItemPopup != null)
            {
                OnReqOpenBuySetItemPopup(shopItemInfo);
            }
        }

        public void SelectChoiceSetItemId(int setItemId)
        {
            ChoiceSetItemId = setItemId;
        }

        /// <summary>
        /// Real-money items and packages start a billing order; the nickname change opens its screen; the
        /// rest are bought at once.
        /// </summary>
        public void ReqBuyShopItem(int shopDataID, bool isRealMoneyItem = false, bool isPackage = false)
        {
            // A call while either flag is set returns without any feedback.
            if (m_bWaitResult || m_isWaitBilling)
            {
                return;
            }

            var shopItemInfo = GetShopItem(shopDataID);
            // Unknown and sold-out items are ignored.
            if (shopItemInfo == null || shopItemInfo.IsSoldOut)
            {
                return;
            }

            // The nickname change is bought with the new name: its screen sends the name and the
            // server charges the item's price for it.
            if (shopItemInfo.IsChangeNickName)
            {
                // Outside the village scene nothing opens. No wait flag is set on this path.
                var villageSceneUI = UIManager.Instance.GetSceneUI(SceneName.VillageScene) as VillageSceneUI;
                if (villageSceneUI != null)
                {
                    villageSceneUI.OpenNickNameChangeUI();
                }
                return;
            }

            // Set before enqueuing; the response handler for the path taken clears it.
            m_bWaitResult = true;

            // The caller decides the billing path; the item itself is not checked here.
            if (isRealMoneyItem || isPackage)
            {
                SetWaitBillingState(true);
                // The lambda runs when the queue sends the request. The market type is read from
                // PlayerInfo at that moment.
                Singleton<GameRequest>.Instance.EnqueueRequest(() => Singleton<GameRequest>.Instance.StartPELRILIOBilling(new PkReqStartPelrilioBilling()
                {
                    ShopDataId = shopDataID,
                    Market = Singleton<PlayerInfo>.Instance.MarketType,
                }));
            }
            else
            {
                Singleton<GameRequest>.Instance.EnqueueRequest(() => Singleton<GameRequest>.Instance.BuyShopItem(new PkReqShopBuy()
                {
                    ShopDataId = shopDataID,
                }));
            }
        }

        /// <summary>
        /// The public way to set or clear the billing wait.
        /// </summary>
        public void SetWaitBillingState(bool isWait)
        {
            m_isWaitBilling = isWait;
        }

        /// <summary>
        /// Claims the item of a paid order.
        /// </summary>
        public void ReqBillingItem(string orderId)
        {
            // A null or empty order ID is ignored and sets no wait.
            if (string.IsNullOrEmpty(orderId))
            {
                return;
            }

            m_bWaitResult = true;
            // ChoiceSetItemId is read when the queued request runs, not when it is enqueued. The
            // response then resets it to 0.
            Singleton<GameRequest>.Instance.EnqueueRequest(() => Singleton<GameRequest>.Instance.RecvBillingItem(new PkReqRecvBillingItem()
            {
                OrderId = orderId,
                ChoiceSetItemId = ChoiceSetItemId,
            }));
        }
    }
}
