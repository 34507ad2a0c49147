/*
 * Fills one row of a shop list from a ShopItemInfo and the GameData shop tables, and sends a buy
 * click on to ShopManager. The row has a sale panel and a lock panel, which get the same name,
 * icon and limit text. SetEnableState shows only one of the two panels, depending on whether the
 * item is sold out. SetData does the full fill once and stores the info. After that, Refresh
 * re-reads only the purchase count, the sold-out flag and the remaining time from the stored info.
 */
namespace ProjectRpg
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Export class : ShopItemListBoxUI.
    /// </summary>
    public class ShopItemListBoxUI : BaseUI
    {
        [SerializeField]
        private Text m_textSaleItemName = null;

        [SerializeField]
        private Text m_textSaleLimit = null;

        [SerializeField]
        private RawImage m_imageSaleItem = null;

        [SerializeField]
        private RawImage m_imageSaleBtn = null;

        [SerializeField]
        private Text m_textSaleBtn = null;

        [SerializeField]
        private Text m_textLockItemName = null;
        
        [SerializeField]
        private Text m_textLockLimit = null;

        [SerializeField]
        private RawImage m_imageLockItem = null;

        [SerializeField]
        private Text m_textLockBtn = null;

        [SerializeField]
        private Text m_textLockRemainDay = null;
        
        /// <summary>
        /// Shown while the item can still be bought. SetEnableState toggles it opposite to
        /// m_lockGameObject, and either of the two may be left unassigned.
        /// </summary>
        [SerializeField]
        private GameObject m_saleGameObject = null;

        [SerializeField]
        private GameObject m_lockGameObject = null;

        /// <summary>
        /// Container for the purchase-count text, hidden whenever the count is zero or less.
        /// </summary>
        [SerializeField]
        private GameObject m_purchaseNum;

        [SerializeField]
        private Text m_textpurchaseNum;

        /// <summary>
        /// Takes the place of the price text and currency icon for market items and real-money
        /// products.
        /// </summary>
        [SerializeField]
        private Text m_realMoneyText;

        /// <summary>
        /// Holds the row's current item, and the ShopItemInfo property reads and writes its Target.
        /// OnClickBtnBuy hands this wrapper itself, not the item, to ShopManager.
        /// </summary>
        private global::WeakReference<ShopItemInfo> m_weakShopItemInfo = new global::WeakReference<ShopItemInfo>(null);

        //
        // Property
        /// <summary>
        /// Event action buy shop item.
        /// </summary>
        public event Action<ShopItemInfo> OnActionBuyShopItem;

        /// <summary>
        /// Gets the shop identifier.
        /// </summary>
        /// <value>The shop identifier.</value>
        public int ShopID { get; private set; }

        /// <summary>
        /// Gets or sets the shop item info.
        /// </summary>
        /// <value>The shop item info.</value>
        public ShopItemInfo ShopItemInfo
        {
            get
            {
                return m_weakShopItemInfo.Target;
            }
            set
            {
                m_weakShopItemInfo.Target = value;
            }
        }

        //
        // Method
        /// <summary>
        /// Sets the data.
        /// </summary>
        /// <param name="itemInfo">Shop item info.</param>
        public virtual void SetData(ShopItemInfo itemInfo)
        {
            // 상점 정보
            ShopItemInfo = itemInfo;

            // 상점 ID
            ShopID = (int)itemInfo.ShopDataID;

            // 상점 데이터
            ShopData shopData = GameData.Instance.GetShopData(itemInfo.ShopDataID);
            // ShopItemInfo and ShopID are already stored at this point, so Refresh and
            // OnClickBtnBuy still work on them if the tables are missing. The name, icon, price
            // and panels keep whatever the row showed before.
            if (shopData == null)
                return;

            // 상점 제품 데이터
            ShopProductData shopProductData = GameData.Instance.GetShopProductData(itemInfo.ProductID);
            if (shopProductData == null)
                return;

            // 상점 제품 이름
            {
                string text = GameData.Instance.GetString(shopProductData.ProductName);
                // Both panels get the same name, so the text is right whichever panel
                // SetEnableState leaves visible.
                this.m_textLockItemName.text = m_textSaleItemName.text = text;
            }

            // 상점 제품 이미지
            {
                Texture texture = GameData.Instance.GetShopIcon(shopProductData);
                this.m_imageLockItem.texture = m_imageSaleItem.texture = texture;
            }
            
            // 한정
            if (0 < itemInfo.ResetTerm)
            {
                // Only items with a positive reset term show a limit line. It fills the localized
                // format with the reset time as the first argument and the remaining buy count as
                // the second.
                string text = string.Format(GameData.Instance.GetString(StringID.UiShopPurchaseDayOfLimit),
                    ShopManager.Instance.GetResetTime(itemInfo.ResetTerm),
                    itemInfo.PossibleBuyCount);
                this.m_textLockLimit.text = m_textSaleLimit.text = text;
            }
            else
            {
                // Cleared explicitly because SetData can be called again on the same row, which
                // would otherwise keep an earlier item's limit text.
                string text = string.Empty;
                this.m_textLockLimit.text = m_textSaleLimit.text = text;
            }

            this.m_textLockRemainDay.text = this.ShopItemInfo.StrRemainTime;

            // 구입 버튼
            SetBuyBtn(itemInfo, shopData);

            //구매 횟수
            SetPurchaseNum(itemInfo.PurchaseCount);

            SetEnableState(itemInfo.IsSoldOut);
        }

        public void Refresh()
        {
            // ShopItemInfo is not set until SetData has run, so there is nothing to update yet.
            if (this.ShopItemInfo == null)
                return;

            // Only the values that change after a purchase or over time are re-read. The name,
            // icon, limit text and price stay as SetData left them.
            SetPurchaseNum(this.ShopItemInfo.PurchaseCount);

            SetEnableState(this.ShopItemInfo.IsSoldOut);

            this.m_textLockRemainDay.text = this.ShopItemInfo.StrRemainTime;
        }

        /// <summary>
        /// Sets the buy button.
        /// </summary>
        /// <param name="itemInfo">Item info.</param>
        /// <param name="shopData">Shop data.</param>
        private void SetBuyBtn(ShopItemInfo itemInfo, ShopData shopData)
        {
            // 마켓 여부가 아닐경우 세이브(현물비용)를 쓰고
            // ShopData테이블의 RealMoney값을 사용한다.
            m_textSaleBtn.gameObject.SetActive(!itemInfo.IsMarketItem);
            // Market items show their price only as MoneyType followed by MoneyValue, so the
            // in-game price text and icon are hidden for them.
            m_imageSaleBtn.gameObject.SetActive(!itemInfo.IsMarketItem);
            m_realMoneyText.gameObject.SetActive(itemInfo.IsMarketItem);
            
            // Payment types are checked in the order honor, cash, friendship, guild shop, real
            // money, and the first positive one decides the price. For example, honor 0 and cash
            // 300 shows 300 with the cash icon. If none is positive, the price text and icon keep
            // their previous values.
            if (itemInfo.IsMarketItem)
                m_realMoneyText.text = string.Format("{0} {1}", 
                    itemInfo.MoneyType, 
                    itemInfo.MoneyValue);
            else if (shopData.PaymentTypeHonor > 0)
            {
                // 상점 데이터 : 원정대 포인트
                // 제품 데이터 : 현재 판매가
                m_textSaleBtn.text = string.Format("{0:N0}", shopData.PaymentTypeHonor);
                // N0 adds group separators and drops decimals, so 1500 shows as 1,500 under a
                // culture that uses commas.
                m_imageSaleBtn.texture = GameData.Instance.GetItemIcon(ItemType.HonorPoint);
            }
            else if (shopData.PaymentTypeCash > 0)
            {
                // 상점 데이터 : 보석
                m_textSaleBtn.text = string.Format("{0:N0}", shopData.PaymentTypeCash);
                m_imageSaleBtn.texture = GameData.Instance.GetItemIcon(ItemType.Cash);
            }
            else if (shopData.PaymentTypeFriendshipPoint > 0)
            {
                // 상점 데이터 : 우정 포인트
                m_textSaleBtn.text = string.Format("{0:N0}", shopData.PaymentTypeFriendshipPoint);
                m_imageSaleBtn.texture = GameData.Instance.GetItemIcon(ItemType.FriendshipPoint);
            }
            else if (shopData.PaymentTypeGuildShopPoint > 0)
            {
                // 상점 데이터 : 길드샵 포인트
                m_textSaleBtn.text = string.Format("{0:N0}", shopData.PaymentTypeGuildShopPoint);
                m_imageSaleBtn.texture = GameData.Instance.GetItemIcon(ItemType.GuildShopPoint);
            }
            else if(shopData.PaymentTypeRealMoney > 0)
            {
                // 상점 데이터 : 현물
                m_realMoneyText.text = string.Format("{0} {1}",
                    itemInfo.MoneyType,
                    itemInfo.MoneyValue);
                // A real-money product uses the market-style display even when IsMarketItem is
                // false, overriding the visibility set at the top of the method.
                m_textSaleBtn.gameObject.SetActive(false);
                m_imageSaleBtn.gameObject.SetActive(false);
                m_realMoneyText.gameObject.SetActive(true);
            }
        }

        private void SetPurchaseNum(int purchaseNum)
        {
            // A count of 3 shows the badge with 3 in the localized format, while zero or a
            // negative count hides it.
            if (0 < purchaseNum)
            {
                m_purchaseNum.SetActive(true);
                m_textpurchaseNum.text = string.Format(GameData.Instance.GetString(StringID.UiShopPurchaseDuring), 
                    purchaseNum);
            }
            else
                m_purchaseNum.SetActive(false);
        }

        private void SetEnableState(bool isSoldOut)
        {
            // The null checks let a row work with only one of the two panels assigned.
            if (m_saleGameObject != null)
            {
                m_saleGameObject.SetActive(!isSoldOut);
            }
            if (m_lockGameObject != null)
            {
                m_lockGameObject.SetActive(isSoldOut);
            }
        }

        /// <summary>
        /// Raises the click button buy event.
        /// </summary>
        public void OnClickBtnBuy()
        {
            // ShopManager gets the same wrapper in both branches and decides whether this is a set
            // item. The result is either the set-item popup request or the normal buy popup
            // request.
            if (ShopManager.Instance.IsSetItem(m_weakShopItemInfo))
            {
                ShopManager.Instance.ReqOpenSetItemPopup(m_weakShopItemInfo);
            }
            else
            {
                // 상점 아이템 구입 팝업
                ShopManager.Instance.ReqOpenBuyPopup(m_weakShopItemInfo);
            }
        }
    }
}
