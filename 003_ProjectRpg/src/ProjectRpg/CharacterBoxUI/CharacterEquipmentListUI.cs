/*
 * Lists the UIDs of unequipped equipment for one equipment type or one set item in a custom scroll
 * list box. A public Refresh asks EquipmentController for the matching infos, the private Refresh
 * extracts their UIDs and sorts them with the comparer chosen by SetSortType, and the base list
 * then calls SetItemData to bind each UID to an item UI. Equip, unequip and strengthen events
 * change the list in place rather than rebuilding it. The last target-marked UID is kept so the
 * mark reappears when an item UI is rebound.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg.CharacterBoxUI
{
    public class CharacterEquipmentListUI : CustomScrollListBoxUI<long, CharacterEquipmentListItemUI>
    {
        /// <summary>
        /// Primary sort key; each comparer below breaks ties with the remaining three keys in its
        /// own order.
        /// </summary>
        private enum SortType
        {
            Rank,       // 제련단계
            Strengthen, // 강화레벨
            Rarity,     // 등급
            EquipType,  // 장비타입
        }


        #region 멤버 변수
        // 장착 장비 없음 표시 오브젝트
        [SerializeField]
        private GameObject m_equipEmptyMark = null;
        #endregion

        #region private 멤버 변수
        // 오름차순 여부
        private bool m_isAscendingOrder = false;
        /// <summary>
        /// Read only by OnEquipmentStrengthen to decide whether a strengthen change needs a
        /// re-sort; SetSortType changes the comparer, not this field.
        /// </summary>
        private SortType m_sortType = SortType.Rank;

        // 타겟 마크 처리가 된 장비 UID
        private long m_enabledTargetEquipmentUid = 0;
        #endregion

        #region 프로퍼티
        // 현재 리스트 아이템 갯수
        public int CurListItemCount { get { return m_itemList.Count; } }
        #endregion


        #region BaseUI UI 메서드
        public override void Initialize()
        {
            base.Initialize();

            // 0 means no item carries the target mark, and SetItemData relies on this to skip the
            // mark.
            m_enabledTargetEquipmentUid = 0;
        }
        #endregion

        #region 리스트 메서드
        public void Refresh(EquipType equipType)
        {
            // Type lists sort by rank first, while set-item lists sort by equipment type order
            // first, so the pieces of one set group by slot.
            Refresh(Singleton<EquipmentController>.Instance.GetUnequippedInfoList(equipType), SortType.Rank);
        }

        public void Refresh(SetItemID setItemID)
        {
            Refresh(Singleton<EquipmentController>.Instance.GetUnequippedInfoList(setItemID), SortType.EquipType);
        }

        public CharacterEquipmentListItemUI GetEquipListItemUI(long uid)
        {
            return GetListItem(uid);
        }
        #endregion

        #region 장비 착용·탈착·강화에 따른 UI 갱신 처리
        /// <summary>
        /// The item leaves the list only if the info now says equipped and its UID is shown, so a
        /// repeated or stale call does nothing.
        /// </summary>
        public void OnEquipItem(EquipmentInfo equipmentInfo)
        {
            // 착용된 장비인지?
            if (!equipmentInfo.IsEquipped)
                return;

            // 리스트에 있는지?
            if (!m_dataList.Contains(equipmentInfo.UID))
                return;

            // 리스트 제거
            RemoveListItem(equipmentInfo.UID);

            // 빈 슬롯 표시 여부 갱신
            RefreshEquipEmptyMark();
        }

        public void OnUnequipItem(EquipmentInfo equipmentInfo)
        {
            // 리스트에 있는지?
            if (m_dataList.Contains(equipmentInfo.UID))
                return;

            // 리스트에 추가
            AddNewListItem(equipmentInfo.UID, true);

            // 리스트 정렬
            SortEquipmentListBox();

            // 빈 슬롯 표시 여부 갱신
            RefreshEquipEmptyMark();
        }

        public void OnEquipmentStrengthen(EquipmentInfo equipmentInfo)
        {
            // 리스트에 있는지?
            var listItemUI = GetListItem(equipmentInfo.UID);
            if (listItemUI != null)
            {
                // Rebinding passes false for the new flag, so strengthening an item clears its new
                // mark in this list.
                listItemUI.SetEquipmentInfo(equipmentInfo, false, OnEventClickListItem);

                // 강화 레벨 순 정렬이라면
                if (m_sortType == SortType.Strengthen)
                {
                    // 리스트 정렬
                    SortEquipmentListBox();
                }
            }
        }

        public void RefreshNewMark(long equipmentUid)
        {
            var listItemUI = GetListItem(equipmentUid);
            if (listItemUI != null)
            {
                // Asks the controller again rather than taking a flag, so the mark follows the
                // controller's current state.
                listItemUI.RefreshNewMark(Singleton<EquipmentController>.Instance.IsNewEquipment(equipmentUid));
            }
        }

        public void EnableTargetMark(bool isEnable, long equipmentUid)
        {
            // Enabling moves the mark: every item is checked, so the previously marked one is
            // turned off and only this UID's item is turned on. Disabling touches only the one
            // item, and it forgets the stored UID only when the UIDs match, so turning off another
            // UID leaves the current mark remembered.
            if (isEnable)
            {
                // 전체가 해제되었다가 다시 표시해준 것
                m_enabledTargetEquipmentUid = equipmentUid;

                // 전부 갱신
                foreach (var itemUI in m_itemList)
                    itemUI.EnableTargetMark(itemUI.UID == equipmentUid);
            }
            else
            {
                if (m_enabledTargetEquipmentUid == equipmentUid)
                    m_enabledTargetEquipmentUid = 0;

                // 단일 갱신
                var itemUI = GetListItem(equipmentUid);
                if (itemUI != null)
                    itemUI.EnableTargetMark(false);
            }
        }
        #endregion

        #region 이벤트 메서드
        /// <summary>
        /// Each item gets this as its click callback; it re-raises the clicked UID to subscribers
        /// of OnActionClickListItem.
        /// </summary>
        private void OnEventClickListItem(long uid)
        {
            // 액션 실행
            if (OnActionClickListItem != null)
            {
                OnActionClickListItem(uid);
            }
        }
        #endregion


        #region 콜백 이벤트
        public event System.Action<long> OnActionClickListItem = null;

        /// <summary>
        /// 장비 리스트 아이템 UI가 갱신되었을 때 호출됨 (스크롤 리스트를 위함)
        /// </summary>
        public event System.Action<CharacterEquipmentListItemUI> OnActionRefreshItemData = null;
        #endregion


        #region 내부 메서드
        // 리스트 갱신
        private void Refresh(List<EquipmentInfo> equipmentInfos, SortType sortType)
        {
            // Clearing first means a null list still leaves the box empty, with the empty mark
            // shown.
            RemoveAll();

            if (equipmentInfos == null)
            {
                if (m_equipEmptyMark != null)
                    m_equipEmptyMark.SetActive(true);
                return;
            }

            // UID 리스트 추출
            var uidList = new List<long>();
            foreach (var equipmentInfo in equipmentInfos)
            {
                uidList.Add(equipmentInfo.UID);
            }

            // UID 리스트 정렬
            SetSortType(sortType);
            // The comparer has to be set just above, before this sort, because the UIDs reach the
            // base list already in order.
            uidList.Sort((long a, long b) => { return OnFuncCompareListItem(a, b); });

            // 리스트 갱신
            SetDataListAsync(uidList);

            // 장착되지 않은 장비 없음 표시 설정
            RefreshEquipEmptyMark();
        }

        // 장비 리스트 아이템 데이터 설정
        protected override void SetItemData(long uid, CharacterEquipmentListItemUI equipListItemUI)
        {
            // UID 이용하여 장비 데이터 설정
            var equipmentInfo = Singleton<EquipmentController>.Instance.GetEquipmentInfo(uid);
            // The new flag and target mark are set on every bind, so an item UI reused for another
            // UID shows that UID's state, not the state it held before.
            bool isNew = Singleton<EquipmentController>.Instance.IsNewEquipment(uid);
            equipListItemUI.SetEquipmentInfo(equipmentInfo, isNew, OnEventClickListItem);

            // 마지막으로 타겟 마크가 처리된 아이템에는 연출 다시 활성화
            equipListItemUI.EnableTargetMark(m_enabledTargetEquipmentUid != 0 && m_enabledTargetEquipmentUid == uid);

            // 장비 리스트 아이템 UI가 갱신되었을 때 호출됨 (스크롤 리스트를 위함)
            if (OnActionRefreshItemData != null)
                OnActionRefreshItemData(equipListItemUI);
        }

        /// <summary>
        /// Only swaps the OnFuncCompareListItem delegate; m_sortType is left as it is.
        /// </summary>
        private void SetSortType(SortType sortType)
        {
            switch (sortType)
            {
                case SortType.Rank:
                    OnFuncCompareListItem = OnCompareSortRank;
                    break;
                case SortType.Strengthen:
                    OnFuncCompareListItem = OnCompareSortStrengthen;
                    break;
                case SortType.Rarity:
                    OnFuncCompareListItem = OnCompareSortRarity;
                    break;
                case SortType.EquipType:
                    OnFuncCompareListItem = OnCompareSortEquipType;
                    break;
            }
        }

        // 스크롤러의 오더바이 정렬 메서드
        private void SortEquipmentListBox()
        {
            // 리스트 갱신
            SortListBox();

            // 스크롤 리셋
            m_scrollRect.horizontalNormalizedPosition = 0;
        }

        // 장착되지 않은 장비 없음 표시 설정
        private void RefreshEquipEmptyMark()
        {
            // The mark shows exactly when no UIDs remain, for example after the last piece in the
            // list is equipped.
            if (m_equipEmptyMark != null)
                m_equipEmptyMark.SetActive(m_dataList.Count == 0);
        }
        #endregion

        #region 리스트 정렬 함수
        // 제련단계 순 정렬
        private int OnCompareSortRank(long uID1, long uID2)
        {
            var info1 = Singleton<EquipmentController>.Instance.GetEquipmentInfo(uID1);
            var info2 = Singleton<EquipmentController>.Instance.GetEquipmentInfo(uID2);
            // If info is missing for either UID, this returns 1 when the second is missing and -1
            // otherwise, so an entry without info sorts ahead of one that has info. The other
            // three comparers use the same rule.
            if (info1 == null || info2 == null)
                return (info2 == null) ? 1 : -1;

            int result = CompareInt(info1.Rank, info2.Rank);
            if (result == 0)
            {
                result = CompareInt(info1.StrengthenLevel, info2.StrengthenLevel);
                if (result == 0)
                {
                    result = CompareInt((int)info1.Rarity, (int)info2.Rarity);
                    if (result == 0)
                    {
                        // The arguments are swapped for the type order index, so this key runs
                        // opposite to the others. In the default descending mode, indexes 1 and 4
                        // give CompareInt(4, 1) = -1, and the lower index comes first.
                        result = CompareInt(GameConstant.GetEquipTypeOrderIndex(info2.Type), GameConstant.GetEquipTypeOrderIndex(info1.Type));
                    }
                }
            }
            return result;
        }

        // 강화 순 정렬
        private int OnCompareSortStrengthen(long uID1, long uID2)
        {
            var info1 = Singleton<EquipmentController>.Instance.GetEquipmentInfo(uID1);
            var info2 = Singleton<EquipmentController>.Instance.GetEquipmentInfo(uID2);
            if (info1 == null || info2 == null)
                return (info2 == null) ? 1 : -1;

            int result = CompareInt(info1.StrengthenLevel, info2.StrengthenLevel);
            if (result == 0)
            {
                result = CompareInt(info1.Rank, info2.Rank);
                if (result == 0)
                {
                    result = CompareInt((int)info1.Rarity, (int)info2.Rarity);
                    if (result == 0)
                    {
                        result = CompareInt(GameConstant.GetEquipTypeOrderIndex(info2.Type), GameConstant.GetEquipTypeOrderIndex(info1.Type));
                    }
                }
            }
            return result;
        }

        // 등급 순 정렬
        private int OnCompareSortRarity(long uID1, long uID2)
        {
            var info1 = Singleton<EquipmentController>.Instance.GetEquipmentInfo(uID1);
            var info2 = Singleton<EquipmentController>.Instance.GetEquipmentInfo(uID2);
            if (info1 == null || info2 == null)
                return (info2 == null) ? 1 : -1;

            int result = CompareInt((int)info1.Rarity, (int)info2.Rarity);
            if (result == 0)
            {
                result = CompareInt(info1.Rank, info2.Rank);
                if (result == 0)
                {
                    result = CompareInt(info1.StrengthenLevel, info2.StrengthenLevel);
                    if (result == 0)
                    {
                        result = CompareInt(GameConstant.GetEquipTypeOrderIndex(info2.Type), GameConstant.GetEquipTypeOrderIndex(info1.Type));
                    }
                }
            }
            return result;
        }

        // 장비타입 순 정렬
        private int OnCompareSortEquipType(long uID1, long uID2)
        {
            var info1 = Singleton<EquipmentController>.Instance.GetEquipmentInfo(uID1);
            var info2 = Singleton<EquipmentController>.Instance.GetEquipmentInfo(uID2);
            if (info1 == null || info2 == null)
                return (info2 == null) ? 1 : -1;

            // This uses the same swapped order index as the other comparers, here as the primary
            // key, so the lower type order comes first in descending mode. The numeric keys that
            // follow sort highest first.
            int result = CompareInt(GameConstant.GetEquipTypeOrderIndex(info2.Type), GameConstant.GetEquipTypeOrderIndex(info1.Type));
            if (result == 0)
            {
                result = CompareInt(info1.Rank, info2.Rank);
                if (result == 0)
                {
                    result = CompareInt(info1.StrengthenLevel, info2.StrengthenLevel);
                    if (result == 0)
                    {
                        result = CompareInt((int)info1.Rarity, (int)info2.Rarity);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns 0 for equal values; otherwise the sign depends on m_isAscendingOrder. With it
        /// false, as initialized, CompareInt(3, 5) returns 1, which puts 3 after 5, so higher
        /// values come first.
        /// </summary>
        private int CompareInt(int item1, int item2)
        {
            if (item1 == item2)
                return 0;

            if (m_isAscendingOrder)
                return (item1 < item2) ? -1 : 1;
            else
                return (item1 < item2) ? 1 : -1;
        }
        #endregion
    }
}
