/*
 * Builds the charge shop's scrolling list with one ShopItemListBoxUI row per charge shop record
 * from ShopManager, and keeps those rows current after purchases. InitChargeShopItemList clears
 * old rows, adds new ones keyed by shop data ID, and returns the view to its start. While actions
 * are chained, every charge purchase response calls Refresh on each row.
 */
using UnityEngine;

namespace ProjectRpg
{
    public class ChargeShopUI : ScrollListBoxUI<ShopDataID, ShopItemListBoxUI>
    {
        public void InitChargeShopItemList()
        {
            ClearListItems();

            var shopDataList = ShopManager.Instance.GetChargeShopDataList();
            foreach (var shopDataInfo in shopDataList)
            {
                var uiEntryItem = AddListItem(shopDataInfo.ShopDataID, m_listRoot);
                uiEntryItem.SetData(shopDataInfo);
            }

            // The scroll is stopped before its content is reset to zero, so leftover velocity
            // cannot move the freshly built list off its start.
            m_scrollRect.StopMovement();
            m_scrollRect.content.anchoredPosition = Vector2.zero;
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();

            ShopManager.Instance.OnResBuyChargeShop += ResBuyChargeShop;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            // Unchaining tolerates a missing ShopManager instance and skips removing the handler
            // in that case.
            if (ShopManager.Instance != null)
            {
                ShopManager.Instance.OnResBuyChargeShop -= ResBuyChargeShop;
            }
        }
        private void ResBuyChargeShop()
        {
            foreach (var item in m_itemList)
            {
                item.Refresh();
            }
        }
    }
}
