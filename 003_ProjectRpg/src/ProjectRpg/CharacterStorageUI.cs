/*
 * Runs the character storage popup, with two CharacterStorageCustomListUI instances showing
 * inventory and storage side by side. The to-storage and to-inventory buttons ask CharacterStorage
 * to move the UIDs queued in those lists. Sort type and ascending flag are loaded from
 * GameListSortInfo in Initialize, pushed to both lists, and saved again whenever the user changes
 * them. The lists are built once opening completes without preload. After that the popup reacts to
 * the storage-update and slot-unlock events subscribed in OnChainActions, refreshing lists and
 * count texts. Closing clears every move list, so queued selections are discarded.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocol;

namespace ProjectRpg
{
    public class CharacterStorageUI : PopupBaseUI
    {
        public enum StorageSortType
        {
            Rank,
            Hero,
            Level,
            Elemental,
        }

        /* 클래스 변수 */

        bool IsWait { get; set; }
        bool m_isAscendingOrder = false;
        StorageSortType m_sortType;

        [SerializeField]
        GameObject m_descendingOrderMark = null;
        [SerializeField]
        GameObject m_ascendingOrderMark = null;
        [SerializeField]
        SimpleDropDownUI m_sortTypeDropDownUI;

        /* UI 변수 */

        [SerializeField]
        Button m_toStorageButton;

        [SerializeField]
        Button m_toInventoryButton;

        [SerializeField]
        CharacterStorageCustomListUI m_characterInventoryListUI;

        [SerializeField]
        CharacterStorageCustomListUI m_characterStorageListUI;

        [SerializeField]
        Text m_inventoryCountText;

        [SerializeField]
        Text m_storageCountText;

        #region Initialization

        public override void Initialize()
        {
            base.Initialize();

            // 정렬 정보 초기화
            m_sortType = (StorageSortType)GameListSortInfo.GetValue("CharacterStorageSortType");
            // Stored as 1 for ascending and 0 otherwise, the same encoding
            // OnClickChangeOrderTypeButton writes.
            m_isAscendingOrder = (GameListSortInfo.GetValue("CharacterStorageAscendingOrder") == 1);

            m_characterInventoryListUI.Initialize();
            m_characterInventoryListUI.SetAscendingOrder(m_isAscendingOrder);

            m_characterStorageListUI.Initialize();
            m_characterStorageListUI.SetAscendingOrder(m_isAscendingOrder);

            // The dropdown starts on the saved sort type as an int index, the same index that
            // OnEventChangeSortType casts back.
            m_sortTypeDropDownUI.Initialize((int)m_sortType);

            RefreshListOrderMark();
            RefreshCountText();
        }

        #endregion // Initialization

        #region UI Actions

        public void OnClickCloseButton()
        {
            // 처리중에는 창고를 닫지 못하게 한다
            if (IsWait)
            {
                return;
            }

            DestroyUI();
        }

        /// <summary>
        /// Flips the order, saves it and hands it to both lists, then resorts, because the
        /// comparers read the flag only while sorting.
        /// </summary>
        public void OnClickChangeOrderTypeButton()
        {
            m_isAscendingOrder = !m_isAscendingOrder;
            GameListSortInfo.SetInfo("CharacterStorageAscendingOrder", m_isAscendingOrder ? 1 : 0);

            // 리스트 오름차순 내림차순 설정
            m_characterInventoryListUI.SetAscendingOrder(m_isAscendingOrder);
            m_characterStorageListUI.SetAscendingOrder(m_isAscendingOrder);

            RefreshListSort();
        }

        /// <summary>
        /// Requests the move for everything queued toward storage; the lists change only when
        /// OnUpdateStorage receives a result.
        /// </summary>
        public void OnClickToStorageButton()
        {
            Singleton<GameCharacterManager>.Instance.CharacterStorage.ReqMoveTo(CharacterStorage.MoveToListType.Storage);
        }

        public void OnClickToInventoryButton()
        {
            Singleton<GameCharacterManager>.Instance.CharacterStorage.ReqMoveTo(CharacterStorage.MoveToListType.Inventory);
        }

        #endregion // UI Actions

        #region BaseUI, PopupBaseUI

        /// <summary>
        /// While m_isPreloadUI is true only the base step runs; the two lists are built here only
        /// on a real open.
        /// </summary>
        protected override void OnCompleteOpenUI()
        {
            base.OnCompleteOpenUI();

            // 프리로드가 완료된 후에만 하기 2단계 처리 로직을 수행
            if (m_isPreloadUI)
            {
                return;
            }

            // 인벤, 창고 리스트 박스 구축
            m_characterInventoryListUI.OpenUI();
            m_characterStorageListUI.OpenUI();
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();

            // 창고 관련 정보 업데이트
            Singleton<GameCharacterManager>.Instance.OnActionUpdateStorage += OnUpdateStorage;

            // 캐릭터 창고 슬롯 해금 이벤트 구독
            Singleton<GameCharacterManager>.Instance.OnActionResultUnlockCharacterStorageSlot += OnResultUnlockCharacterStorageSlot;

            m_sortTypeDropDownUI.OnActionChanged += OnEventChangeSortType;
        }

        /// <summary>
        /// The GameCharacterManager singleton is not touched while the application is quitting, but
        /// the dropdown handler is removed either way.
        /// </summary>
        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            // 창고 관련 정보 업데이트
            if (!GameCharacterManager.IsApplicationIsQuitting)
            {
                Singleton<GameCharacterManager>.Instance.OnActionUpdateStorage -= OnUpdateStorage;

                // 캐릭터 창고 슬롯 해금 이벤트 구독 해제
                Singleton<GameCharacterManager>.Instance.OnActionResultUnlockCharacterStorageSlot -= OnResultUnlockCharacterStorageSlot;
            }

            m_sortTypeDropDownUI.OnActionChanged -= OnEventChangeSortType;
        }

        /// <summary>
        /// Move lists are cleared only when not quitting, for the same reason as in
        /// OnUnchainActions; the lists and the dropdown menu are closed in every case.
        /// </summary>
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            // 창을 닫을 땐 이동 리스트를 정리해준다
            if (!GameCharacterManager.IsApplicationIsQuitting)
            {
                Singleton<GameCharacterManager>.Instance.CharacterStorage.ClearMoveToListAll();
            }

            m_characterInventoryListUI.CloseUI();
            m_characterStorageListUI.CloseUI();

            m_sortTypeDropDownUI.CloseDropDownMenu();
        }

        protected override void OnEventBackButton()
        {
            // 처리중에는 캐릭터 창고를 닫지 못하게 한다
            if (IsWait)
            {
                return;
            }

            DestroyUI();
        }

        #endregion // BaseUI, PopupBaseUI

        #region Event Actions

        /// <summary>
        /// On success the inventory list is refreshed with RemoveList and the storage list with
        /// AddList, which puts those UIDs first and highlights them; then the counts are redrawn.
        /// SHORT_OF_STORAGE only shows a dialog and leaves the lists as they are. Other result
        /// codes are ignored.
        /// </summary>
        void OnUpdateStorage(PkResUpdateCharacterStorage pkResUpdateCharacterStorage)
        {
            switch (pkResUpdateCharacterStorage.Result)
            {
                case PacketResultCode.NONE_ERROR:
                    {
                        // 인벤 리스트 정보 갱신
                        m_characterInventoryListUI.RefreshUI(pkResUpdateCharacterStorage.RemoveList);

                        // 창고 리스트 정보 갱신
                        m_characterStorageListUI.RefreshUI(pkResUpdateCharacterStorage.AddList);

                        RefreshCountText();
                    }
                    break;
                case PacketResultCode.SHORT_OF_STORAGE:
                    {
                        // 창고 공간이 부족합니다
                        UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiCharacterStorageAlertDesc03));
                    }
                    break;
            }
        }

        /// <summary>
        /// Failed unlocks are ignored. On success the counts are redrawn, and the storage list
        /// drops its extend-slot row once the maximum is reached.
        /// </summary>
        void OnResultUnlockCharacterStorageSlot(PacketResultCode result, int slotNum)
        {
            if (result == PacketResultCode.NONE_ERROR)
            {
                // 슬롯 개수 갱신
                RefreshCountText();

                // 창고 리스트 갱신 - 해금이 끝났으면 슬롯확장 버튼을 없앤다
                m_characterStorageListUI.UnLockStorageSlot();
            }
        }
        #endregion // Event Actions

        #region Actions

        /// <summary>
        /// Shows count/unlocked for each side; for example, 12 characters in 30 unlocked inventory
        /// slots reads "12/30".
        /// </summary>
        void RefreshCountText()
        {
            m_inventoryCountText.text = string.Format("{0}/{1}", Singleton<GameCharacterManager>.Instance.InventoryCharacterCount, Singleton<GameCharacterManager>.Instance.UnlockInventorySlotCount);
            m_storageCountText.text = string.Format("{0}/{1}", Singleton<GameCharacterManager>.Instance.CharacterStorage.CharacterCount, Singleton<GameCharacterManager>.Instance.CharacterStorage.UnlockSlotCount);
        }

        /// <summary>
        /// The dropdown's int is cast straight to StorageSortType, so its item order must follow
        /// the enum: Rank 0, Hero 1, Level 2, Elemental 3.
        /// </summary>
        void OnEventChangeSortType(int sortType)
        {
            m_sortType = (StorageSortType)sortType;
            GameListSortInfo.SetInfo("CharacterStorageSortType", (int)m_sortType);

            // 리스트 정렬 타입 설정
            m_characterInventoryListUI.SetSortType(m_sortType);
            m_characterStorageListUI.SetSortType(m_sortType);

            // 리스트 소팅 처리
            RefreshListSort();
        }

        void RefreshListOrderMark()
        {
            // 정렬 순서 표시
            m_descendingOrderMark.SetActive(!m_isAscendingOrder);
            m_ascendingOrderMark.SetActive(m_isAscendingOrder);
        }

        /// <summary>
        /// Redraws the order marks first; then each list installs the comparer for its own sort
        /// type and resorts.
        /// </summary>
        void RefreshListSort()
        {
            RefreshListOrderMark();

            // 리스트 소팅
            m_characterInventoryListUI.RefreshListSort();
            m_characterStorageListUI.RefreshListSort();
        }
        #endregion // Actions
    }
}
