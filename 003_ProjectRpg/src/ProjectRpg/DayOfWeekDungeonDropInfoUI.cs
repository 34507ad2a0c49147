/*
 * Popup listing the day-of-week dungeon drops. On Initialize it creates one row for each reward UI
 * entry whose world has world data and is not disabled, and places each row under the scroll
 * content. It then sorts the row list and resets the scroll. The list owns the rows and destroys
 * them when the popup closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    /// <summary>
    /// 요일던전 드랍 아이템 정보 팝업
    /// </summary>
    public class DayOfWeekDungeonDropInfoUI : PopupBaseUI
    {
        [SerializeField] GameObject m_dropInfoUIPrefab;
        [SerializeField] ScrollRect m_scrollRect;

        private List<DayOfWeekDungeonDropInfoListBoxUI> m_dropInfoList = new List<DayOfWeekDungeonDropInfoListBoxUI>();
        private Vector3 m_scrollpos;

        public override void Initialize()
        {
            base.Initialize();
            CreateDropList();
        }

        public void OnClickClose()
        {
            DestroyUI();
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            ClearDropItemList();
        }

        protected override void OnEventBackButton()
        {
            OnClickClose();
        }

        // 드랍아이템 정보 리스트 생성
        private void CreateDropList()
        {
            var worldRewardDatas = Singleton<GameData>.Instance.WorldRewardUIDataList;
            foreach (var worldReward in worldRewardDatas)
            {
                // Skips entries with no world id, as well as worlds missing from world data or
                // marked disabled.
                if (worldReward.ID == WorldID.None)
                    continue;

                var worldData = Singleton<GameData>.Instance.GetWorldData(worldReward.ID);
                if (worldData == null || worldData.IsDisable)
                    continue;

                DayOfWeekDungeonDropInfoListBoxUI dropInfo = UIManager.Instance.LoadUI<DayOfWeekDungeonDropInfoListBoxUI>(m_dropInfoUIPrefab, m_scrollRect.content.gameObject);
                // Setup fills the row's IsOpen and CompareIndex, which the sort below needs.
                dropInfo.Setup(worldReward.ID);
                m_dropInfoList.Add(dropInfo);
            }

            AlignDropList();
            // Moves the content back to its origin and stops any scroll inertia, so the popup
            // opens at the start of the list.
            m_scrollRect.content.anchoredPosition = Vector2.zero;
            m_scrollRect.StopMovement();
        }

        // 정렬
        private void AlignDropList()
        {
            m_dropInfoList.Sort(CompareListItem);
        }

        // 정렬 비교
        private int CompareListItem(DayOfWeekDungeonDropInfoListBoxUI item1, DayOfWeekDungeonDropInfoListBoxUI item2)
        {
            // Open worlds come first. true.CompareTo(false) is 1, so when only item1 is closed the
            // result is positive and item1 sorts after item2.
            if (item1.IsOpen != item2.IsOpen)
                return item2.IsOpen.CompareTo(item1.IsOpen);
            // Rows with the same open state are ordered by lower CompareIndex first. Ties have no
            // guaranteed order, because List.Sort is unstable.
            return item1.CompareIndex.CompareTo(item2.CompareIndex);
        }

        // 드랍아이템 리스트 삭제
        private void ClearDropItemList()
        {
            // Destroys each row and empties the list, so a later Initialize starts fresh.
            foreach (var listItem in m_dropInfoList)
                listItem.DestroyUI();
            m_dropInfoList.Clear();
        }
    }
}
