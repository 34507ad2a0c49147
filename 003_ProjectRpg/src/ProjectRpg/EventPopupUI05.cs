/*
 * Event package popup that requires a set to be chosen before purchase and shows the remaining
 * count and the event term. In start mode it shows a "do not show again" toggle, and the toggle's
 * state is saved when the popup closes. In billing-sync mode, with an order id, the buy button
 * sends a billing-receive request carrying the chosen set instead of a normal purchase.
 */
namespace ProjectRpg
{
    using Protocol;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// 이벤트 팝업 UI.
    /// </summary>
    public class EventPopupUI05 : EventPopupBaseUI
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
        /// <summary>
        /// 세트 선택 버튼 이름.
        /// </summary>
        [SerializeField]
        private Text m_setBtnName;
        /// <summary>
        /// 다시보지 않기 체크오브젝트
        /// </summary>
        [SerializeField]
        private GameObject m_checkObject;

        /// <summary>
        /// 다시보지 않기 마크 오브젝트
        /// </summary>
        [SerializeField]
        private GameObject m_checkMark;

        /// <summary>
        /// 빌링으로 들어왔는지 여부.
        /// </summary>
        private bool m_isBillingSync;

        /// <summary>
        /// Order id given by SetBillingSync and sent with the billing-receive request.
        /// </summary>
        private string m_orderId;

        public override void Initialize()
        {
            base.Initialize();

            RefreshRemainCount();
            RefreshTerm();

            // Each initialization returns to normal purchase mode with the default set button
            // label.
            m_isBillingSync = false;
            m_setBtnName.text = Singleton<GameData>.Instance.GetString(StringID.ProductDescLuxuryEqiupmentPackage03);

            //시작시에는 항상 꺼줘야하고
            m_checkObject.SetActive(false);
            m_checkMark.SetActive(false);
        }

        /// <summary>
        /// 메인 화면에서 시작하면 체크마크를 활성화 해준다.
        /// </summary>
        public void SetStartMode()
        {
            m_checkObject.SetActive(true);
            m_checkMark.SetActive(false);
        }

        /// <summary>
        /// 빌링 싱크로 시작시 동작.
        /// </summary>
        public void SetBillingSync(string orderId)
        {
            m_isBillingSync = true;
            // Only the first product entry is switched to billing-sync mode.
            if (m_EventPopupProductUIs.Length > 0)
            {
                m_EventPopupProductUIs[0].SetBillingSync();
            }

            m_orderId = orderId;
        }

        /// <summary>
        /// 닫혀지기 직전.
        /// </summary>
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            // The toggle is saved only when it is visible, which SetStartMode arranges. A checked
            // mark saves the current server day of year and an unchecked one saves 0.
            if (m_checkObject.activeSelf)
            {
                var checkValue = 0;
                if (m_checkMark.activeSelf)
                {
                    checkValue = Singleton<ServerTime>.Instance.CurServerTime.DayOfYear;
                }

                Singleton<GameOptionInfo>.Instance.NoticePopupInfo.SetAndSaveNoticePopupInfo(ShopEventDataID.EquipmentPackage, checkValue);
            }
        }

        protected override void RefreshPurchaseInfo()
        {
            base.RefreshPurchaseInfo();

            RefreshRemainCount();
            RefreshTerm();
        }

        protected override void OnClickBuyProduct(ShopDataID shopDataID, string moneyValue)
        {
            // A choice id of 0 is treated as no set chosen, and the purchase is blocked.
            if (Singleton<ShopManager>.Instance.ChoiceSetItemId == 0)
            {
                //선택한 세트 없음 다이얼로그.
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPakageSelectItem));
                return;
            }

            if (m_isBillingSync)
            {
                // The queued function reads the order id and the chosen set when it runs, and the
                // popup closes without waiting for the result.
                Singleton<GameRequest>.Instance.EnqueueRequest(() =>
                {
                    var req = new PkReqRecvBillingItem()
                    {
                        OrderId = m_orderId,
                        ChoiceSetItemId = Singleton<ShopManager>.Instance.ChoiceSetItemId
                    };

                    return Singleton<GameRequest>.Instance.RecvBillingItem(req);
                });

                DestroyUI();
            }
            else
            {
                base.OnClickBuyProduct(shopDataID, moneyValue);
            }
        }

        /// <summary>
        /// Stores the choice in the shop manager and updates the set button label.
        /// </summary>
        private void OnSelectSetItem(SetItemID setitemId)
        {
            Singleton<ShopManager>.Instance.SelectChoiceSetItemId((int)setitemId);

            bool isSelectedEquipmentPackage = false;

            // A None choice, or a set with no data, shows the default label.
            if (setitemId == SetItemID.None)
            {
                m_setBtnName.text = Singleton<GameData>.Instance.GetString(StringID.ProductDescLuxuryEqiupmentPackage03);
            }
            else
            {
                SetItemData setitemData = Singleton<GameData>.Instance.GetSetItemData(setitemId);
                if (setitemData == null)
                {
                    m_setBtnName.text = Singleton<GameData>.Instance.GetString(StringID.ProductDescLuxuryEqiupmentPackage03);
                }
                else
                {
                    m_setBtnName.text = Singleton<GameData>.Instance.GetString(setitemData.Name);
                    var equipmentPackageInfo = Singleton<ShopManager>.Instance.GetMarketItemInfo(ShopDataID.OHInappPkgEquipment);
                    if (equipmentPackageInfo == null)
                    {
                        isSelectedEquipmentPackage = false;
                    }
                    else
                    {
                        isSelectedEquipmentPackage = !equipmentPackageInfo.IsSoldOut;
                    }
                }
            }

        }

        /// <summary>
        /// Reads the first product entry; if no shop item is found, the text is left unchanged.
        /// </summary>
        private void RefreshRemainCount()
        {
            var shopInfo = Singleton<ShopManager>.Instance.GetShopItem((int)m_EventPopupProductUIs[0].ShopDataID);
            if (shopInfo == null)
            {
                return;
            }

            m_remainCount.text = string.Format("{0}", shopInfo.RemainCount);
        }

        /// <summary>
        /// Without notice info, the term text is left unchanged; otherwise it shows month/day
        /// pairs.
        /// </summary>
        private void RefreshTerm()
        {
            var eventNoticeInfo = Singleton<GameEventManager>.Instance.GetEventNoticeInfo((int)GameEventType.EventPopupUI05);
            if (eventNoticeInfo == null)
            {
                return;
            }

            m_term.text = string.Format("{0}/{1} ~ {2}/{3}",
                eventNoticeInfo.StartTime.Month,
                eventNoticeInfo.StartTime.Day,
                eventNoticeInfo.EndTime.Month,
                eventNoticeInfo.EndTime.Day);
        }

        /// <summary>
        /// 선택 세트 버튼 클릭시.
        /// </summary>
        public void OnClickSelectSetBtn()
        {
            // Each click opens a new choice popup, and its selection comes back through
            // OnSelectSetItem.
            var uiComp = UIManager.Instance.LoadUI<EventPopupChoiceSetUI>();

            uiComp.OnActionSelectSetItem += OnSelectSetItem;
        }

        /// <summary>
        /// 다시보지 않기 클릭
        /// </summary>
        public void OnClickCheckMark()
        {
            //꺼져있으면 켜고 그 반대면 꺼주고.
            m_checkMark.SetActive(!m_checkMark.activeSelf);
        }
    }
}
