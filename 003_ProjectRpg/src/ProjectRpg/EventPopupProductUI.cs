/*
 * Shows one purchasable product inside an event popup. It reads the product's market info from
 * ShopManager to fill the price label, and enables the buy button only while the item is not sold
 * out. A click raises OnActionClickBuyProduct with the product ID and the label's current text.
 * RefreshState repeats the sold-out check, and SetBillingSync swaps the price for a sync prompt.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


namespace ProjectRpg
{
    public class EventPopupProductUI : BaseUI
    {
        //============================================================
        #region << Fields >>
        [SerializeField]
        ShopDataID m_shopDataID;

        [SerializeField]
        Button m_button;
        [SerializeField]
        Text m_money;        
        [SerializeField]
        GameObject m_decoObject;
        //============================================================
        #endregion << Fields >> 
        #region << Properties >>
        public ShopDataID ShopDataID
        {
            get { return m_shopDataID; }
        }
        #endregion << Properties >>
        #region << Events >>
        /// <summary>
        /// Receives the product ID and whatever m_money shows at click time, which is either the
        /// price string or the sync prompt written by SetBillingSync.
        /// </summary>
        public event Action<ShopDataID, string> OnActionClickBuyProduct;
        #endregion << Events >>
        #region << Initialize & Finalize >>
        public override void Initialize()
        {
            base.Initialize();

            CheckDecoObject();

            ShopItemInfo itemInfo = Singleton<ShopManager>.Instance.GetMarketItemInfo(m_shopDataID);
            // With no market entry, the price label is emptied but the button keeps whatever
            // interactable state it already had.
            if (itemInfo == null)
            {
                m_money.text = string.Empty;
                return;
            }

            m_button.interactable = (itemInfo.IsSoldOut == false);
            m_money.text = string.Format("{0} {1}", itemInfo.MoneyType, itemInfo.MoneyValue);
        }
        #endregion << Initialize & Finalize >>
        #region << Callback events >>
        public void OnClickProduct()
        {
            if (OnActionClickBuyProduct != null)
            {
                OnActionClickBuyProduct(m_shopDataID, m_money.text);
            }
        }
        #endregion << Callback events >>
        
        public void RefreshState()
        {
            CheckDecoObject();

            ShopItemInfo itemInfo = Singleton<ShopManager>.Instance.GetMarketItemInfo(m_shopDataID);
            if (itemInfo == null)
            {
                return;
            }

            m_button.interactable = (itemInfo.IsSoldOut == false);
        }

        public void SetBillingSync()
        {
            m_button.interactable = true;
            m_money.text = Singleton<GameData>.Instance.GetString(StringID.UiShopButtonPurchaseSync);
        }

        void CheckDecoObject()
        {
            if (m_decoObject == null)
            {
                return;
            }
            if (m_shopDataID != ShopDataID.OHInappPkgMonthlyCashSet4)
            {
                return;
            }
            ShopItemInfo shopInfo = Singleton<ShopManager>.Instance.GetShopItem((int)m_shopDataID);
            if (shopInfo != null)
            {
                // Only the single package ID checked above uses the decoration. It stays visible
                // until the first purchase and hides once PurchaseCount is above zero. A missing
                // shop entry leaves it as it was.
                m_decoObject.SetActive(shopInfo.PurchaseCount == 0);
            }
        }
    }
}
