/*
 * Scroll list of dimension dungeon rows, keyed by DungeonID. AddDungeonListItems creates one row
 * for each state info, and each row's battle selection is passed on through this list's own
 * OnActionSelectDungeonBattle. A handler is attached when a row is added and removed in
 * DestoryItemUI, so a destroyed row no longer holds a handler on this list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    /// <summary>
    /// 던전 목록 UI
    /// </summary>
    internal class DimensionDungeonListUI : ScrollListBoxUI<DungeonID, DimensionDungeonListItemUI>
    {
        public event System.Action<WorldID, DungeonID> OnActionSelectDungeonBattle;

        /// <summary>
        /// 던전 목록 리스트 추가
        /// </summary>
        public void AddDungeonListItems(IList<DungeonStateInfo> dungeonStateInfos)
        {
            // Null or empty input adds nothing and leaves the scroll position as it was.
            if (dungeonStateInfos == null || dungeonStateInfos.Count == 0)
                return;

            var readyDungeonId = DungeonID.None;
            foreach (var info in dungeonStateInfos)
            {
                LoadAndAddDungeonListItemUI(info);

                // Keeps the id of the last uncleared dungeon in Battle state seen in the loop.
                if (info.State == DungeonStateInfo.DungeonState.Battle && !info.IsClear)
                    readyDungeonId = info.DungeonID;
            }

            // Resets the content to its origin once all rows are added.
            m_scrollRect.content.anchoredPosition = Vector2.zero;
        }

        // 준비 중인 던전으로 스크롤 이동
        private void ScrollRectMoveToReadyDungeon(DungeonID readyDungeonId)
        {
            if (m_scrollRect == null)
                return;
            var contentTrans = m_scrollRect.content;

            // With no row for that id, snaps to the bottom, where the normalized position is 0.
            var readyDungeonUI = GetListItem(readyDungeonId);
            if (readyDungeonUI == null)
            {
                m_scrollRect.verticalNormalizedPosition = 0;
                return;
            }

            // Uses this row's height for every preceding row, which assumes all rows are the same
            // height.
            float itemHegiht = Math.Abs(readyDungeonUI.GetComponent<RectTransform>().rect.height);
            VerticalLayoutGroup verticalGroup = contentTrans.GetComponent<VerticalLayoutGroup>();
            float spacing = (verticalGroup == null) ? 0 : verticalGroup.spacing;

            int index = readyDungeonUI.transform.GetSiblingIndex();

            // The offset is row height plus spacing for each preceding row. Rows 100 high with
            // spacing 10, at sibling index 3, give 330.
            float readyDungeonHeight = (itemHegiht + spacing) * index;
            // An offset past the content height snaps to the bottom instead.
            if (readyDungeonHeight > contentTrans.sizeDelta.y)
            {
                m_scrollRect.verticalNormalizedPosition = 0;
                return;
            }

            contentTrans.anchoredPosition = new Vector2(0, readyDungeonHeight);
        }

        /// <summary>
        /// 던전 목록 아이템 전장이동 선택 이벤트
        /// </summary>
        public void OnSelectDungeonBattle(WorldID worldID, DungeonID dungeonID)
        {
            if (OnActionSelectDungeonBattle != null)
                OnActionSelectDungeonBattle.Invoke(worldID, dungeonID);
        }

        protected override void DestoryItemUI(DimensionDungeonListItemUI itemUI)
        {
            // Detaches the handler before the base class destroys the row.
            itemUI.OnActionSelectDungeonBattle -= OnSelectDungeonBattle;
            base.DestoryItemUI(itemUI);
        }

        // 던전 목록 리스트 추가
        private void LoadAndAddDungeonListItemUI(DungeonStateInfo info)
        {
            var item = AddListItem(info.DungeonID, m_listRoot);
            // When AddListItem returns null, the failure is logged and no handler is attached.
            if (item == null)
            {
                DalnoTix.LogError("error failed add DimensionDungeonListItemUI : " + info.DungeonID);
                return;
            }

            item.SetupUI(info);
            item.OnActionSelectDungeonBattle += OnSelectDungeonBattle;
        }
    }
}
