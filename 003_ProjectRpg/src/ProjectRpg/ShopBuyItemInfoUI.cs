/*
 * Confirmation popup for buying one shop item. SetData records the shop data ID and looks up the
 * shop and product tables. It then fills the icon, name, count and description, chooses the price
 * display through SetBuyBtn, and sets the owned-versus-required counter through SetEtcText. Buy
 * sends the recorded ID and real-money flag to ShopManager and closes; cancel and back only close.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class ShopBuyItemInfoUI : PopupBaseUI
    {
        [SerializeField]
        private RawImage m_itemImage;

        [SerializeField]
        private Text m_itemName;

        [SerializeField]
        private Text m_itemCount;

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


        // 기타 상점 아이템 개수
        [SerializeField]
        private GameObject m_etcGo;
        [SerializeField]
        private Text m_etcText;

        /// <summary>
        /// These are set in SetData and read only when the buy button is clicked, so buying before
        /// SetData sends ID 0 with the flag false.
        /// </summary>
        private int m_shopDataID;
        private bool m_isRealMoneyItem;

        public void OnClickBtnBuy()
        {
            ShopManager.Instance.ReqBuyShopItem(m_shopDataID, m_isRealMoneyItem);

            DestroyUI();
        }

        public void OnClickBtnCancel()
        {
            DestroyUI();
        }

        public void SetData(ShopItemInfo shopItemInfo)
        {
            m_isRealMoneyItem = false;
            // The ID is recorded before any lookup, so a later buy still sends it even if the
            // tables are missing. In that case the real-money flag stays false.
            m_shopDataID = (int)shopItemInfo.ShopDataID;

            var shopTable = GameData.Instance.GetShopData(shopItemInfo.ShopDataID);
            // An early return leaves every widget showing what it had before, and skips the price
            // and counter setup.
            if (shopTable == null)
            {
                return;
            }

            var product = GameData.Instance.GetShopProductData(shopItemInfo.ProductID);
            if (product == null)
            {
                return;
            }

            m_itemImage.texture = GameData.Instance.GetShopIcon(product);
            m_itemName.text = GameData.Instance.GetString(product.ProductName);
            // ProductGiveNum goes through GetString like the name and description, so it is
            // treated as a string key rather than printed as a number.
            m_itemCount.text = GameData.Instance.GetString(product.ProductGiveNum);
            m_itemInfo.text = GameData.Instance.GetString(product.ProductDesc);

            // Any positive real-money price marks the item as real money, even when SetBuyBtn
            // shows an earlier-ranked price type instead.
            m_isRealMoneyItem = (shopTable.PaymentTypeRealMoney > 0);

            SetBuyBtn(shopItemInfo, shopTable);

            SetEtcText(shopTable);
        }

        /// <summary>
        /// Market items always show the money text from ShopItemInfo. Otherwise the first positive
        /// price in the order honor, cash, friendship point, guild point, real money wins; for
        /// example, honor 0 with cash 300 shows "300" with the cash icon. If no price is positive,
        /// the labels keep their previous text.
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
                    // N0 adds group separators and no decimals, so 12500 shows as "12,500" in
                    // cultures that group with commas.
                    m_purchaseValue.text = string.Format("{0:N0}", shopData.PaymentTypeHonor);
                    m_costType.texture = GameData.Instance.GetItemIcon(ItemType.HonorPoint, 0);
                }
                else if (shopData.PaymentTypeCash > 0)
                {
                    m_purchaseValue.text = string.Format("{0:N0}", shopData.PaymentTypeCash);
                    m_costType.texture = GameData.Instance.GetItemIcon(ItemType.Cash, 0);
                }
                else if (shopData.PaymentTypeFriendshipPoint > 0)
                {
                    m_purchaseValue.text = string.Format("{0:N0}", shopData.PaymentTypeFriendshipPoint);
                    m_costType.texture = GameData.Instance.GetItemIcon(ItemType.FriendshipPoint, 0);
                }
                else if(shopData.PaymentTypeGuildShopPoint > 0)
                {
                    m_purchaseValue.text = string.Format("{0:N0}", shopData.PaymentTypeGuildShopPoint);
                    m_costType.texture = GameData.Instance.GetItemIcon(ItemType.GuildShopPoint, 0);
                }
                else if (shopData.PaymentTypeRealMoney > 0)
                {
                    // A real-money price uses the same money text as market items, and swaps the
                    // visibility set at the top of the method.
                    m_realMoneyText.text = string.Format("{0} {1}", shopItemInfo.MoneyType, shopItemInfo.MoneyValue);

                    m_purchaseObject.SetActive(false);
                    m_realMoneyText.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Only the two listed guild shop entries show the counter. The owned count is the moon
        /// stone inventory amount for the product's first slot item, and 0 when that slot holds
        /// anything else. The required count is Gacha10's required item value, and 0 when that
        /// gacha data is missing. For example, 35 owned with 100 required shows "35 / 100".
        /// </summary>
        private void SetEtcText(ShopData shopData)
        {
            if (shopData.ID == ShopDataID.StoreGuildLegendMoonstonePiece
            || shopData.ID == ShopDataID.StoreGuildHighelfPiece)
            {
                int userHaveCount = 0;
                var shopProductData = GameData.Instance.GetShopProductData(shopData.Product);
                if (shopProductData != null)
                {
                    if (shopProductData.ProductSet01itemType == ItemType.MoonStone)
                    {
                        userHaveCount = ItemInventory.Instance.MoonStoneInventory.GetAmount((MoonStoneID)shopProductData.ProductSet01itemID);
                    }
                }

                var requireCount = 0;
                var gacharData = GameData.Instance.GetGachaData(GachaDataID.Gacha10);
                if (gacharData != null)
                {
                    requireCount = gacharData.RequierItemValue;
                }

                m_etcText.text = string.Format("{0:N0} / {1:N0}", userHaveCount, requireCount);

                m_etcGo.SetActive(true);
            }
            else
            {
                m_etcGo.SetActive(false);
            }
        }



        protected override void OnEventBackButton()
        {
            DestroyUI();
        }
    }
}
