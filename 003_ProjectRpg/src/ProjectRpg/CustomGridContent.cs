/*
 * Arranges the recycled slots in a grid, where each row (vertical scrolling) or column (horizontal
 * scrolling) holds ConstraintCount cells. Sizes and visible counts are worked out per line of
 * cells, and ExtendCount is scaled to cells. Slot moves take up to a line of children at a time:
 * each child keeps its cross-axis coordinate and takes the new line's coordinate. Cell size and
 * spacing come from the GridLayoutGroup when one is present.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class CustomGridContent : CustomContent
    {
        private int m_constraintCount;

        public int ConstraintCount
        { 
            get
            {
                // The first positive value is cached and returned without reading the grid again;
                // read before m_content is set, it caches 1.
                if(m_constraintCount > 0)
                {
                    return m_constraintCount;
                }

                m_constraintCount = 1;

                if(m_content != null)
                {
                    GridLayoutGroup grid = m_content.GetComponent<GridLayoutGroup>();

                    if(grid != null)
                    {
                        if(grid.constraint == GridLayoutGroup.Constraint.Flexible)
                        {
                            // Flexible is warned about, but its constraintCount is still used.
                            Debug.LogWarning("[LoopScrollRect] Flexible not supported yet");
                        }

                        m_constraintCount = grid.constraintCount;
                    }
                }

                return m_constraintCount; 
            }
        }

        // 확장 슬롯의 갯수
        protected override int GetExtendCount()
        {
            // m_extendCount counts lines, so 2 lines of 4 cells give 8 spare cells.
            return m_extendCount * ConstraintCount;
        }

        protected override void SetViewMaxItemCount()
        {
            // 스크롤 영역의 좌표값(so the viewport rect)
            RectTransform viewRect = m_scrollRect.GetComponent<RectTransform>();

            switch(m_axis)
            {
                case RectTransform.Axis.Vertical:
                    // Lines fitting the viewport: height 500, cell 100, spacing 10 gives 4.
                    m_viewMaxCount = (int)(viewRect.rect.height / (m_itemRect.height + m_spacingY));
                    break;
                case RectTransform.Axis.Horizontal:
                    m_viewMaxCount = (int)(viewRect.rect.width / (m_itemRect.width + m_spacingX));
                    break;
            }

            m_viewMaxCount = Math.Abs(m_viewMaxCount) + 1;
            // Plus a partial line, times cells per line: (4 + 1) * 4 = 20 cells.
            m_viewMaxCount *= ConstraintCount;
        }

        // 슬롯의 갯수를 계산하여 컨텐츠의 사이즈를 변경
        protected override void SetContentSize()
        {
            switch(m_axis)
            {
                case RectTransform.Axis.Vertical:
                    m_content.sizeDelta = new Vector2(m_content.sizeDelta.x, GetChangedContentSize());
                    break;
                case RectTransform.Axis.Horizontal:
                    m_content.sizeDelta = new Vector2(GetChangedContentSize(), m_content.sizeDelta.y);
                    break;
            }
        }

        // 컨텐츠 SIZE값 확장 값 계산
        protected override float GetChangedContentSize()
        {
            float ret = 0;

            // 스크롤 영역의 좌표값(so the viewport rect)
            RectTransform rt = m_scrollRect.GetComponent<RectTransform>();

            switch(m_axis)
            {
                case RectTransform.Axis.Vertical:
                    // Counts lines, rounding up for a partial last line: 10 items in 4 columns
                    // take 3 rows, so 3 * 110 - 500 plus padding.
                    ret = ((m_itemRect.height + m_spacingY) * Mathf.Ceil((float)m_maxCount / ConstraintCount)) - rt.rect.height;
                    break;
                case RectTransform.Axis.Horizontal:
                    ret = ((m_itemRect.width + m_spacingX) * Mathf.Ceil((float)m_maxCount / ConstraintCount)) - rt.rect.width;
                    break;
            }

            ret += GetPaddingSize();

            return ret;
        }

        // 스크롤 방향에 대한 Axis 설정 
        protected override void SetAxis()
        {
            if(m_scrollRect.vertical)
            {
                m_axis = RectTransform.Axis.Vertical;
                m_directionSign = -1;

                if(GetComponent<GridLayoutGroup>() != null)
                {
                    // Both spacings are read whatever the axis, since cells are placed in two
                    // dimensions.
                    m_spacingX = GetComponent<GridLayoutGroup>().spacing.x;
                    m_spacingY = GetComponent<GridLayoutGroup>().spacing.y;
                    m_padding = GetComponent<GridLayoutGroup>().padding;
                }
            }
            else if(m_scrollRect.horizontal)
            {
                m_axis = RectTransform.Axis.Horizontal;
                m_directionSign = 1;

                if(GetComponent<GridLayoutGroup>() != null)
                {
                    m_spacingX = GetComponent<GridLayoutGroup>().spacing.x;
                    m_spacingY = GetComponent<GridLayoutGroup>().spacing.y;
                    m_padding = GetComponent<GridLayoutGroup>().padding;
                }
            }
        }

        /// <summary>
        /// Moves up to ConstraintCount leading slots onto the line after the end slot, one data
        /// index each, stopping early at the last data item.
        /// </summary>
        protected override void TranslateItemAtEnd()
        {
            // 마지막 슬롯이면 처리 안함
            if(m_dataIdx == m_maxCount - 1)
            {
                return;
            }

            if(m_endIndex >= m_content.transform.childCount)
            {
                return;
            }

            // 맨 위에 슬롯과 제일 아래 슬롯
            Transform endItem = m_content.transform.GetChild(m_endIndex);

            Vector3 endItemPos = endItem.localPosition;

            // 다음 슬롯의 위치 추출
            switch(m_axis)
            {
                case RectTransform.Axis.Vertical:
                    // Target line coordinate, computed once from the end slot before any slot
                    // moves.
                    endItemPos.y += (m_itemRect.height + m_spacingY) * m_directionSign;
                    break;
                case RectTransform.Axis.Horizontal:
                    endItemPos.x += (m_itemRect.width + m_spacingX) * m_directionSign;
                    break;
            }

            for(int i = 0; i < ConstraintCount; i++)
            {
                // 마지막 슬롯이면 처리 안함
                if(m_dataIdx == m_maxCount - 1)
                {
                    return;
                }

                if(m_startIndex >= m_content.transform.childCount)
                {
                    return;
                }

                // 맨 위에 슬롯
                Transform startItem = m_content.transform.GetChild(m_startIndex);

                m_dataIdx += 1;

                // 사용하지 않는 슬롯을 아래에 위치하는 슬롯의 갯수만큼 이동
                // 아이템 정보 갱신
                if(m_itemDictionary.ContainsKey(m_startIndex))
                {
                    m_itemDictionary[m_startIndex] = m_dataIdx;

                    // ItemSlot is a struct, so slot is a copy of the list element.
                    ItemSlot slot = m_itemSlotList[m_startIndex];

                    slot.posIndex += m_itemSlotList.Count;
                    slot.dataIdx = m_dataIdx;
                }

                Vector3 itemPos = startItem.localPosition;

                // Y축만 바꾸고 X축은 고정
                switch(m_axis)
                {
                    case RectTransform.Axis.Vertical:
                        // Only the scroll-axis coordinate changes, so a slot keeps its column (or
                        // row) in the new line.
                        itemPos.y = endItemPos.y;
                        break;
                    case RectTransform.Axis.Horizontal:
                        itemPos.x = endItemPos.x;
                        break;
                }
                startItem.localPosition = itemPos;

                m_bAddEnd = true;

                // 데이터 인덱스를 설정하지 못한 경우
                if(RefreshData(m_dataIdx, m_startIndex) == false)
                {
                    // A refused refresh sets the ring back to its first-frame values, with -1
                    // marking the end as unset.
                    m_dataIdx = 0;
                    m_startIndex = 0;
                    m_endIndex = -1;
                    break;
                }

                m_endIndex = m_startIndex;
                m_startIndex += 1;

                // 슬롯 갱신이 최대치에 도달할 경우 슬롯의 맨 위(최소값)로 설정
                if(m_startIndex > m_content.childCount - 1)
                {
                    m_startIndex = 0;
                }
            }
        }

        /// <summary>
        /// Pulls trailing slots onto the line before the start slot; byRemove moves a single slot
        /// after a removal.
        /// </summary>
        protected override void TranslateItemAtStart(bool byRemove = false)
        {
            int dataIndex = m_dataIdx - m_content.childCount;   // 다음에 표시 될 슬롯의 데이터 인덱스

            // 출력 가능한 슬롯이 없으면 처리 안함
            if(dataIndex < 0)
            {
                return;
            }

            int constraintCount = ConstraintCount;
            bool move = true;

            if(byRemove)
            {
                // After a removal the position shifts back a line only when the end slot is the
                // last cell of a line: 4 columns and m_dataIdx 11 give 12 % 4 == 0.
                move = (m_dataIdx + 1) % ConstraintCount == 0;
            }
            else
            {
                // 마지막 슬롯이면 처리 안함
                if(m_dataIdx == m_maxCount - 1)
                {
                    // At the last item the final line may be partial: 10 items in 4 columns moves
                    // 2 slots and keeps the start slot's line; a remainder of 0 moves a full line.
                    constraintCount = m_maxCount % ConstraintCount;
                    move = false;

                    if(constraintCount == 0)
                    {
                        constraintCount = ConstraintCount;
                        move = true;
                    }
                }
            }

            if(m_startIndex >= m_content.transform.childCount)
            {
                return;
            }

            // 맨 위에 슬롯
            Transform startItem = m_content.transform.GetChild(m_startIndex);

            Vector3 startItemPos = startItem.localPosition;

            // 다음 슬롯의 위치 추출
            if(move)
            {
                switch(m_axis)
                {
                    case RectTransform.Axis.Vertical:
                        startItemPos.y -= (m_itemRect.height + m_spacingY) * m_directionSign;
                        break;
                    case RectTransform.Axis.Horizontal:
                        startItemPos.x -= (m_itemRect.width + m_spacingX) * m_directionSign;
                        break;
                }
            }

            if(byRemove)
            {
                // The line decision above still uses the full rule; only the number of moved slots
                // drops to one.
                constraintCount = 1;
            }

            for(int i = 0; i < constraintCount; i++)
            {
                // Recomputed each pass, since m_dataIdx drops by one per moved slot.
                dataIndex = m_dataIdx - m_content.childCount;   // 다음에 표시 될 슬롯의 데이터 인덱스

                // 출력가능 슬롯의 없으면 처리 안함
                if(dataIndex < 0)
                {
                    return;
                }

                // 슬롯 갱신 빈 슬롯이 없으면 처리 안함
                if(m_endIndex >= m_content.transform.childCount)
                {
                    return;
                }

                // 제일 아래 슬롯
                Transform endItem = m_content.transform.GetChild(m_endIndex);

                m_dataIdx -= 1;

                Vector3 itemPos = endItem.localPosition;

                // 슬롯이 이동
                // Y축만 바꾸고 X축은 고정
                switch(m_axis)
                {
                    case RectTransform.Axis.Vertical:
                        // The moved slot keeps its cross-axis coordinate and takes the target
                        // line's coordinate.
                        itemPos.y = startItemPos.y;
                        break;
                    case RectTransform.Axis.Horizontal:
                        itemPos.x = startItemPos.x;
                        break;
                }
                endItem.localPosition = itemPos;

                // 데이터 인덱스를 설정하지 못한 경우
                if(RefreshData(dataIndex, m_endIndex) == false)
                {
                    // Same reset as in TranslateItemAtEnd when a refresh is refused.
                    m_dataIdx = 0;
                    m_startIndex = 0;
                    m_endIndex = -1;
                    break;
                }

                // 아이템 정보 갱신
                if(m_itemDictionary.ContainsKey(m_endIndex))
                {
                    m_itemDictionary[m_endIndex] = dataIndex;

                    ItemSlot slot = m_itemSlotList[m_endIndex];

                    slot.posIndex -= m_itemSlotList.Count;
                    slot.dataIdx = dataIndex;
                }

                m_endIndex -= 1;
                m_startIndex -= 1;

                // 슬롯 갱신이 최대치에 도달할 경우 슬롯의 맨 위(최소값)로 설정
                if(m_startIndex < 0)
                {
                    m_startIndex = m_content.childCount - 1;
                }

                // 슬롯 갱신이 최대치에 도달할 경우 슬롯의 맨 위(최대값)로 설정
                if(m_endIndex < 0) 
                {
                    m_endIndex = m_content.childCount - 1;
                }
            }
        }

        // 슬롯의 위치를 설정함
        protected override void RefreshSlotPos(int idx, Transform item = null)
        {
            // An index past the children is accepted when the item is passed in, as AddNewItem
            // does.
            if(idx >= m_content.childCount && item == null)
            {
                return;
            }

            if(item == null)
            {
                item = m_content.GetChild(idx);
            }

            // 아이템 사이즈 추출
            Rect rt = GetItemRectSize();

            Vector3 pos = Vector3.zero;

            // Vertical 일때는 가로
            // Horizontal 일때는 세로
            bool horizontal = m_axis == RectTransform.Axis.Horizontal;
            // Vertical: column idx % C, row idx / C; horizontal swaps them. With C 4, index 6 is
            // column 2, row 1.
            int x = horizontal ? Mathf.FloorToInt((float)idx / ConstraintCount) : idx % ConstraintCount;
            int y = horizontal ? idx % ConstraintCount : Mathf.FloorToInt((float)idx / ConstraintCount);

            pos.x += rt.width * x;
            pos.y -= rt.height * y;

            // 왼쪽 패딩값
            pos.x += m_padding.left;

            // 윗 쪽 패딩값
            pos.y -= m_padding.top;

            // 위치 설정
            item.localPosition = pos;
        }

        // 프리팹의 Rect 정보 가져옴
        protected override void SetPrefabRect()
        {
            base.SetPrefabRect();

            GridLayoutGroup grid = GetComponent<GridLayoutGroup>();

            if(grid != null)
            {
                // The grid's cellSize replaces the prefab and LayoutElement sizes.
                m_itemRect.width = grid.cellSize.x;
                m_itemRect.height = grid.cellSize.y;
            }
        }

        protected override Rect GetItemRectSize()
        {
            Rect rt = m_itemRect;

            // Both sides get spacing, since RefreshSlotPos steps along both axes.
            rt.height = m_itemRect.height + m_spacingY;
            rt.width = m_itemRect.width + m_spacingX;

            return rt;
        }
    }
}
