/*
 * Builds the honor shop's scrolling list with one ShopItemListBoxUI row per honor shop record, and
 * refreshes every row when ShopManager reports an honor purchase response. InitHonorShopItemList
 * also moves the friendship point action point product ahead of the other rows. The purchase
 * handler is attached in OnChainActions and removed in OnUnchainActions.
 */
using UnityEngine;

namespace ProjectRpg
{
    public class HonorShopUI : ScrollListBoxUI<ShopDataID, ShopItemListBoxUI>
    {
        public void InitHonorShopItemList()
        {
            ClearListItems();

            var shopDataList = ShopManager.Instance.GetHonorShopDataList();
            foreach (var shopDataInfo in shopDataList)
            {
                var uiEntryItem = AddListItem(shopDataInfo.ShopDataID, m_listRoot);
                uiEntryItem.SetData(shopDataInfo);

                // 우호도 포인트 액션포인트는 가장 앞으로
                if (shopDataInfo.ProductID == ShopProductID.ProductFriendshipPointActionPoint)
                {
                    // Making the row its parent's first child puts it ahead of rows added earlier;
                    // if several records match, the last one processed ends up first.
                    uiEntryItem.transform.SetAsFirstSibling();
                }
            }

            // Scroll motion is stopped before the content is reset, so the reordered list is shown
            // from its start.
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

            ShopManager.Instance.OnResBuyHonorShop += ResBuyHonorShop;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            if (ShopManager.Instance != null)
            {
                ShopManager.Instance.OnResBuyHonorShop -= ResBuyHonorShop;
            }
        }
        private void ResBuyHonorShop()
        {
            foreach (var item in m_itemList)
            {
                item.Refresh();
            }
        }
    }
}
