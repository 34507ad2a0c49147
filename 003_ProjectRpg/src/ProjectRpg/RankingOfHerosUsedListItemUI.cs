/*
 * Holds a fixed row of hero usage ranking slots and relays clicks from them to a single callback.
 * The slot array comes from the inspector and its length is SlotCount; whoever owns the list fills
 * each slot with SetSlotUI or hides it with ClearSlotUI. Initialize and closing cascade to every
 * slot, and slot click events are hooked and unhooked along with this item's own actions.
 */
using UnityEngine;

namespace ProjectRpg
{
    public class RankingOfHerosUsedListItemUI : BaseUI
    {
        #region 인스펙터

        public int SlotCount
        {
            get { return m_slotUIs.Length; }
        }

        [SerializeField]
        private RankingOfHerosUsedSlotUI[] m_slotUIs;

        #endregion


        #region Private Method

        public override void Initialize()
        {
            base.Initialize();

            foreach (var slotUI in m_slotUIs) {
                slotUI.Initialize();
            }
        }

        /// <summary>
        /// Assigns rather than adds, so only the callback from the latest call is kept; it is
        /// cleared when the item closes.
        /// </summary>
        public void SetupUI(System.Action<ChrID> onActionTouchSlot)
        {
            OnActionEventHeroSlot = onActionTouchSlot;
        }

        /// <summary>
        /// Indices outside 0 to SlotCount minus 1 are logged through DalnoTix.LogError and ignored;
        /// for example, index 3 on a three-slot row is rejected. A valid slot is made visible
        /// before its data is set.
        /// </summary>
        public void SetSlotUI(int slotIndex, RankingOfHerosUsedUI.HerosUsedInfo info)
        {
            if (slotIndex < 0 || slotIndex >= SlotCount) {
                DalnoTix.LogError("failed RankingOfHerosUsedListItemUI set slot : invalid slot index(" + slotIndex + ")", true);
                return;
            }

            m_slotUIs[slotIndex].SetActive(true);
            m_slotUIs[slotIndex].SetHerosUsedInfo(info);
        }

        /// <summary>
        /// Follows the same bounds rule as SetSlotUI. A cleared slot is only hidden; its earlier
        /// data is not reset here.
        /// </summary>
        public void ClearSlotUI(int slotIndex)
        {
            if (slotIndex < 0 || slotIndex >= SlotCount) {
                DalnoTix.LogError(
                    "failed RankingOfHerosUsedListItemUI clear slot : invalid slot index(" + slotIndex + ")", true);
                return;
            }
            
            m_slotUIs[slotIndex].SetActive(false);
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            OnActionEventHeroSlot = null;

            foreach (var slotUI in m_slotUIs) {
                slotUI.CloseUI();
            }
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();

            // 캐릭터 슬롯 UI 선택
            foreach (var slotUI in m_slotUIs) {
                slotUI.OnActionClickSlot += OnEventSlotUI;
            }
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            // 캐릭터 슬롯 UI 선택
            foreach (var slotUI in m_slotUIs) {
                slotUI.OnActionClickSlot -= OnEventSlotUI;
            }
        }

        #endregion


        #region 이벤트 함수

        /// <summary>
        /// Clicks carrying ChrID.None are dropped, and so are clicks that arrive when no callback
        /// has been set.
        /// </summary>
        private void OnEventSlotUI(ChrID chrID)
        {
            if (chrID == ChrID.None) {
                return;
            }

            // 캐릭터 정보창 호출
            if (OnActionEventHeroSlot != null) {
                OnActionEventHeroSlot.Invoke(chrID);
            }
        }

        #endregion


        #region Event Methods

        private event System.Action<ChrID> OnActionEventHeroSlot;

        #endregion
    }
}
