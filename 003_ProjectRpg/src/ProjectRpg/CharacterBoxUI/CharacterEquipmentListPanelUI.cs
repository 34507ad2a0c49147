using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg.CharacterBoxUI
{
    /// <summary>
    /// Switches between the category menu and the equipment list, and forwards equip, unequip,
    /// upgrade and sell changes to whichever of them needs refreshing.
    /// </summary>
    public class CharacterEquipmentListPanelUI : BaseUI
    {
        public enum UiMode
        {
            Category,   // 카테고리 매뉴
            List,       // 장비 목록
        }

        public enum CategoryType
        {
            Equip,  // 장비 타입
            Set,    // 세트 아이템
        }


        #region 이벤트 함수
        public void OnToggleChangedCategoryEquip(bool isOn)
        {
            if (isOn)
                SetChangedCategory(CategoryType.Equip);
        }

        public void OnToggleChangedCategorySet(bool isOn)
        {
            if (isOn)
                SetChangedCategory(CategoryType.Set);
        }

        public void OnClickListBackButton()
        {
            SetChangeUiMode(UiMode.Category);
        }

        /// <summary>
        /// The second check lets a repeat click on the slot already being listed skip a full list
        /// rebuild.
        /// </summary>
        public void OnEventEquipmentSlotUI(EquipType equipType)
        {
            // 카테고리가 장비 타입일 때만 처리
            if (CurCategory != CategoryType.Equip)
                return;

            // 현재 선택 상태와 동일함
            if ((Mode == UiMode.List) && CurCategory == CategoryType.Equip && CurEquipType == equipType)
                return;

            SelectEquipTypeList(equipType);
        }

        private void OnEventEquipmentListItemUI(long equipmentUid)
        {
            // 액션 실행
            if (OnActionClickListItem != null)
            {
                OnActionClickListItem(equipmentUid);
            }
        }

        /// <summary>
        /// Unlike the slot handler, this always rebuilds even if the same type is already listed.
        /// </summary>
        private void OnEventSelectEquipTypeCategory(EquipType equipType)
        {
            // 카테고리가 장비 타입일 때만 처리
            if (CurCategory != CategoryType.Equip)
                return;

            SelectEquipTypeList(equipType);
        }

        private void OnEventSelectSetItemCategory(SetItemID setItemID)
        {
            // 카테고리가 세트 아이템일 때만 처리
            if (CurCategory != CategoryType.Set)
                return;

            SelectSetItemList(setItemID);
        }
        #endregion


        #region 멤버 변수
        // 장비 목록 UI
        [SerializeField]
        private CharacterEquipmentListUI m_equipmentListUI = null;

        // 장비 카테고리 메뉴 UI
        [SerializeField]
        private CharacterEquipmentCategoryPanelUI m_categoryPanelUI = null;

        [SerializeField]
        private Toggle[] m_categoryToggles = null;

        [SerializeField]
        private Button m_listBackButton = null;
        #endregion

        #region 프로퍼티
        public UiMode Mode { get; private set; }
        public CategoryType CurCategory { get; private set; }   // 카테고리
        public EquipType CurEquipType { get; private set; }     // 선택된 장비 타입
        public SetItemID CurSetItemID { get; private set; }     // 선택된 세트 아이템
        #endregion

        #region 콜백 이벤트
        public event System.Action<long> OnActionClickListItem = null;
        #endregion


        #region BaseUI UI 메서드
        public override void Initialize()
        {
            base.Initialize();

            m_equipmentListUI.Initialize();
            m_categoryPanelUI.Initialize();
        }
        #endregion

        /// <summary>
        /// The first toggle is assumed to be the Equip category; setting isOn raises
        /// OnToggleChangedCategoryEquip, while an already-on toggle raises nothing, so the category
        /// is applied by hand with isInit to force the panel update.
        /// </summary>
        public void SetupUI()
        {
            // 카테고리 메뉴 UI
            SetChangeUiMode(UiMode.Category, true);

            // 초기 카테고리 설정
            var toggle = m_categoryToggles[0];
            if (!toggle.isOn)
            {
                toggle.isOn = true;
            }
            else
            {
                // 이미 켜져 있다면 수동으로 변경
                SetChangedCategory(CategoryType.Equip, true);
            }

            // 카테고리 갱신
            m_categoryPanelUI.RefreshAllEquipmentTypeCountTexts();
            m_categoryPanelUI.RefreshAllSetItemCountTexts();
            m_categoryPanelUI.RefreshAllNewMark();
        }

        /// <summary>
        /// Counts are refreshed even while the category menu is showing, so they are correct when
        /// the player returns to it.
        /// </summary>
        public void OnEquipItem(EquipmentInfo equipmentInfo)
        {
            // 장착 정보가 변화되었을 때 UI 처리 이벤트 메서드
            // 카테고리의 개수 갱신
            m_categoryPanelUI.RefreshEquipmentTypeCountText(equipmentInfo.Type);
            // Only set items carry a meaningful SetItemID, so only they update a set count.
            if (equipmentInfo.IsSetItem)
                m_categoryPanelUI.RefreshSetItemCountText(equipmentInfo.Data.SetItemID);

            // 장비 목록을 보고 있는 중이 아니라면 갱신할 리스트가 없음
            if (Mode != UiMode.List)
                return;

            // 장착한 장비 타입이 현재 보고 있는 장비 타입 목록인지 구분
            if ((CurCategory == CategoryType.Equip && CurEquipType == equipmentInfo.Type)
                || (CurCategory == CategoryType.Set && CurSetItemID == equipmentInfo.Data.SetItemID))
            {
                m_equipmentListUI.OnEquipItem(equipmentInfo);
            }
        }

        public void OnUnequipItem(EquipmentInfo equipmentInfo)
        {
            // 장착 정보가 변화되었을 때 UI 처리 이벤트 메서드
            // 카테고리의 개수 갱신
            m_categoryPanelUI.RefreshEquipmentTypeCountText(equipmentInfo.Type);
            if (equipmentInfo.IsSetItem)
                m_categoryPanelUI.RefreshSetItemCountText(equipmentInfo.Data.SetItemID);

            // 장비 목록을 보고 있는 중이 아니라면 갱신할 리스트가 없음
            if (Mode != UiMode.List)
                return;

            // 장착한 장비 타입이 현재 보고 있는 장비 타입 목록인지 구분
            if ((CurCategory == CategoryType.Equip && CurEquipType == equipmentInfo.Type)
                || (CurCategory == CategoryType.Set && CurSetItemID == equipmentInfo.Data.SetItemID))
            {
                m_equipmentListUI.OnUnequipItem(equipmentInfo);
            }
        }

        public void OnEquipmentStrengthen(EquipmentInfo equipmentInfo)
        {
            // 장비 강화 정보가 변화되었을 때 UI 처리 이벤트 메서드
            // 장비 목록을 보고 있는 중이 아니라면 갱신할 리스트가 없음
            if (Mode != UiMode.List)
                return;

            // 장착한 장비 타입이 현재 보고 있는 장비 타입 목록인지 구분
            if ((CurCategory == CategoryType.Equip && CurEquipType == equipmentInfo.Type)
                || (CurCategory == CategoryType.Set && CurSetItemID == equipmentInfo.Data.SetItemID))
            {
                m_equipmentListUI.OnEquipmentStrengthen(equipmentInfo);
            }
        }

        /// <summary>
        /// Sold items may span several types and sets, so every count is refreshed and the open
        /// list is rebuilt from the controller instead of removing UIDs one by one.
        /// </summary>
        public void OnResultEquipmentSell(List<long> sellEquipUidList)
        {
            // 갯수 갱신
            m_categoryPanelUI.RefreshAllEquipmentTypeCountTexts();
            m_categoryPanelUI.RefreshAllSetItemCountTexts();

            // 장비 목록 전체 갱신
            if (Mode == UiMode.List)
            {
                if (CurCategory == CategoryType.Equip)
                    SelectEquipTypeList(CurEquipType);
                else
                    SelectSetItemList(CurSetItemID);
            }
        }

        /// <summary>
        /// Expects a non-null equipmentInfo; the list row is updated only if that UID is currently
        /// shown.
        /// </summary>
        public void RefreshNewMark(EquipmentInfo equipmentInfo)
        {
            m_equipmentListUI.RefreshNewMark(equipmentInfo.UID);
            m_categoryPanelUI.RefreshNewMark(equipmentInfo);
        }

        public void EnableTargetMark(bool isEnable, long equipmentUid)
        {
            m_equipmentListUI.EnableTargetMark(isEnable, equipmentUid);
        }



        #region 내부 메서드
        /// <summary>
        /// isInit forces the active states to be applied even when Mode already equals mode, as on
        /// the first setup where the serialized objects may not match Mode.
        /// </summary>
        private void SetChangeUiMode(UiMode mode, bool isInit = false)
        {
            if (!isInit && Mode == mode)
                return;

            Mode = mode;

            // 카테고리 메뉴
            m_categoryPanelUI.SetActive(mode == UiMode.Category);

            // 장비 목록
            m_equipmentListUI.SetActive(mode == UiMode.List);
            m_listBackButton.gameObject.SetActive(mode == UiMode.List);
        }

        /// <summary>
        /// Changing category always returns to the category menu, even if the same category is
        /// picked again.
        /// </summary>
        private void SetChangedCategory(CategoryType category, bool isInit = false)
        {
            SetChangeUiMode(UiMode.Category, isInit);

            if (!isInit && CurCategory == category)
                return;

            CurCategory = category;

            // 카테고리 변경
            m_categoryPanelUI.SetCategory(CurCategory);
        }

        /// <summary>
        /// The mode is switched before Refresh so the list object is active when it starts filling
        /// its data.
        /// </summary>
        private void SelectEquipTypeList(EquipType equipType)
        {
            // 장비 리스트로 변경
            SetChangeUiMode(UiMode.List);

            CurEquipType = equipType;

            // 리스트 갱신
            m_equipmentListUI.Refresh(equipType);
        }
        private void SelectSetItemList(SetItemID setItemID)
        {
            // 장비 리스트로 변경
            SetChangeUiMode(UiMode.List);

            CurSetItemID = setItemID;

            // 리스트 갱신
            m_equipmentListUI.Refresh(setItemID);
        }
        #endregion



        #region BaseUI 업데이트 메서드
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            m_equipmentListUI.CloseUI();
            m_categoryPanelUI.CloseUI();
        }

        #endregion
        #region BaseUI 콜백 이벤트 재정의
        /// <summary>
        /// Handlers added here are removed in OnUnchainActions; keep the two lists identical or a
        /// handler fires twice or after close.
        /// </summary>
        protected override void OnChainActions()
        {
            base.OnChainActions();

            // 메서드 연결
            m_equipmentListUI.OnActionClickListItem += OnEventEquipmentListItemUI;
            m_categoryPanelUI.OnActionSelectEquipType += OnEventSelectEquipTypeCategory;
            m_categoryPanelUI.OnActionSelectSetItem += OnEventSelectSetItemCategory;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            // 메서드 연결 해제
            m_equipmentListUI.OnActionClickListItem -= OnEventEquipmentListItemUI;
            m_categoryPanelUI.OnActionSelectEquipType -= OnEventSelectEquipTypeCategory;
            m_categoryPanelUI.OnActionSelectSetItem -= OnEventSelectSetItemCategory;
        }
        #endregion
    }
}
