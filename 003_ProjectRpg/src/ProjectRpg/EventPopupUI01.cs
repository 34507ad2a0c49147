/*
 * Event popup that shows the event term from the event notice and the remaining count of its first
 * product. The count is refreshed again after each purchase response.
 */
namespace ProjectRpg
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// 이벤트 팝업 UI.
    /// </summary>
    public class EventPopupUI01 : EventPopupBaseUI
    {
        /// <summary>
        /// 기간 텍스트.
        /// </summary>
        [SerializeField]
        private Text m_term;
        /// <summary>
        /// 남은 수량 텍스트.
        /// </summary>
        [SerializeField]
        private Text m_remainCount;

        public override void Initialize()
        {
            base.Initialize();

            // Reads the first product entry, so at least one entry must be assigned.
            RefreshRemainCount();

            //기간텍스트 설정.
            var eventNoticeInfo = Singleton<GameEventManager>.Instance.GetEventNoticeInfo((int)GameEventType.EventPopupUI01);
            // Without notice info, the term text is left unchanged.
            if (eventNoticeInfo == null)
            {
                return;
            }

            // Shows start and end as month/day pairs, with no year or time.
            m_term.text = string.Format("{0}/{1} ~ {2}/{3}",
                eventNoticeInfo.StartTime.Month,
                eventNoticeInfo.StartTime.Day,
                eventNoticeInfo.EndTime.Month,
                eventNoticeInfo.EndTime.Day);
        }

        protected override void RefreshPurchaseInfo()
        {
            base.RefreshPurchaseInfo();

            RefreshRemainCount();
        }

        private void RefreshRemainCount()
        {
            var shopInfo = Singleton<ShopManager>.Instance.GetShopItem((int)m_EventPopupProductUIs[0].ShopDataID);
            if (shopInfo == null)
            {
                return;
            }

            m_remainCount.text = string.Format("{0}", shopInfo.RemainCount);
        }
    }
}
