/*
 * Confirmation popup for buying a package product and listing its bundled items. Setup records the
 * shop ID and resolves the shop and product tables through the GameData singleton. It fills the
 * icon, name and description, picks the price display, then gives the product to every
 * PackageItemListUI widget. Buy forwards the ID and real-money flag to ShopManager and closes;
 * cancel and back only close.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class ShopItemPackageInfoUI : PopupBaseUI
    {
        [SerializeField]
        private RawImage m_itemImage;

        [SerializeField]
        private Text m_itemName;

        [SerializeField]
        private Text m_itemInfo;

        [SerializeField]
        private GameObject m_purchaseObject;

        [SerializeField]
        private RawImage m_costType;

        [SerializeField]
        private Text m_purchaseValue;

        [SerializeField]
        private Text m_realMoneyText;

        /// <summary>
        /// The array order decides which product slot each widget shows: element 0 shows slot 1,
        /// element 1 shows slot 2, and so on.
        /// </summary>
        [SerializeField]
        private PackageItemListUI[] m_packageItemListUis;

        /// <summary>
        /// Both values are filled by Setup and read on buy, so a buy without Setup sends ID 0 as a
        /// non-real-money purchase.
        /// </summary>
        private int m_shopDataID;
        private bool m_isRealMoneyItem;

        public void OnClickBtnBuy()
        {
            Singleton<ShopManager>.Instance.ReqBuyShopItem(m_shopDataID, m_isRealMoneyItem);

            DestroyUI();
        }

        public void OnClickBtnCancel()
        {
            DestroyUI();
        }

        public void Setup(ShopItemInfo shopItemInfo)
        {
            m_isRealMoneyItem = false;
            // The ID is kept even when a lookup below fails, and in that case the real-money flag
            // stays false.
            m_shopDataID = (int)shopItemInfo.ShopDataID;

            var shopTable = Singleton<GameData>.Instance.GetShopData(shopItemInfo.ShopDataID);
            // A missing shop or product table ends Setup early, leaving the price display and
            // package widgets unchanged.
            if (shopTable == null)
            {
                return;
            }

            var product = Singleton<GameData>.Instance.GetShopProductData(shopItemInfo.ProductID);
            if (product == null)
            {
                return;
            }

            m_itemImage.texture = Singleton<GameData>.Instance.GetShopIcon(product);
            m_itemName.text = Singleton<GameData>.Instance.GetString(product.ProductName);
            m_itemInfo.text = Singleton<GameData>.Instance.GetString(product.ProductDesc);
            // Any positive real-money price sets the flag, whichever price SetBuyBtn ends up
            // showing.
            m_isRealMoneyItem = (shopTable.PaymentTypeRealMoney > 0);

            SetBuyBtn(shopItemInfo, shopTable);

            SetPackageItemList(product);
        }

        protected override void OnEventBackButton()
        {
            DestroyUI();
        }

        /// <summary>
        /// Market items show ShopItemInfo's money text. Otherwise the first positive price in the
        /// order honor, cash, friendship point, guild point, real money is shown. For example,
        /// friendship 50 with guild 20 shows "50" with the friendship icon. When no price is
        /// positive, the labels are left unchanged.
        /// </summary>
        private void SetBuyBtn(ShopItemInfo shopItemInfo, ShopData shopData)
        {
            m_purchaseObject.SetActive(!shopItemInfo.IsMarketItem);
            m_realMoneyText.gameObject.SetActive(shopItemInfo.IsMarketItem);

            if (shopItemInfo.IsMarketItem == true)
            {
                m_realMoneyText.text = string.Format("{0} {1}", shopItemInfo.MoneyType, shopItemInfo.MoneyValue);
            }
            else
            {
                if (shopData.PaymentTypeHonor > 0)
                {
                    m_purchaseValue.text = string.Format("{0:N0}", shopData.PaymentTypeHonor);
                    m_costType.texture = Singleton<GameData>.Instance.GetItemIcon(ItemType.HonorPoint, 0);
                }
                else if (shopData.PaymentTypeCash > 0)
                {
                    m_purchaseValue.text = string.Format("{0:N0}", shopData.PaymentTypeCash);
                    m_costType.texture = Singleton<GameData>.Instance.GetItemIcon(ItemType.Cash, 0);
                }
                else if (shopData.PaymentTypeFriendshipPoint > 0)
                {
                    m_purchaseValue.text = string.Format("{0:N0}", shopData.PaymentTypeFriendshipPoint);
                    m_costType.texture = Singleton<GameData>.Instance.GetItemIcon(ItemType.FriendshipPoint, 0);
                }
                else if (shopData.PaymentTypeGuildShopPoint > 0)
                {
                    m_purchaseValue.text = string.Format("{0:N0}", shopData.PaymentTypeGuildShopPoint);
                    m_costType.texture = Singleton<GameData>.Instance.GetItemIcon(ItemType.GuildShopPoint, 0);
                }
                else if (shopData.PaymentTypeRealMoney > 0)
                {
                    // A real-money price switches to the money text display, replacing the
                    // visibility set at the start of the method.
                    m_realMoneyText.text = string.Format("{0} {1}", shopItemInfo.MoneyType, shopItemInfo.MoneyValue);

                    m_purchaseObject.SetActive(false);
                    m_realMoneyText.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Widgets are numbered from 1 in array order, matching PackageItemListUI.SetUp's cases 1
        /// to 7. Any widget after the seventh gets an index above 7 and is not updated, and widgets
        /// for empty slots hide themselves.
        /// </summary>
        private void SetPackageItemList(ShopProductData shopProductData)
        {
            int index = 1;
            foreach (var item in m_packageItemListUis)
            {
                item.SetUp(index, shopProductData);
                ++index;
            }
        }
    }
}
