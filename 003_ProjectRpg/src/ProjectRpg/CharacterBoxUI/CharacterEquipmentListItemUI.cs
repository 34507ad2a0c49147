/*
 * Shows one unequipped-equipment entry in a scroll list. SetEquipmentInfo copies an
 * EquipmentInfo's UID, rank, strengthen level and rarity into properties, passes the info to the
 * slot UI, sets the new mark and stores the click callback. OnClickItemUI later hands the stored
 * UID back through that callback. Initialize hides every mark, and closing drops the callback so a
 * closed item stops reporting clicks.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg.CharacterBoxUI
{
    public class CharacterEquipmentListItemUI : BaseUI
    {
        #region 이벤트 함수
        public void OnClickItemUI()
        {
            // 액션 실행
            if (OnActionClickItemUI != null)
            {
                // Passes the UID copied in by SetEquipmentInfo; after ResetUI it is -1.
                OnActionClickItemUI(UID);
            }
        }
        #endregion


        #region 멤버 변수
        [SerializeField]
        private EquipmentInfoBaseSlotUI m_slotUI = null;

        // 타겟 마크
        [SerializeField]
        private GameObject m_targetMarkObject = null;

        // 선택 마크
        [SerializeField]
        private GameObject m_selectMark = null;

        // 새 장비 마크
        [SerializeField]
        private GameObject m_newMark = null;
        #endregion

        #region 프로퍼티
        public long UID { get; private set; }
        public int Rank { get; private set; }
        public int Strengthen { get; private set; }
        public RarityType Rarity { get; private set; }
        public bool IsSelect { get; private set; }
        /// <summary>
        /// Reads the mark object's own active flag rather than a cached bool, so it reflects
        /// whatever EnableTargetMark last set.
        /// </summary>
        public bool IsEnableTargetMark { get { return m_targetMarkObject.activeSelf; } }
        #endregion

        #region 콜백 이벤트
        public event System.Action<long> OnActionClickItemUI = null;
        #endregion


        #region BaseUI UI 메서드
        public override void Initialize()
        {
            base.Initialize();

            // 슬롯 UI 초기화
            m_slotUI.Initialize();

            // 각종 마크 비활성화
            m_targetMarkObject.SetActive(false);
            Select(false);
            m_newMark.SetActive(false);
        }

        public void ResetUI()
        {
            // -1 marks an item that holds no equipment.
            UID = -1;
            Rank = 0;
            Strengthen = 0;
            Rarity = RarityType.None;

            // 슬롯 UI 초기화
            m_slotUI.ResetUI();

            // 각종 마크 비활성화
            Select(false);
        }

        /// <summary>
        /// Assigning replaces the whole handler list with the given delegate instead of adding to
        /// it, and the selection mark is always cleared, so a reused item never keeps the previous
        /// entry's selected state.
        /// </summary>
        public void SetEquipmentInfo(EquipmentInfo equipmentInfo, bool isNew, System.Action<long> onActionClickItemUI)
        {
            // A null info empties the item and keeps the old callback, since the return comes
            // before the callback assignment.
            if (equipmentInfo == null)
            {
                ResetUI();
                return;
            }

            UID = equipmentInfo.UID;
            Rank = equipmentInfo.Rank;
            Strengthen = equipmentInfo.StrengthenLevel;
            Rarity = equipmentInfo.Rarity;

            // 슬롯 설정
            m_slotUI.SetEquipmentInfo(equipmentInfo, null);

            // 각종 마크 설정
            RefreshNewMark(isNew);

            // 콜백 초기화
            OnActionClickItemUI = onActionClickItemUI;

            // 선택 상태 초기화
            Select(false);
        }
        #endregion

        public void Select(bool isSelect)
        {
            IsSelect = isSelect;
            m_selectMark.SetActive(IsSelect);
        }

        public void RefreshNewMark(bool isNew)
        {
            m_newMark.SetActive(isNew);
        }

        public void EnableTargetMark(bool isEnable)
        {
            m_targetMarkObject.SetActive(isEnable);
        }



        #region BaseUI 업데이트 메서드
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            // Cleared before the slot closes so no later click on this item reaches the old list.
            OnActionClickItemUI = null;

            m_slotUI.CloseUI();
        }
        #endregion
    }
}
