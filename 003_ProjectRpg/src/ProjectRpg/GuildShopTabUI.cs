/*
 * Guild shop tab listing shop items keyed by ShopDataID. The first Setup adds a row for each guild
 * shop entry. Later Setup calls and every purchase response only refresh the existing rows. While
 * chained, the tab also tracks the player's guild shop points and opens the buy popup when a row
 * asks for it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    /// <summary>
    /// 길드 상점 탭 UI
    /// </summary>
    public class GuildShopTabUI : ScrollListBoxUI<ShopDataID, ShopItemListBoxUI>
    {
        [SerializeField]
        private Text m_textGuildShopPoint = null;   // 길드 상점 포인트

        //--- Method ---
        public GuildShopTabUI()
        {
        }

        public void Setup()
        {
            SetActive(true);

            // Rows are built only on the first Setup. After that the same rows are refreshed, just
            // as after a purchase.
            if (m_isFirstLoad == true)
            {
                InitGuildShopItemList();
                m_isFirstLoad = false;
            }
            else
            {
                ResBuyGuildShop();
            }

            // The point label is set from the current value on each Setup, then kept current by
            // the guild shop point event.
            OnRefreshGuildShopPoint(Singleton<PlayerInfo>.Instance.GuildShopPoint);
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();
            Singleton<ShopManager>.Instance.OnResBuyGuildShop += ResBuyGuildShop;
            Singleton<ShopManager>.Instance.OnReqOpenBuyPopup += OnReqOpenBuyPopupUI;
            Singleton<PlayerInfo>.Instance.OnActionSetGuildShopPoint += OnRefreshGuildShopPoint;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            // Each singleton's quitting flag is checked separately before its own handlers are
            // removed.
            if (Singleton<ShopManager>.IsApplicationIsQuitting == false)
            {
                Singleton<ShopManager>.Instance.OnResBuyGuildShop -= ResBuyGuildShop;
                Singleton<ShopManager>.Instance.OnReqOpenBuyPopup -= OnReqOpenBuyPopupUI;
            }

            if (Singleton<PlayerInfo>.IsApplicationIsQuitting == false)
            {
                Singleton<PlayerInfo>.Instance.OnActionSetGuildShopPoint -= OnRefreshGuildShopPoint;
            }

        }
        
        /// <summary>
        /// 길드 상점 목록 초기화
        /// </summary>
        private void InitGuildShopItemList()
        {
            foreach (var guildShopDataInfo in Singleton<ShopManager>.Instance.GetGuildShopDataList())
            {
                var ui = AddListItem(guildShopDataInfo.ShopDataID, m_listRoot);
                ui.SetData(guildShopDataInfo);
            }

            // Stops scrolling and returns the view to the top after the rows are built.
            m_scrollRect.StopMovement();
            m_scrollRect.content.anchoredPosition = Vector2.zero;
        }

        /// <summary>
        /// 상품 구매 갱신
        /// </summary>
        private void ResBuyGuildShop()
        {
            foreach (var item in m_itemList)
            {
                item.Refresh();
            }
        }

        /// <summary>
        /// 길드 상점 포인트 갱신
        /// </summary>
        private void OnRefreshGuildShopPoint(int point)
        {
            // A missing point label is skipped rather than written.
            if (m_textGuildShopPoint != null)
            {
                m_textGuildShopPoint.text = string.Format("{0:N0}", point);
            }
        }

        /// <summary>
        /// 구매 팝업 요청
        /// </summary>
        private void OnReqOpenBuyPopupUI(ShopItemInfo shopItemInfo)
        {            
            // The popup receives the item carried by the event; if LoadUI returns null, nothing
            // happens.
            var ui = UIManager.Instance.LoadUI<ShopBuyItemInfoUI>();
            if (ui != null)
            {
                ui.SetData(shopItemInfo);
            }
        }
    }
}
