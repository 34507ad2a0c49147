/*
 * Event popup for one package that shows its event period from the IDGrowth notice and the
 * remaining purchase count of its first product. Initialize fills both labels and hides the check
 * box. SetStartMode shows the check box unchecked, OnClickCheckMark toggles the mark, and
 * OnWillBeClosed stores the result under GrowthPackage. RefreshPurchaseInfo runs the base refresh
 * first and then updates the remaining count.
 */
using UnityEngine;
using UnityEngine.UI;


namespace ProjectRpg
{
    public class EventPopupUIGrowth : EventPopupBaseUI
    {
        //============================================================
        #region << Fields >>
        [SerializeField]
        Text m_term;
        [SerializeField]
        Text m_remainCount;
        [SerializeField]
        GameObject m_checkObject;
        [SerializeField]
        GameObject m_checkMark;
        //============================================================
        #endregion << Fields >> 
        #region << Initialize & Finalize >>
        public override void Initialize()
        {
            base.Initialize();

            RefreshRemainCount();
            RefreshTerm();

            // The check box starts hidden, so the save on close only happens after SetStartMode.
            m_checkObject.SetActive(false);
            m_checkMark.SetActive(false);
        }

        public void SetStartMode()
        {
            m_checkObject.SetActive(true);
            m_checkMark.SetActive(false);
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            if (m_checkObject.activeSelf == true)
            {
                // 0 is stored when the mark is off. When the mark is on, the server's day of year
                // is stored, e.g. 1 on January 1.
                int time = 0;
                if (m_checkMark.activeSelf == true)
                {
                    time = Singleton<ServerTime>.Instance.CurServerTime.DayOfYear;
                }
                Singleton<GameOptionInfo>.Instance.NoticePopupInfo.SetAndSaveNoticePopupInfo(ShopEventDataID.GrowthPackage, time);
            }
        }
        #endregion << Initialize & Finalize >>
        #region << Refresh & Refresh UI >>
        protected override void RefreshPurchaseInfo()
        {
            base.RefreshPurchaseInfo();

            RefreshRemainCount();
        }

        void RefreshTerm()
        {
            EventNoticeInfo noticeInfo = Singleton<GameEventManager>.Instance.GetEventNoticeInfo((int)EventPopupID.IDGrowth);
            if (noticeInfo == null)
            {
                return;
            }
            // Shows month/day pairs without year or padding, e.g. "4/2 ~ 4/30". A null notice
            // leaves the label untouched.
            m_term.text = string.Format("{0}/{1} ~ {2}/{3}", noticeInfo.StartTime.Month, noticeInfo.StartTime.Day, noticeInfo.EndTime.Month, noticeInfo.EndTime.Day);
        }

        void RefreshRemainCount()
        {
            // Depends on the first product UI only, so at least one must be assigned. No matching
            // shop item means the count label is not updated.
            ShopItemInfo shopItemInfo = Singleton<ShopManager>.Instance.GetShopItem((int)m_EventPopupProductUIs[0].ShopDataID);
            if (shopItemInfo == null)
            {
                return;
            }
            m_remainCount.text = string.Format("{0}", shopItemInfo.RemainCount);
        }
        #endregion << Refresh & Refresh UI >>
        #region << Callback events >>
        public void OnClickCheckMark()
        {
            m_checkMark.SetActive(m_checkMark.activeSelf == false);
        }
        #endregion << Callback events >>
    }
}
