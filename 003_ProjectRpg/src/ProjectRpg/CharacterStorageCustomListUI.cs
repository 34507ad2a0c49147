/*
 * Builds and maintains one scrolling list of character UIDs for the character storage popup,
 * either the inventory side or the storage side as chosen by m_listType. GetListInfos pulls UIDs
 * from GameCharacterManager and sorts them with the base comparer. On the storage side it also
 * appends an extend-slot entry. OpenUI and RefreshUI hand that list to SetDataListAsync, and
 * SetItemData then fills each row. Clicking a row toggles its UID in the CharacterStorage move
 * list for the opposite side, after block checks and an optional battle-deck confirmation. The
 * sort type and order set from outside take effect only when RefreshListSort installs a comparer
 * and resorts.
 */
using System;
using System.Collections.Generic;
using Protocol;

namespace ProjectRpg
{
    public class CharacterStorageCustomListUI : CustomScrollListBoxUI<long, CharacterBoxUI.CharacterBoxCharacterListItemUI>
    {
        public enum StorageListType
        {
            Inventory,
            Storage,
        }

        /// <summary>
        /// Sentinel key equal to long.MinValue that marks the extend-slot button instead of a
        /// character UID. SetItemData recognises it by equality, and UnLockStorageSlot removes the
        /// row by this key.
        /// </summary>
        const long ExtendSlotKey = -9223372036854775808;

        [UnityEngine.SerializeField]
        StorageListType m_listType = StorageListType.Inventory;

        /// <summary>
        /// The comparers read this flag at compare time, so SetAscendingOrder must be called before
        /// RefreshListSort for a change to show.
        /// </summary>
        bool m_isAscendingOrder = false;
        CharacterStorageUI.StorageSortType m_sortType;
        /// <summary>
        /// UIDs from the last storage update; rows whose UID is in here get SelectSlot(true). It is
        /// emptied on Initialize, on close and on every resort.
        /// </summary>
        List<long> m_movedList = new List<long>();

        public CharacterStorageCustomListUI()
        {
        }

        #region Initialization

        public override void Initialize()
        {
            base.Initialize();
            m_movedList.Clear();
        }

        /// <summary>
        /// Removes all rows first so no stale row stays, then loads the fresh UID list
        /// asynchronously; OpenUI itself leaves m_movedList untouched.
        /// </summary>
        public void OpenUI()
        {
            // 리스트 초기 생성
            RemoveAll();

            List<long> listInfos = GetListInfos();
            SetDataListAsync(listInfos);
        }

        /// <summary>
        /// A null or empty movedList falls back to a plain OpenUI rebuild. Otherwise the caller's
        /// list object is kept in m_movedList (assigned, not copied) and its UIDs are pulled to the
        /// front in reverse order: fresh list [1,2,3,4,5] with movedList [4,2] becomes [1,3,5]
        /// after removal, then [4,1,3,5], then [2,4,1,3,5].
        /// </summary>
        public void RefreshUI(List<long> movedList)
        {
            m_movedList.Clear();

            if (movedList == null || movedList.Count == 0)
            {
                OpenUI();
                return;
            }

            m_movedList = movedList;

            // 리스트 초기 생성
            RemoveAll();

            List<long> listInfos = GetListInfos();

            // 움직인 정보는 UID 배열 맨 앞으로 보낸다
            foreach (long uID in movedList)
            {
                listInfos.Remove(uID);
            }

            // Each UID is inserted at index 0 whether or not the Remove above found it in the
            // fresh list.
            foreach (long uID in movedList)
            {
                listInfos.Insert(0, uID);
            }

            SetDataListAsync(listInfos);
        }

        public void UnLockStorageSlot()
        {
            // 창고 슬롯을 최대 개수만큼 해금해서 더이상 슬롯 추가가 필요 없을 때 슬롯 확장 버튼을 리스트에서 삭제
            if (Singleton<GameCharacterManager>.Instance.IsMaxStorageSlotCount)
            {
                RemoveListItem(ExtendSlotKey);
            }
        }

        #endregion // Initialization

        #region BaseUI

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            m_movedList.Clear();
        }

        #endregion // BaseUI

        #region CustomScrollListBoxUI<long, CharacterBoxCharacterListItemUI>

        /// <summary>
        /// Called per row by the base list. For the extend-slot key the character lookup result is
        /// passed on as is, with isExtendSlot true. Two separate highlights follow:
        /// SelectStorageSlot marks UIDs queued in the move list toward the other side, and
        /// SelectSlot marks UIDs from the latest moved list.
        /// </summary>
        protected override void SetItemData(long uID, CharacterBoxUI.CharacterBoxCharacterListItemUI item)
        {
            GameCharacterInfo characterInfo = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(uID);
            bool isExtendSlot = (uID == ExtendSlotKey);
            item.OpenStorageUI(Singleton<GameCharacterManager>.Instance, characterInfo, isExtendSlot);
            item.OnActionClickSlot += OnClickSlot;

            bool isSelect = Singleton<GameCharacterManager>.Instance.CharacterStorage.IsContainMoveToList(uID, GetMoveToListType());
            item.SelectStorageSlot(isSelect);

            bool isSelectSlot = m_movedList.Contains(uID);
            item.SelectSlot(isSelectSlot);
        }
        #endregion // CustomScrollListBoxUI<long, CharacterBoxCharacterListItemUI>

