/*
 * Per-item shop state: identity, price, purchase limit, remaining count and reset-time text.
 * SetData copies the limits from ShopData. An item with a ShareShopDataID takes the shared entry's
 * reset term and buy limit, and reads RemainCount from ShopManager instead of its own counter.
 * SetResetState applies a purchase count: zero first restores the full limit, non-shared items
 * subtract the count from the limit, and a sold-out item gets its days-until-reset string. The
 * first constructor prices in KRW from ShopData; the market constructor uses the market currency
 * and price.
 */
using System;

namespace ProjectRpg
{
    

    public class ShopItemInfo
    {
        /// <summary>
        /// True only for instances built with a MarketItemInfo.
        /// </summary>
        public bool IsMarketItem;

        /// <summary>
        /// Set by SetData when the item shares a limit, which makes RemainCount come from
        /// ShopManager.
        /// </summary>
        bool m_isShareShopItem;
        int m_remainCount;

        public ShopItemInfo(ShopData shopData)
        {
            ShopDataID = ShopDataID.None;
            ProductID  = ShopProductID.None;

            m_remainCount  = 0;
            PurchaseCount = 0;
            SetData(shopData);

            IsMarketItem = false;
            MoneyType    = "KRW";

            MoneyValue   = shopData.PaymentTypeRealMoney;
            if ("com.example.game".Contains("onestore"))
            {
                MoneyValue *= 1.1f;
            }
        }

        public ShopItemInfo(ShopData shopData, MarketItemInfo marketItemInfo)
        {
            ShopDataID = ShopDataID.None;
            ProductID = ShopProductID.None;

            m_remainCount = 0;
            PurchaseCount = 0;
            SetData(shopData);

            IsMarketItem = true;
            MoneyType = marketItemInfo.Currency;
            MoneyValue = marketItemInfo.Price;
            if ("com.example.game".Contains("onestore"))
            {
                MoneyValue *= 1.1f;
            }
        }

        public ShopDataID ShopDataID { get;   private set; }

        public ShopProductID ProductID { get;   private set; }

        public string StrRemainTime { get;   private set; }

        /// <summary>
        /// A PossibleBuyCount of 0 never counts as sold out, whatever the remaining count.
        /// </summary>
        public bool IsSoldOut
        {
            get
            {
                return RemainCount <= 0 && PossibleBuyCount > 0;
            }
        }

        public int PossibleBuyCount { get;   private set; }

        public int RemainCount
        {
            get
            {
                if (m_isShareShopItem == true)
                {
                    return Singleton<ShopManager>.Instance.ShopItemRemainCount((int)ShopDataID);
                }
                else
                {
                    return m_remainCount;
                }
            }
        }

        public int PurchaseCount { get;    private set; }

        public int ResetTerm { get;    private set; }

        public bool IsChangeNickName
        {
            get { return ProductID == ShopProductID.ProductChangeNickname; }
        }

        public string MoneyType{ get;    private set; }

        public float MoneyValue{ get;    private set; }

        public void SetResetState(int purchaseNum)
        {
            // A count of zero first restores the full limit, so the branch at the next step can
            // recompute the remainder.
            if (purchaseNum == 0)
            {
                ClearResetTerm();
            }

            ShopData shopData = Singleton<GameData>.Instance.GetShopData(ShopDataID);

            if (shopData == null)
            {
                return;
            }

            PurchaseCount = purchaseNum;
            

            if (shopData.ShareShopDataID == ShopDataID.None)
            { 
                // Example: a limit of 3 with 2 bought leaves 1. Then 3 bought leaves 0. Later
                // non-zero counts are ignored until a zero count refills the limit.
                if (RemainCount > 0)
                {
                    m_remainCount = PossibleBuyCount - purchaseNum;
                }
            }

            // Same test as IsSoldOut. It sets the remaining-days text only when the item is sold
            // out.
            if (RemainCount <= 0 && PossibleBuyCount > 0)
            {            
                SetRemainTime();
            }
        }

        void SetData(ShopData shopData)
        {
            ShopDataID     = shopData.ID;
            ResetTerm      = shopData.ResetTerm;

            // The counter and the limit both start at this entry's own limit.
            m_remainCount = PossibleBuyCount = shopData.PossibleBuyCount;
            ProductID      = shopData.Product;
            m_isShareShopItem = false;

            if (shopData.ShareShopDataID != ShopDataID.None)
            {
                ShopData shareShopData = Singleton<GameData>.Instance.GetShopData(shopData.ShareShopDataID);

                // A missing shared entry keeps this entry's own values.
                ResetTerm         = shareShopData == null ? ResetTerm : shareShopData.ResetTerm;
                PossibleBuyCount  = shareShopData == null ? PossibleBuyCount : shareShopData.PossibleBuyCount;
                // m_isShareShopItem is still false here, so RemainCount returns m_remainCount and
                // the fallback keeps the own value.
                m_remainCount = shareShopData == null ? RemainCount : shareShopData.PossibleBuyCount;

                m_isShareShopItem = true;
            }
        }

        void ClearResetTerm()
        {
            ShopData shopData = Singleton<GameData>.Instance.GetShopData(ShopDataID);

            if (shopData == null)
            {
                return;
            }

            // PossibleBuyCount is restored from this item's own ShopData, not from the shared
            // entry.
            m_remainCount  = PossibleBuyCount = shopData.PossibleBuyCount;

            if (m_isShareShopItem == true)
            {
                ShopData shareShopData = Singleton<GameData>.Instance.GetShopData(shopData.ShareShopDataID);

                // m_isShareShopItem is true here, so this fallback reads ShopManager's shared
                // count.
                m_remainCount = shareShopData == null ? RemainCount : shareShopData.PossibleBuyCount;
            }
        }

        void SetRemainTime()
        {
            int remainDays = 0;

            // Term 1 always means one day. For term 2, DayOfWeek runs from Sunday 0 to Saturday 6,
            // so Monday gives 7, Saturday gives 2, and Sunday's 8 becomes 1. Other values leave 0.
            switch (ResetTerm)
            {
                case 1:  remainDays = 1;           break;
                case 2:  remainDays = 8 - (int)Singleton<ServerTime>.Instance.CurServerTime.DayOfWeek;

                    if (remainDays == 8) remainDays = 1; break;
                case 3:
                    {
                        DateTime dtNow = DateTime.Today;
                        // Going to the first of the month, adding a month and subtracting a day
                        // gives the last day of the current local month.
                        DateTime dtResetThisMonthId = dtNow.AddDays(1 - dtNow.Day).AddMonths(1).AddDays(-1);
                        // Example: the 20th of a 30-day month gives 10. The last day of the month
                        // gives 0, so no text is set.
                        remainDays = dtResetThisMonthId.Day - dtNow.Day;
                    }
                    break;
            }

            // With 0 days, StrRemainTime keeps whatever value it already had.
            if (remainDays > 0)
            {
                StrRemainTime = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiShopPurchaseResetRemain), remainDays);
            }
        }
    }
}
