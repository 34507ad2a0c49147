/*
 * Builds the miscellaneous shop's scrolling list with one ShopItemListBoxUI row per record from
 * ShopManager's etc shop list, and keeps those rows current after purchases. InitEtcShopItemList
 * clears the old rows, adds new ones and resets the scroll. OnChainActions and OnUnchainActions
 * add and remove the purchase response handler, which refreshes every row.
 */
using UnityEngine;

namespace ProjectRpg
{
    public class EtcShopUI : ScrollListBoxUI<ShopDataID, ShopItemListBoxUI>
    {
        public void InitEtcShopItemList()
        {
            ClearListItems();

            var shopDataList = ShopManager.Instance.GetEtcShopDataList();
            foreach (var shopDataInfo in shopDataList)
            {
                var uiEntryItem = AddListItem(shopDataInfo.ShopDataID, m_listRoot);
                uiEntryItem.SetData(shopDataInfo);
            }

            // Halting scroll motion first means the zeroed content position is not overwritten by
            // leftover velocity on the next frames.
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

            ShopManager.Instance.OnResBuyEtcShop += ResBuyEtcShop;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            // The handler is removed only while a ShopManager instance is still present.
            if (ShopManager.Instance != null)
            {
                ShopManager.Instance.OnResBuyEtcShop -= ResBuyEtcShop;
            }
        }

        private void ResBuyEtcShop()
        {
            foreach (var item in m_itemList)
            {
                item.Refresh();
            }
        }
    }
}
