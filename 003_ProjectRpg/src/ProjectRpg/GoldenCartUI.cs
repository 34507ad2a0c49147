/*
 * Drives the golden cart shop popup: it shows the player's gold and cash, the cart slot list, the
 * detail panel and price of the chosen slot, and a countdown to the next cart. On the first real
 * open it asks GoldenCartManager for the cart list, and it keeps the slot list hidden until the
 * manager raises its refresh-time event. Events from PlayerInfo and GoldenCartManager, hooked in
 * OnChainActions, redraw the popup after refresh, buy and slot-open replies. Slot clicks from the
 * list come back through SelectSlot. m_selectIdx is the only selection state, with -1 meaning no
 * product is shown, and Update runs the countdown only while m_isNeedUpdate is set.
 */
namespace ProjectRpg
{
    using Protocol;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class GoldenCartUI : PopupBaseUI
    {
        /// <summary>
        /// 가지고 있는 골드
        /// </summary>
        [SerializeField]
        private Text m_curGoldText;

        /// <summary>
        /// 가지고 있는 캐쉬
        /// </summary>
        [SerializeField]
        private Text m_curCashText;

        /// <summary>
        /// 다음 카트 제공까지 남는 시간
        /// </summary>
        [SerializeField]
        private Text m_nextCartTime;

        /// <summary>
        /// 카트 새로고침 비용 텍스트
        /// </summary>
        [SerializeField]
        private Text m_nextCartCostText;

        /// <summary>
        /// 구매 비용 재화 아이콘
        /// </summary>
        [SerializeField]
        private RawImage m_costIcon;

        /// <summary>
        /// 구매 비용 텍스트
        /// </summary>
        [SerializeField]
        private Text m_costValueText;

        /// <summary>
        /// 골든카트 장비 상품 정보
        /// </summary>
        [SerializeField]
        private EquipmentInfoBaseUI m_goldenCartEquipInfoUI = null;

        /// <summary>
        /// 골든카트 캐릭터 상품 정보
        /// </summary>
        [SerializeField]
        private CharacterInfoBaseUI m_goldenCartChrInfoUI = null;

        /// <summary>
        /// 골든카트 아이템 상품 정보
        /// </summary>
        [SerializeField]
        private GoldenCartItemInfoUI m_goldenCartItemInfoUI = null;

        /// <summary>
        /// 구매 버튼
        /// </summary>
        [SerializeField]
        private Button m_buyBtn;

        /// <summary>
        /// 골든카트 상품 목록
        /// </summary>
        [SerializeField]
        private GoldenCartListUI m_goldenCartListUI = null;

        /// <summary>
        /// 선택된 아이템의 Idx
        /// </summary>
        private int m_selectIdx;

        /// <summary>
        /// 남은 시간 계산이 필요한지
        /// </summary>
        private bool m_isNeedUpdate;

        /// <summary>
        /// Holds the last remaining time that Update read from GoldenCartManager; Update compares
        /// it with TimeSpan.Zero to detect the refresh deadline.
        /// </summary>
        private TimeSpan m_remainTime;

        /// <summary>
        /// Gold and cash texts are filled from PlayerInfo on every initialize, because later
        /// changes reach this popup only through the events hooked in OnChainActions.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            SetCurGold(Singleton<PlayerInfo>.Instance.Gold);
            SetCurCash(Singleton<PlayerInfo>.Instance.Cash);
            m_goldenCartListUI.Initialize();
            // On the first load the selection is cleared and the detail panels and buy button are
            // hidden; the slot list stays hidden until CheckSelectSlot shows it. The refresh cost
            // is the NextGoldenCartRubyCost constant shown with group separators, e.g. 1500
            // becomes 1,500 under an English culture.
            if (m_isFirstLoad)
            {
                m_selectIdx = -1;
                DeactiveContents();
                m_goldenCartListUI.SetActive(false);
                m_nextCartCostText.text = string.Format("{0:N0}", Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.NextGoldenCartRubyCost));
            }
        }

        /// <summary>
        /// UI열린 이후
        /// </summary>
        protected override void OnCompleteOpenUI()
        {
            base.OnCompleteOpenUI();
            // The list is requested only on a first open that is not a preload. A false return
            // from ReqGoldenCartList shows the server connection error dialog instead.
            if (!m_isPreloadUI && m_isFirstLoad)
            {
                bool isSucceed = Singleton<GoldenCartManager>.Instance.ReqGoldenCartList();
                if (!isSucceed)
                {
                    UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupServerConnectionError));
                }
            }
        }

        protected override void OnEventBackButton()
        {
            // Back closes the popup by destroying it directly.
            DestroyUI();
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            // Closes the slot list together with this popup.
            m_goldenCartListUI.CloseUI();
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();
            // Every handler added here is removed in OnUnchainActions; otherwise the singletons
            // would keep references into a destroyed popup.
            Singleton<PlayerInfo>.Instance.OnActionSetGold += SetCurGold;
            Singleton<PlayerInfo>.Instance.OnActionSetCash += SetCurCash;
            Singleton<GoldenCartManager>.Instance.OnActionRefreshGoldenCartProduct += RefreshGoldenCartProduct;
            Singleton<GoldenCartManager>.Instance.OnActionRefreshGoldenCartRefreshTime += RefreshGoldenCartRefreshTime;
            Singleton<GoldenCartManager>.Instance.OnActionBuyGoldenCartProduct += BuyGoldenCartProduct;
            Singleton<GoldenCartManager>.Instance.OnActionOpenGoldenCartProduct += OpenGoldenCartProduct;
            m_goldenCartListUI.OnActionSelectSlot += SelectSlot;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();
            // Unsubscribing from a singleton is skipped while the application is quitting, so its
            // Instance is not touched during shutdown. The list's slot event is removed in every
            // case.
            if (!Singleton<PlayerInfo>.IsApplicationIsQuitting)
            {
                Singleton<PlayerInfo>.Instance.OnActionSetGold -= SetCurGold;
                Singleton<PlayerInfo>.Instance.OnActionSetCash -= SetCurCash;
            }
            if (!Singleton<GoldenCartManager>.IsApplicationIsQuitting)
            {
                Singleton<GoldenCartManager>.Instance.OnActionRefreshGoldenCartProduct -= RefreshGoldenCartProduct;
                Singleton<GoldenCartManager>.Instance.OnActionRefreshGoldenCartRefreshTime -= RefreshGoldenCartRefreshTime;
                Singleton<GoldenCartManager>.Instance.OnActionBuyGoldenCartProduct -= BuyGoldenCartProduct;
                Singleton<GoldenCartManager>.Instance.OnActionOpenGoldenCartProduct -= OpenGoldenCartProduct;
            }
            m_goldenCartListUI.OnActionSelectSlot -= SelectSlot;
        }

        private void SetCurGold(int gold)
        {
            // Called from Initialize and from PlayerInfo.OnActionSetGold; for example 25000 shows
            // as 25,000 under an English culture.
            m_curGoldText.text = string.Format("{0:N0}", gold);
        }

        private void SetCurCash(int cash)
        {
            m_curCashText.text = string.Format("{0:N0}", cash);
        }

        private void RefreshGoldenCartProduct(int slotNum)
        {
            // The list row is redrawn first. The detail panel is rebuilt only when the changed
            // slot is the one being shown, so a refresh of another slot leaves the current view
            // alone.
            m_goldenCartListUI.RefreshItemData(slotNum);
            if (slotNum == m_selectIdx)
            {
                // 현재 보고있던 정보 새로고침
                SelectSlot(slotNum);
            }
        }

        private void RefreshGoldenCartRefreshTime()
        {
            // Starts the countdown in Update and clears the first-load flag, so a later
            // OnCompleteOpenUI does not request the list again. CheckSelectSlot then makes the
            // list visible.
            m_isNeedUpdate = true;
            m_isFirstLoad = false;
            CheckSelectSlot();
        }

        private void BuyGoldenCartProduct()
        {
            // The selection is checked again after a purchase, because the bought slot may no
            // longer be open.
            CheckSelectSlot();
        }

        /// <summary>
        /// 선택했던 슬롯이 여전히 오픈상태인지 확인
        /// </summary>
        private void CheckSelectSlot()
        {
            // A non-negative slot from the manager is selected in the list. A negative one
            // deselects the previous slot, hides the detail panels and buy button, and resets
            // m_selectIdx to -1. The list is shown in both cases.
            int openedSlotNum = Singleton<GoldenCartManager>.Instance.GetOpenedProductSlot();
            if (openedSlotNum >= 0)
            {
                m_goldenCartListUI.SelectItem(openedSlotNum);
            }
            else
            {
                m_goldenCartListUI.SelectItem(m_selectIdx, false);
                DeactiveContents();
                m_selectIdx = -1;
            }
            m_goldenCartListUI.SetActive(true);
        }

        private void DeactiveContents()
        {
            // Hides the buy button and all three detail panels, so no product is shown.
            m_buyBtn.gameObject.SetActive(false);
            m_goldenCartChrInfoUI.SetActive(false);
            m_goldenCartEquipInfoUI.SetActive(false);
            m_goldenCartItemInfoUI.SetActive(false);
        }

        private void OpenGoldenCartProduct(int slotNum)
        {
            // Runs after a slot-open reply: a valid slot is selected in the list; otherwise the
            // highlight goes back to the previously selected slot.
            if (slotNum >= 0)
            {
                m_goldenCartListUI.SelectItem(slotNum);
            }
            else
            {
                m_goldenCartListUI.SelectItem(m_selectIdx, false);
            }
        }

        /// <summary>
        /// 슬롯 클릭
        /// </summary>
        private void SelectSlot(int slotNum)
        {
            // Unknown slots are ignored, and the current view and selection stay as they are.
            GoldenCartProductInfo productInfo = Singleton<GoldenCartManager>.Instance.GetCartProductInfo(slotNum);
            if (productInfo == null)
            {
                return;
            }

            // Only an Open slot becomes the selection; its detail panel, currency icon and price
            // are shown, and m_selectIdx takes the slot number. For example, clicking open slot 2
            // with Price 3000 shows 3,000 beside the PriceType icon and sets m_selectIdx to 2.
            if (productInfo.ProductState == GoldenCartProductInfo.GoldenCartProductState.Open)
            {
                SetProductInfo(productInfo);
                m_costIcon.texture = Singleton<GameData>.Instance.GetItemIcon(productInfo.PriceType);
                m_costValueText.text = string.Format("{0:N0}", productInfo.Price);
                m_selectIdx = slotNum;
            }
            else if (productInfo.ProductState == GoldenCartProductInfo.GoldenCartProductState.Lock)
            {
                // 잠겨있는 슬롯 클릭 시 캐쉬 요구 UI 생성
                m_goldenCartListUI.SelectItem(m_selectIdx, true);
                // A locked slot never becomes the selection. The list highlight is put back on
                // m_selectIdx, and a pay popup offers to open the slot for its PriceType and
                // Price. Confirming sends ReqOpenGoldenCartProduct with the captured slotNum, and
                // cancelling restores the highlight again.
                CommonPayUI commonPayUI = UIManager.Instance.LoadUI<CommonPayUI>();
                string title = Singleton<GameData>.Instance.GetString(StringID.UiPopupGoldenCartSlotOpenTitle);
                string okText = Singleton<GameData>.Instance.GetString(StringID.UiPopupGoldenCartLockOpenText);
                string payDesc = Singleton<GameData>.Instance.GetString(StringID.UiPopupGoldenCartLockDescText);
                commonPayUI.SetUp(title, okText, payDesc, productInfo.PriceType, productInfo.Price, () =>
                {
                    ReqOpenGoldenCartProduct(slotNum);
                }, CancelOpenGoldenCartProduct);
            }
        }

        private void ReqOpenGoldenCartProduct(int slotNum)
        {
            Singleton<GoldenCartManager>.Instance.ReqOpenGoldenCartProduct(slotNum);
        }

        private void CancelOpenGoldenCartProduct()
        {
            m_goldenCartListUI.SelectItem(m_selectIdx, true);
        }

        /// <summary>
        /// 슬롯의 물품 종류에 따라서 정보 다르게 생성
        /// </summary>
        private void SetProductInfo(GoldenCartProductInfo info)
        {
            // All three panels are hidden first, so only the panel for the current ItemType stays
            // visible when the view switches between products of different kinds.
            m_goldenCartChrInfoUI.SetActive(false);
            m_goldenCartEquipInfoUI.SetActive(false);
            m_goldenCartItemInfoUI.SetActive(false);

            // For characters the ItemId is read as a ChrID, and equipment uses the attached
            // EquipmentInfo. Every other item type goes to the generic item panel with its type
            // and id.
            switch (info.ItemType)
            {
                case ItemType.Character:
                    SetCharacterInfo((ChrID)info.ItemId);
                    break;
                case ItemType.Equipment:
                    SetEquipInfo(info.EquipmentInfo);
                    break;
                default:
                    SetItemInfo(info.ItemType, info.ItemId);
                    break;
            }
        }

        private void SetCharacterInfo(ChrID chrID)
        {
            m_goldenCartChrInfoUI.SetActive(true);
            // Gives the character view this popup's root UI layer before it is set up.
            m_goldenCartChrInfoUI.SetUiLayer(GetRootUILayer());
            m_goldenCartChrInfoUI.Setup(chrID);
            m_buyBtn.gameObject.SetActive(true);
        }

        private void SetEquipInfo(EquipmentInfo equipmentInfo)
        {
            m_goldenCartEquipInfoUI.SetActive(true);
            m_goldenCartEquipInfoUI.SetEquipmentInfo(equipmentInfo);
            m_buyBtn.gameObject.SetActive(true);
        }

        private void SetItemInfo(ItemType itemType, int itemId)
        {
            m_goldenCartItemInfoUI.gameObject.SetActive(true);
            m_goldenCartItemInfoUI.Setup(itemType, itemId);
            m_buyBtn.gameObject.SetActive(true);
        }

        /// <summary>
        /// 카트 새로고침버튼 클릭
        /// </summary>
        public void OnClickRefreshGoldenCartProduct()
        {
            // The refresh request is sent only from the system dialog's confirm callback.
            UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGoldenCartListRenewalCash), () =>
            {
                Singleton<GoldenCartManager>.Instance.ReqRefreshGoldenCartShop();
            });
        }

        /// <summary>
        /// 아이템 구매버튼 클릭
        /// </summary>
        public void OnClickBuyCartProduct()
        {
            // Works on m_selectIdx, so it does nothing when the manager has no product info for
            // that slot.
            GoldenCartProductInfo productInfo = Singleton<GoldenCartManager>.Instance.GetCartProductInfo(m_selectIdx);
            if (productInfo == null)
            {
                return;
            }

            // 장비 전체 칸 수 확인
            if (productInfo.ItemType == ItemType.Equipment && Singleton<EquipmentController>.Instance.IsFull)
            {
                // Equipment can't be bought while the equipment inventory is full. Confirming the
                // dialog opens the character box on its equipment tab and destroys this popup, and
                // no purchase is requested.
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupEquipmentMaxKeepSelling), () =>
                {
                    UIManager.Instance.OpenCharacterBoxUI(CharacterBoxUI.BoxState.Equipment);
                    DestroyUI();
                });
                return;
            }

            // Nothing in the view changes here; redraws come from the manager events hooked in
            // OnChainActions.
            Singleton<GoldenCartManager>.Instance.ReqBuyGoldenCartProduct(m_selectIdx);
        }

        private void Update()
        {
            // The countdown runs only after RefreshGoldenCartRefreshTime has set m_isNeedUpdate.
            if (!m_isNeedUpdate)
            {
                return;
            }

            m_remainTime = Singleton<GoldenCartManager>.Instance.GetRemainRefreshTimeSpan();
            // Shows the hour, minute and second parts, each as two digits; 1 h 5 min 9 s gives (01
            // : 05 : 09).
            m_nextCartTime.text = string.Format("({0:D2} : {1:D2} : {2:D2})", m_remainTime.Hours, m_remainTime.Minutes, m_remainTime.Seconds);
            // When the time reaches zero the countdown stops and the list is requested again. Only
            // RefreshGoldenCartRefreshTime sets m_isNeedUpdate back to true.
            if (m_remainTime <= TimeSpan.Zero)
            {
                // 타임아웃
                m_isNeedUpdate = false;
                Singleton<GoldenCartManager>.Instance.ReqGoldenCartList();
            }
        }
    }
}