        #region Actions

        /// <summary>
        /// Sorting runs before the extend-slot key is appended, so that entry ends up after all
        /// characters and never reaches the comparer. It is added only for the storage list, and
        /// only while the slot count is below its maximum.
        /// </summary>
        List<long> GetListInfos()
        {
            // 기본 리스트 정보  생성
            List<long> baseDataList = new List<long>();
            switch (m_listType)
            {
                case StorageListType.Inventory:
                    {
                        foreach (GameCharacterInfo characterInfo in Singleton<GameCharacterManager>.Instance.GetInventoryCharacterInfos())
                        {
                            baseDataList.Add(characterInfo.UID);
                        }
                    }
                    break;
                case StorageListType.Storage:
                    {
                        foreach (GameCharacterInfo characterInfo in Singleton<GameCharacterManager>.Instance.GetStorageCharacterInfos())
                        {
                            baseDataList.Add(characterInfo.UID);
                        }
                    }
                    break;
            }

            // 소팅설정
            baseDataList.Sort((long a, long b) =>
            {
                // Uses whatever comparer RefreshListSort last installed in OnFuncCompareListItem.
                return base.OnFuncCompareListItem(a, b);
            });

            // 버튼 상자를 추가한다
            if (m_listType == StorageListType.Storage)
            {
                if (!Singleton<GameCharacterManager>.Instance.IsMaxStorageSlotCount)
                {
                    baseDataList.Add(ExtendSlotKey);
                }
            }

            return baseDataList;
        }

