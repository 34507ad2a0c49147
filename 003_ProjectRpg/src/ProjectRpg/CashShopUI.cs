/*
 * Builds the cash shop's scrolling list with one ShopItemListBoxUI row per cash shop record from
 * ShopManager, and keeps those rows current after purchases. InitCashShopItemList rebuilds the
 * rows and returns the view to its start. OnChainActions subscribes to the manager's cash purchase
 * response and OnUnchainActions removes that handler, so each response in between refreshes every
 * row.
 */
using UnityEngine;

namespace ProjectRpg
{
    public class CashShopUI : ScrollListBoxUI<ShopDataID, ShopItemListBoxUI>
    {
        public void InitCashShopItemList()
        {
            ClearListItems();
            
            var shopDataList = ShopManager.Instance.GetCashShopDataList();

            foreach (var shopDataInfo in shopDataList)
            {

                var uiEntryItem = AddListItem(shopDataInfo.ShopDataID, m_listRoot);
                uiEntryItem.SetData(shopDataInfo);

            }

            // Stopping the scroll before zeroing the content position keeps leftover scroll
            // velocity from carrying the rebuilt list away from its starting offset.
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

            ShopManager.Instance.OnResBuyCashShop += ResBuyCashShop;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            if (ShopManager.Instance != null)
            {
                // The null check lets unchaining run even when the ShopManager instance no longer
                // exists.
                ShopManager.Instance.OnResBuyCashShop -= ResBuyCashShop;
            }
        }

        private void ResBuyCashShop()
        {
            foreach (var item in m_itemList)
            {
                item.Refresh();
            }
        }
    }
}
