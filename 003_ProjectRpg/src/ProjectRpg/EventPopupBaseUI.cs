/*
 * Base for event purchase popups that hold a serialized array of product entries. Initialize sets
 * up each entry, and the chain hooks subscribe to each entry's buy click and to the shop manager's
 * purchase response and billing-sync failure; the unchain hooks remove them. A buy click asks for
 * confirmation with the price text, and confirming sends a package purchase request. A purchase
 * response refreshes every entry.
 */
namespace ProjectRpg
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// 이벤트 구매 기본 UI.
    /// </summary>
    public class EventPopupBaseUI : PopupBaseUI
    {
        /// <summary>
        /// 이벤트 팝업 아이템들.
        /// </summary>
        [SerializeField]
        protected EventPopupProductUI[] m_EventPopupProductUIs;

        /// <summary>
        /// Initializes each product entry after the base popup.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // With no array assigned, entry initialization is skipped.
            if (m_EventPopupProductUIs == null)
            {
                return;
            }

            foreach (var popupProductUI in m_EventPopupProductUIs)
            {
                popupProductUI.Initialize();
            }
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();

            foreach (var popupProductUI in m_EventPopupProductUIs)
            {
                popupProductUI.OnActionClickBuyProduct += OnClickBuyProduct;
            }

            Singleton<ShopManager>.Instance.OnResBuyPopupShop += RefreshPurchaseInfo;
            Singleton<ShopManager>.Instance.OnActionBillingSyncFail += DestroyUI;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            foreach (var popupProductUI in m_EventPopupProductUIs)
            {
                popupProductUI.OnActionClickBuyProduct -= OnClickBuyProduct;
            }

            if (!Singleton<ShopManager>.IsApplicationIsQuitting)
            {
                Singleton<ShopManager>.Instance.OnResBuyPopupShop -= RefreshPurchaseInfo;
                Singleton<ShopManager>.Instance.OnActionBillingSyncFail -= DestroyUI;
            }
        }

        protected override void OnEventBackButton()
        {
            DestroyUI();
        }

        protected virtual void RefreshPurchaseInfo()
        {
            foreach (var popupProductUI in m_EventPopupProductUIs)
            {
                popupProductUI.RefreshState();
            }
        }

        /// <summary>
        /// The price text is formatted into the confirmation string, and BuyProduct runs only when
        /// the user confirms.
        /// </summary>
        protected virtual void OnClickBuyProduct(ShopDataID shopDataID, string moneyValue)
        {
            UIManager.Instance.OpenSystemDialog(
                string.Format(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupPurchaseCheck), moneyValue), () => BuyProduct(shopDataID));
        }

        private void BuyProduct(ShopDataID shopDataID)
        {
            var shopData = Singleton<GameData>.Instance.GetShopData(shopDataID);
            // Unknown shop data shows a dialog and sends an error report, and no request is sent.
            if (shopData == null)
            {
                UIManager.Instance.OpenSystemDialog("Invalid Product ID");
                var errorBodyTxt = string.Format("EventShopError - Invalid Product ID!!!!!. shopDataId({0}", shopDataID);
                ErrorReportManager.Instance().SendSecureLog(errorBodyTxt, string.Empty);
                return;
            }

            // Every purchase from this popup is sent as a package.
            Singleton<ShopManager>.Instance.ReqBuyShopItem((int)shopDataID, isPackage: true);
        }
    }
}