        /// <summary>
        /// Treats a row click as a toggle in the move list for the opposite side. The extend-slot
        /// case is handled first because it carries no character. A UID that is already queued is
        /// simply unqueued, without running CheckCanMove. Only after that are the block rules
        /// checked. A battle-deck member is queued only inside the confirmation dialog's callback.
        /// </summary>
        void OnClickSlot(GameCharacterInfo characterInfo, bool isExtendSlot)
        {
            // 슬롯 확장을 선택한 경우
            if (isExtendSlot)
            {
                TryOpenSlotExtendUI();
                return;
            }

            // 캐릭터 정보가 잘못된 경우
            if (characterInfo == null)
            {
                return;
            }

            // 이동하려는 리스트에 이미 캐릭터 UID가 있는 경우 리스트에서 삭제 처리 후 슬롯 버튼 선택 해제
            if (Singleton<GameCharacterManager>.Instance.CharacterStorage.IsContainMoveToList(characterInfo.UID, GetMoveToListType()))
            {
                Singleton<GameCharacterManager>.Instance.CharacterStorage.RemoveToList(characterInfo.UID, GetMoveToListType());
                SelectStorageSlot(characterInfo.UID, false);
                return;
            }

            if (!CheckCanMove(characterInfo.UID))
            {
                SelectStorageSlot(characterInfo.UID, false);
                return;
            }

            // 배틀덱에 등록된 캐릭터에 경우 팝업으로 고지 후 이동
            if (Singleton<GameCharacterManager>.Instance.IsExistInBattleDeck(characterInfo.UID))
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiCharacterStorageAlertDesc04), () =>
                {
                    // 이동 리스트에 추가 처리 후 슬롯 버튼 선택
                    Singleton<GameCharacterManager>.Instance.CharacterStorage.AddMoveToList(characterInfo.UID, GetMoveToListType());
                    SelectStorageSlot(characterInfo.UID, true);
                });
            }
            // 아닌 경우는 바로 이동
            else
            {
                Singleton<GameCharacterManager>.Instance.CharacterStorage.AddMoveToList(characterInfo.UID, GetMoveToListType());
                SelectStorageSlot(characterInfo.UID, true);
            }
        }

        /// <summary>
        /// Updates only the row that GetListItem returns, and a null result is ignored. When a row
        /// is filled later, SetItemData sets its state again from the move list.
        /// </summary>
        void SelectStorageSlot(long uId, bool isSelect)
        {
            CharacterBoxUI.CharacterBoxCharacterListItemUI characterListItemUI = GetListItem(uId);
            if (characterListItemUI != null)
            {
                characterListItemUI.SelectStorageSlot(isSelect);
            }
        }

        /// <summary>
        /// Rows in the inventory list move to storage, and rows in the storage list move to
        /// inventory. None is returned only if m_listType holds a value outside the two cases.
        /// </summary>
        CharacterStorage.MoveToListType GetMoveToListType()
        {
            switch (m_listType)
            {
                case StorageListType.Inventory: return CharacterStorage.MoveToListType.Storage;
                case StorageListType.Storage: return CharacterStorage.MoveToListType.Inventory;
            }

            return CharacterStorage.MoveToListType.None;
        }

        /// <summary>
        /// Checks run in this order, and the first match shows its dialog and returns false:
        /// representative or guild representative, then defence deck, then training slot.
        /// Battle-deck membership is not blocked here; OnClickSlot handles it with a confirmation.
        /// </summary>
        bool CheckCanMove(long uId)
        {
            if (Singleton<GameCharacterManager>.Instance.IsRepresentativeCharacter(uId) || Singleton<GameCharacterManager>.Instance.IsGuildRepresentativeCharacter(uId))
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiCharacterStorageAlertDesc02));
                return false;
            }

            if (Singleton<GameCharacterManager>.Instance.IsExistInDefenceDeck(uId))
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiCharacterStorageAlertDesc01));
                return false;
            }

            if (Singleton<TrainingCenterManager>.Instance.IsContainTrainingSlot(uId))
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiCharacterStorageAlertDesc05));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Does nothing while GameRequest reports a pending request. Otherwise it loads
        /// SlotExtendUI, changes its local z position before setup and configures it for hero
        /// storage. A null load is ignored.
        /// </summary>
        void TryOpenSlotExtendUI()
        {
            // 요청중에는 UI를 오픈하지 못하도록 한다
            if (Singleton<GameRequest>.Instance.IsWait)
            {
                return;
            }

            SlotExtendUI slotExtendUI = UIManager.Instance.LoadUI<SlotExtendUI>();
            if (slotExtendUI != null)
            {
                UnityEngine.Vector3 localPosition = slotExtendUI.gameObject.transform.localPosition;
                localPosition.z = -1500.0f;
                slotExtendUI.gameObject.transform.localPosition = localPosition;
                slotExtendUI.SetupUI(SlotExtendUI.SlotExtendType.HeroStorage);
            }
        }
        #endregion // Actions

        #region Sort Actions

        // 오름차순 및 내림차순 정보를 전달한다
        public void SetAscendingOrder(bool isAscendingOrder)
        {
            m_isAscendingOrder = isAscendingOrder;
        }

        // 정렬 타입을 설정한다
        public void SetSortType(CharacterStorageUI.StorageSortType sortType)
        {
            m_sortType = sortType;
        }

        /// <summary>
        /// Installs the comparer for m_sortType and resorts the rows through SortListBox. A sort
        /// type that matches no case keeps the previous comparer. m_movedList is emptied before
        /// sorting.
        /// </summary>
        public void RefreshListSort()
        {
            // 소팅 후 움직이는 정보는 초기화한다
            m_movedList.Clear();

            // 정렬 타입 설정
            switch (m_sortType)
            {
                case CharacterStorageUI.StorageSortType.Rank:
                    {
                        OnFuncCompareListItem = new Func<long, long, int>(OnCompareSortRank);
                    }
                    break;
                case CharacterStorageUI.StorageSortType.Hero:
                    {
                        OnFuncCompareListItem = new Func<long, long, int>(OnCompareSortHero);
                    }
                    break;
                case CharacterStorageUI.StorageSortType.Level:
                    {
                        OnFuncCompareListItem = new Func<long, long, int>(OnCompareSortLevel);
                    }
                    break;
                case CharacterStorageUI.StorageSortType.Elemental:
                    {
                        OnFuncCompareListItem = new Func<long, long, int>(OnCompareSortElemental);
                    }
                    break;
            }

            SortListBox();
        }

        /// <summary>
        /// Each comparer resolves both UIDs to character infos and defers to CharacterCompare with
        /// the current m_isAscendingOrder; the other three comparers follow the same pattern.
        /// </summary>
        int OnCompareSortRank(long uID1, long uID2)
        {
            var characterInfo1 = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(uID1);
            var characterInfo2 = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(uID2);

            return CharacterCompare.OnCompareSortRank(characterInfo1, characterInfo2, m_isAscendingOrder);
        }

        int OnCompareSortHero(long uID1, long uID2)
        {
            var characterInfo1 = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(uID1);
            var characterInfo2 = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(uID2);

            return CharacterCompare.OnCompareSortHero(characterInfo1, characterInfo2, m_isAscendingOrder);
        }

        int OnCompareSortLevel(long uID1, long uID2)
        {
            var characterInfo1 = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(uID1);
            var characterInfo2 = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(uID2);

            return CharacterCompare.OnCompareSortLevel(characterInfo1, characterInfo2, m_isAscendingOrder);
        }

        int OnCompareSortElemental(long uID1, long uID2)
        {
            var characterInfo1 = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(uID1);
            var characterInfo2 = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(uID2);

            return CharacterCompare.OnCompareSortElemental(characterInfo1, characterInfo2, m_isAscendingOrder);
        }
        #endregion // Sort Actions
    }
}
