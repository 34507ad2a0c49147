/*
 * Keeps a scrolling list of any length on a fixed set of child slots under this content rect, by
 * moving slots from one end of the list to the other as the view scrolls. Initialize reads the
 * prefab size, the scroll axis, the layout spacing and the padding, then sizes the content from
 * the item count. Each scroll event compares the edge slots with the viewport corners and moves
 * slots one at a time. Moves and removals update the child-to-data map and raise OnRefreshData so
 * the owner fills a child with its data. m_startIndex and m_endIndex walk round the children and
 * wrap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class CustomContent : MonoBehaviour
    {
        /// <summary>
        /// Extra slots kept beyond the visible ones; MoveToSelectItem subtracts it, and the
        /// count-fit checks add it through ExtendCount.
        /// </summary>
        [SerializeField]
        protected int       m_extendCount       = 2;

        protected GameObject            m_prefab;
        protected RectTransform         m_content;
        protected ScrollRect            m_scrollRect;
        /// <summary>
        /// Content position taken by Init or Reset; OnValueChanged ignores scroll events while the
        /// content still sits exactly here.
        /// </summary>
        protected Vector2               m_prePos;
        protected Vector2               m_changedPos;
        /// <summary>
        /// Keys are sibling indices of the content's children, so a key stays fixed while its value
        /// follows whatever data the child now shows.
        /// </summary>
        protected Dictionary<int, int>  m_itemDictionary = new Dictionary<int, int>();      // Key:ItemIndex Value:DataIndex
        protected List<ItemSlot>        m_itemSlotList = new List<ItemSlot>();

        /// <summary>
        /// Total number of data items; the content size is computed from it, and the data index
        /// count - 1 stops TranslateItemAtEnd.
        /// </summary>
        protected int                   m_maxCount;
        protected Rect                  m_itemRect;
        /// <summary>
        /// Reused buffer for GetWorldCorners, filled in the order bottom-left, top-left, top-right,
        /// bottom-right.
        /// </summary>
        protected Vector3[]             m_fourCornersArray = new Vector3[4];

        protected bool                  m_bInit;
        /// <summary>
        /// Becomes true after the first slot moves to the end, and NeedItemAtStart answers false
        /// until then, so nothing is pulled to the front of an unscrolled list.
        /// </summary>
        protected bool                  m_bAddEnd;
        protected RectTransform.Axis    m_axis;
        /// <summary>
        /// Child index of the leading slot; m_endIndex is the trailing one, and after each
        /// translation the end slot sits just before the start slot, cyclically.
        /// </summary>
        protected int                   m_startIndex;
        protected int                   m_endIndex;
        protected RectOffset            m_padding;
        protected float                 m_spacingX;
        protected float                 m_spacingY;
        /// <summary>
        /// -1 for vertical lists, where later items have lower y, and +1 for horizontal ones;
        /// position offsets and edge tests are multiplied by it.
        /// </summary>
        protected int                   m_directionSign;
        /// <summary>
        /// Data index shown by the end slot, so the children show m_dataIdx - childCount + 1 up to
        /// m_dataIdx.
        /// </summary>
        protected int                   m_dataIdx;
        protected int                   m_viewMaxCount;

        protected struct ItemSlot
        {
            public int dataIdx;
            public int posIndex;
        }

        public int ViewMaxCount { get { return m_viewMaxCount; } }
        public int ExtendCount { get { return GetExtendCount(); } }
        public Rect ItemRect { get { return m_itemRect; } }
        public float SpacingX { get { return m_spacingX; } }
        public float SpacingY { get { return m_spacingY; } }

        /// <summary>
        /// Raised with (data index, child index) each time a child must show new data, including
        /// negative indices.
        /// </summary>
        public event Action<int, int>   OnRefreshData;
        /// <summary>
        /// Raised with a child index in RemoveItem(int) when that child drops out of the map.
        /// </summary>
        public event Action<int>        OnRemoveItem;

        /// <summary>
        /// Call before scrolling starts; the prefab must carry a RectTransform and a LayoutElement,
        /// and the scroll rect decides the axis.
        /// </summary>
        public void Initialize(GameObject prefab, ScrollRect scrollRect)
        {
            Clear();

            m_content = GetComponent<RectTransform>();
            m_scrollRect = scrollRect;
            m_maxCount = 0;
            m_prefab = prefab;

            if(m_scrollRect != null)
            {
                // Removing first keeps repeated Initialize calls from subscribing OnValueChanged
                // twice.
                m_scrollRect.onValueChanged.RemoveListener(OnValueChanged);
                m_scrollRect.onValueChanged.AddListener(OnValueChanged);
            }

            Init();
        }

        public void Reset()
        { 
            m_startIndex = 0;
            // -1 means "end not yet set"; OnValueChanged and NeedItemAtEnd replace it with the
            // last child index on first use.
            m_endIndex = -1;
            m_bAddEnd = false;

            if(m_content != null)
            {
                // On the first Clear from Initialize m_content is still unset, so the baseline
                // waits for Init.
                m_prePos = m_content.anchoredPosition;
            }
        }

        public void Clear()
        {
            m_itemSlotList.Clear();
            m_itemDictionary.Clear();

            Reset();
        }

        public void Refresh()
        {
            if(m_content == null)
            {
                return;
            }

            // Both indices go back to their first-frame values before every child is laid out
            // again from data index 0.
            Reset();

            RefreshSlotAll();
        }

        public void RefreshDataAll()
        {
            // Sends the current data index of each mapped child again, for when the data changed
            // but the positions did not.
            foreach(var pair in m_itemDictionary)
            {
                RefreshData(pair.Value, pair.Key);
            }
        }

        public void AddNewItem(int index, GameObject item)
        {
            // The count grows before the map entry is added, so SetContentSize already gives room
            // for the new item.
            m_maxCount++;

            SetContentSize();

            m_itemSlotList.Add(new ItemSlot
            {
                dataIdx = index,
                posIndex = index,
            });
            // Dictionary.Add throws if index is already a key, so each index may be added only
            // once between clears.
            m_itemDictionary.Add(index, index);

            RefreshSlotPos(index, (item == null) ? null : item.transform);
        }

        public void RemoveItem()
        {
            m_maxCount--;

            SetContentSize();
        }

        public bool IsFixedCountChangedbyAddItem()
        { 
            // With ViewMaxCount 5, ExtendCount 2 and 6 items, 7 >= 7 is true: after this add every
            // item still fits in the slot pool.
            int maxCount = m_maxCount + 1;

            return ViewMaxCount + ExtendCount >= maxCount;
        }

        public bool IsFixedCountChangedbyRemoveItem()
        {
            var maxCount = m_maxCount;

            // Strict here because the count has already dropped: with 5 + 2 slots and 6 items
            // left, 7 > 6 holds.
            return ViewMaxCount + ExtendCount > maxCount;
        }

        /// <summary>
        /// Call after removing the data item; the owner receives refresh events for the children
        /// whose data moved up one place.
        /// </summary>
        public void RemoveItem(int index)
        {
            m_maxCount--;

            SetContentSize();

            var isRefresh = false;
            // The query is lazy and runs in the foreach below, giving entries in rising data index
            // order.
            var sortList = from pairs in m_itemDictionary orderby pairs.Value select pairs;
            var isRemoveCullItem = false;
            int removeCullIndex = 0;

            // When the removed child is not in the map, every mapped child is refreshed.
            if(m_itemDictionary.ContainsKey(index) == false)
            {
                isRefresh = true;
            }

            foreach(var pair in sortList)
            {
                if(pair.Key == index)
                {
                    isRefresh = true;
                }

                if(isRefresh)
                {
                    RefreshData(pair.Value, pair.Key);
                }

                // An entry at or past the new count shows data that no longer exists; the last
                // such child is remembered, and it stays child 0 when there is none.
                if(pair.Value >= m_maxCount)
                {
                    isRemoveCullItem = true;
                    removeCullIndex = pair.Key;
                }
            }

            // When all items fit in the pool, the surplus child is handed to OnRemoveItem and
            // dropped from the map, and the end moves back one slot.
            if(IsFixedCountChangedbyRemoveItem())
            {
                if(OnRemoveItem != null)
                {
                    OnRemoveItem(removeCullIndex);
                }

                m_itemDictionary.Remove(removeCullIndex);

                m_dataIdx--;
                m_endIndex--;
            }
            else
            {
                if(isRemoveCullItem)
                {
                    // In a longer list a slot past the end is pulled in front of the start
                    // instead.
                    TranslateItemAtStart(true);
                }
            }
        }

        public void SetMaxCount(int maxCount)
        {
            m_maxCount = maxCount;

            SetContentSize();
        }

        // 컨텐츠의 패딩값 계산
        public float GetPaddingSize()
        {
            switch(m_axis)
            {
                case RectTransform.Axis.Vertical:
                    // Only the padding along the scroll axis counts toward the content length.
                    return m_padding.top + m_padding.bottom;
                case RectTransform.Axis.Horizontal:
                    return m_padding.left + m_padding.right;
            }

            return 0;
        }

        public int GetItemIndex(int dataIndex)
        {
            // Linear search of the map for the child showing dataIndex; gives -1 when none does.
            foreach(var row in m_itemDictionary)
            {
                if(row.Value == dataIndex)
                {
                    return row.Key;
                }
            }

            return -1;
        }

        public void MoveToSelectItem(int index)
        {
            Vector2 moveToPos = Vector2.zero;

            // Sums one step per preceding item: index 3, height 100, spacing 10, vertical gives y
            // = -330 and an anchored y of 330.
            for(int i = 0; i < index; i++)
            {
                switch(m_axis)
                {
                    case RectTransform.Axis.Vertical:
                        moveToPos.y += (m_itemRect.height + m_spacingY) * m_directionSign;
                        break;
                    case RectTransform.Axis.Horizontal:
                        moveToPos.x += (m_itemRect.width + m_spacingX) * m_directionSign;
                        break;
                }
            }

            // 스크롤 위치 변경
            m_scrollRect.content.anchoredPosition = moveToPos * -1;

            // 갱신되어야 하는 아이템 개수
            var moveCount = index - m_extendCount;

            // 한 개도 넘지 않은 인덱스 선택시 처리 안함
            if(moveCount <= 0)
            {
                return;
            }

            // 슬롯을 처음 상태로 초기화
            m_startIndex = 0;
            // The slot ring is reset to its first-frame state so that the translations below start
            // from data index childCount - 1.
            m_endIndex = m_content.childCount - 1;
            m_dataIdx = m_endIndex;

            // 숫자만큼 갱신
            for(int i = 0; i < moveCount; i++)
            {
                // Index 10 with m_extendCount 2 moves 8 slots from the start to the end.
                TranslateItemAtEnd();
            }
        }

        // 확장 슬롯의 갯수
        protected virtual int GetExtendCount()
        {
            return m_extendCount;
        }

        // 초기화
        private void Init()
        {
            // 프리팹의 사이즈 확인
            SetPrefabRect();

            // 스크롤의 방향을 조사하여 Axis 설정
            SetAxis();

            // 표시되는 슬롯 갯수 설정
            SetViewMaxItemCount();

            // 컨텐츠 크기 설정
            SetContentSize();

            // Same values Reset sets, plus m_bInit, which lets OnValueChanged act.
            m_startIndex = 0;
            m_endIndex = -1;
            m_bAddEnd = false;
            m_bInit = true;

            m_prePos = m_content.anchoredPosition;
        }

        // 스크롤 값이 변경될 때 호출되는 함수
        private void OnValueChanged(Vector2 changedPos)
        {
            // Skips work while inactive, before Init, with no children, or when the reported
            // normalized position is exactly zero.
            if(gameObject.activeSelf == false)
            {
                return;
            }

            if(m_content.transform.childCount == 0)
            {
                return;
            }

            if(m_bInit == false)
            {
                return;
            }

            if(changedPos == Vector2.zero)
            {
                return;
            }

            // 변경 좌표 계산
            m_changedPos = m_prePos - m_content.anchoredPosition;

            // Compared against the baseline from Init or Reset, not against the previous event.
            if(m_changedPos == Vector2.zero)
            {
                return;
            }

            // 스크롤 영역의 좌표값(so the viewport rect) 
            m_scrollRect.GetComponent<RectTransform>().GetWorldCorners(m_fourCornersArray);

            // (int)Axis.Vertical is 1, so the corners read are 3 (bottom-right) and 1 (top-left):
            // the viewport's bottom and top for vertical, its right and left for horizontal.
            float viewMax = GetDimension(m_fourCornersArray[(int)RectTransform.Axis.Vertical * 2 + 1]);
            float viewMin = GetDimension(m_fourCornersArray[(int)RectTransform.Axis.Vertical]);

            // 슬롯의 끝(맨 아래)이 설정되지 않을 경우
            if(m_endIndex == -1)
            {
                // m_dataIdx starts at the last child, as if the children show data 0 up to
                // childCount - 1.
                m_endIndex = m_content.childCount - 1;
                m_dataIdx = m_endIndex;
            }

            // Moves repeat until the gap is closed or a move leaves m_dataIdx unchanged, which
            // ends the loop at either end of the data.
            if(NeedItemAtEnd(viewMax))
            {
                int prevDataIdx;
                do
                {
                    prevDataIdx = m_dataIdx;
                    TranslateItemAtEnd();
                }
                while(m_dataIdx != prevDataIdx && NeedItemAtEnd(viewMax));
            }
            else if(NeedItemAtStart(viewMin))
            {
                int prevDataIdx;
                do
                {
                    prevDataIdx = m_dataIdx;
                    TranslateItemAtStart();
                }
                while(m_dataIdx != prevDataIdx && NeedItemAtStart(viewMin));
            }
        }

        // 슬롯 끝부분에서 오브젝트의 갱신이 필요한지 체크
        private bool NeedItemAtEnd(float viewRectEnd)
        {
            // 슬롯 끝부분이 지정되지 않은 경우
            if(m_endIndex < 0)
            {
                m_endIndex = m_content.childCount - 1;
            }

            // Reads the end slot's corner 3: its bottom for vertical lists, its right edge for
            // horizontal ones.
            RectTransform childEnd = m_content.GetChild(m_endIndex) as RectTransform;
            childEnd.GetWorldCorners(m_fourCornersArray);

            float end = GetDimension(m_fourCornersArray[(int)RectTransform.Axis.Vertical * 2 + 1]);

            // With sign -1 this is "end bottom above viewport bottom", and with +1 it is "end
            // right edge left of viewport right": an empty strip is showing past the end.
            if(end * m_directionSign < viewRectEnd * m_directionSign)
            {
                return true;
            }

            return false;
        }

        // 슬롯 첫 부분에서 오브젝트의 갱신이 필요한지 체크
        private bool NeedItemAtStart(float viewRectStart)
        {
            if(m_bAddEnd == false)
            {
                return false;
            }

            if(m_startIndex >= m_content.childCount)
            {
                return false;
            }

            RectTransform childStart = m_content.GetChild(m_startIndex) as RectTransform;
            childStart.GetWorldCorners(m_fourCornersArray);

            // Corner 3 of the start slot, tested against the viewport's top or left edge.
            float start = GetDimension(m_fourCornersArray[(int)RectTransform.Axis.Vertical * 2 + 1]);

            // True once the start slot's bottom (vertical) drops below the viewport top, or its
            // right edge (horizontal) passes right of the viewport's left edge.
            if(start * m_directionSign > viewRectStart * m_directionSign)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Moves the leading slot one step past the trailing slot and gives it the next data index;
        /// with 5 children, start 0, end 4 and m_dataIdx 4, child 0 shows data 5, end becomes 0 and
        /// start 1.
        /// </summary>
        protected virtual void TranslateItemAtEnd()
        {
            // 마지막 슬롯이면 처리 안함
            if(m_dataIdx == m_maxCount - 1)
            {
                return;
            }

            if(m_endIndex >= m_content.transform.childCount || m_startIndex >= m_content.transform.childCount)
            {
                return;
            }

            // 맨 위에 슬롯과 제일 아래 슬롯
            Transform startItem = m_content.transform.GetChild(m_startIndex);
            Transform endItem = m_content.transform.GetChild(m_endIndex);

            Vector3 itemPos = endItem.localPosition;

            // 다음 슬롯의 위치 추출
            switch(m_axis)
            {
                case RectTransform.Axis.Vertical:
                    // One item length plus spacing past the end slot, in the direction the list
                    // grows.
                    itemPos.y += (m_itemRect.height + m_spacingY) * m_directionSign;
                    break;
                case RectTransform.Axis.Horizontal:
                    itemPos.x += (m_itemRect.width + m_spacingX) * m_directionSign;
                    break;
            }

            m_dataIdx += 1;

            // 사용하지 않는 슬롯을 아래에 위치하는 슬롯의 갯수만큼 이동
            // 아이템 정보 갱신
            RefreshData(m_dataIdx, m_startIndex);

            // ItemSlot is a struct, so slot is a copy of the list element.
            if(m_itemDictionary.ContainsKey(m_startIndex))
            {
                m_itemDictionary[m_startIndex] = m_dataIdx;

                ItemSlot slot = m_itemSlotList[m_startIndex];

                slot.posIndex += m_itemSlotList.Count;
                slot.dataIdx = m_dataIdx;
            }

            startItem.localPosition = itemPos;

            m_bAddEnd = true;

            // The moved child becomes the end, and the start wraps to 0 after the last child.
            m_endIndex = m_startIndex;
            m_startIndex += 1;

            // 슬롯 갱신이 최대치에 도달할 경우 슬롯의 맨 위(최소값)로 설정
            if(m_startIndex > m_content.childCount - 1)
            {
                m_startIndex = 0;
            }
        }

        /// <summary>
        /// Reverse of TranslateItemAtEnd: the trailing slot moves one step before the leading slot
        /// and shows the preceding data.
        /// </summary>
        protected virtual void TranslateItemAtStart(bool byRemove = false)
        {
            // With 5 children and m_dataIdx 7 the children show 3 to 7, so dataIndex is 2; it is
            // negative when data 0 is already shown.
            int dataIndex = m_dataIdx - m_content.childCount;   // 다음에 표시 될 슬롯의 데이터 인덱스

            // 출력 가능한 슬롯이 없으면 처리 안함
            if(dataIndex < 0)
            {
                return;
            }

            if(m_endIndex >= m_content.transform.childCount || m_startIndex >= m_content.transform.childCount)
            {
                return;
            }

            Transform startItem = m_content.transform.GetChild(m_startIndex);
            Transform endItem = m_content.transform.GetChild(m_endIndex);

            Vector3 itemPos = startItem.localPosition;

            // 다음 슬롯의 위치 추출
            switch(m_axis)
            {
                case RectTransform.Axis.Vertical:
                    itemPos.y -= (m_itemRect.height + m_spacingY) * m_directionSign;
                    break;
                case RectTransform.Axis.Horizontal:
                    itemPos.x -= (m_itemRect.width + m_spacingX) * m_directionSign;
                    break;
            }

            // The end slot leaves the tail, so the new end shows one data index lower.
            m_dataIdx -= 1;

            // 슬롯이 이동
            endItem.localPosition = itemPos;

            // 아이템 정보 갱신
            RefreshData(dataIndex, m_endIndex);

            if(m_itemDictionary.ContainsKey(m_endIndex))
            {
                m_itemDictionary[m_endIndex] = dataIndex;

                ItemSlot slot = m_itemSlotList[m_endIndex];

                slot.posIndex -= m_itemSlotList.Count;
                slot.dataIdx = dataIndex;
            }

            // Both indices step back by one with wrap-around, so the moved child becomes the new
            // start.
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

        // 스크롤 방향에 대한 Axis 설정 
        protected virtual void SetAxis()
        {
            // Vertical is tested first, so a rect that scrolls both ways is treated as vertical.
            if(m_scrollRect.vertical)
            {
                m_axis = RectTransform.Axis.Vertical;
                m_directionSign = -1;

                if(GetComponent<VerticalLayoutGroup>() != null)
                {
                    // Without a matching layout group, spacing stays 0 and m_padding stays unset,
                    // and GetPaddingSize and RefreshSlotPos read it.
                    m_spacingY = GetComponent<VerticalLayoutGroup>().spacing;
                    m_padding = GetComponent<VerticalLayoutGroup>().padding;
                }
            }
            else if(m_scrollRect.horizontal)
            {
                m_axis = RectTransform.Axis.Horizontal;
                m_directionSign = 1;

                if(GetComponent<HorizontalLayoutGroup>() != null)
                {
                    m_spacingX = GetComponent<HorizontalLayoutGroup>().spacing;
                    m_padding = GetComponent<HorizontalLayoutGroup>().padding;
                }
            }
        }

        // 데이터에 대한 정보 갱신
        protected bool RefreshData(int dataIdx, int itemIndex)
        {
            // The event fires before the index check, so listeners must handle negative indices
            // too; the result is false then, and the grid variant uses it to reset.
            if(OnRefreshData != null)
            {
                OnRefreshData(dataIdx, itemIndex);
            }

            if(dataIdx < 0 || itemIndex < 0)
            {
                return false;
            }

            return true;
        }

        // 최대 슬롯 갯수 설정
        protected virtual void SetViewMaxItemCount()
        {
            switch(m_axis)
            {
                case RectTransform.Axis.Vertical:
                    // Whole items fitting the viewport, plus one for a partly shown item: height
                    // 500, item 100, spacing 10 gives 4 + 1 = 5.
                    m_viewMaxCount = (int)(m_scrollRect.GetComponent<RectTransform>().rect.height / (m_itemRect.height + m_spacingY)) + 1;
                    break;
                case RectTransform.Axis.Horizontal:
                    m_viewMaxCount = (int)(m_scrollRect.GetComponent<RectTransform>().rect.width / (m_itemRect.width + m_spacingX)) + 1;
                    break;
            }
        }

        // 슬롯의 갯수를 계산하여 컨텐츠의 사이즈를 변경
        protected virtual void SetContentSize()
        {
            switch(m_axis)
            {
                case RectTransform.Axis.Vertical:
                    // Only the size along the scroll axis changes; the cross size is kept.
                    m_content.sizeDelta = new Vector2(m_content.sizeDelta.x, GetChangedContentSize());
                    break;
                case RectTransform.Axis.Horizontal:
                    m_content.sizeDelta = new Vector2(GetChangedContentSize(), m_content.sizeDelta.y);
                    break;
            }
        }

        // 컨텐츠 SIZE값 확장 값 계산
        protected virtual float GetChangedContentSize()
        {
            float ret = 0;

            // 스크롤 영역의 좌표값(so the viewport rect)
            RectTransform tr = m_scrollRect.GetComponent<RectTransform>();

            if(tr == null)
            {
                return ret;
            }

            switch(m_axis)
            {
                case RectTransform.Axis.Vertical:
                    {
                        float length = (tr == null) ? 0 : tr.rect.height;
                        // Result is a sizeDelta, so the viewport length is subtracted: 20 items,
                        // step 110, viewport 500 and padding 20 give 2200 - 500 + 20 = 1720; it
                        // can be negative for few items.
                        ret = ((m_itemRect.height + m_spacingY) * m_maxCount) - length;
                    }
                    break;
                case RectTransform.Axis.Horizontal:
                    {
                        float length = (tr == null) ? 0 : tr.rect.width;
                        ret = ((m_itemRect.width + m_spacingX) * m_maxCount) - length;
                    }
                    break;
            }

            ret += GetPaddingSize();

            return ret;
        }

        // 스크롤의 방향에 따른 아이템 사이즈 추출
        protected virtual Rect GetItemRectSize()
        {
            Rect rt = m_itemRect;

            switch(m_axis)
            {
                case RectTransform.Axis.Vertical:
                    // Only the scroll-axis side gets spacing, since the list advances in one
                    // direction only.
                    rt.height = m_itemRect.height + m_spacingY;
                    break;
                case RectTransform.Axis.Horizontal:
                    rt.width = m_itemRect.width + m_spacingX;
                    break;
            }

            return rt;
        }

        // 프리팹의 Rect 정보 가져옴
        protected virtual void SetPrefabRect()
        {
            // Rect sizes may be negative under stretched anchors, hence Math.Abs.
            m_itemRect = m_prefab.GetComponent<RectTransform>().rect;
            m_itemRect.width = Math.Abs(m_itemRect.width);
            m_itemRect.height = Math.Abs(m_itemRect.height);

            // 가중치가 설정되어 있으면 해당 값 대입
            float prefWidth = m_prefab.GetComponent<LayoutElement>().preferredHeight;
            float prevHeight = m_prefab.GetComponent<LayoutElement>().preferredWidth;

            // A positive LayoutElement preferredHeight replaces the height, and a positive
            // preferredWidth replaces the width.
            if(prefWidth > 0)
            {
                m_itemRect.height = prefWidth;
            }
            if(prevHeight > 0)
            {
                m_itemRect.width = prevHeight;
            }
        }

        // Vector2 포지션을 스크롤 방향에 따른 위치 정보를 float값으로 추출
        private float GetDimension(Vector2 vector)
        {
            switch(m_axis)
            {
                case RectTransform.Axis.Vertical:
                    // Picks the coordinate along the scroll axis; both overloads give 0 for any
                    // other axis value.
                    return vector.y; 
                case RectTransform.Axis.Horizontal:
                    return vector.x;
            }

            return 0;
        }

        // Vector3 포지션을 스크롤 방향에 따른 위치 정보를 float값으로 추출
        private float GetDimension(Vector3 vector)
        {
            switch(m_axis)
            {
                case RectTransform.Axis.Vertical:
                    return vector.y; 
                case RectTransform.Axis.Horizontal:
                    return vector.x;
            }

            return 0;
        }

        // 모든 슬롯을 재갱신
        protected void RefreshSlotAll()
        {
            // Child i is put at position i and shown data i, and the map becomes the identity.
            m_itemDictionary.Clear();
            m_itemSlotList.Clear();

            for(int i = 0; i < m_content.childCount; i++)
            {
                RefreshSlotPos(i);
                RefreshData(i, i);

                m_itemSlotList.Add(new ItemSlot
                {
                    dataIdx = i,
                    posIndex = i,
                });

                m_itemDictionary.Add(i, i);
            }
        }

        // 슬롯의 위치를 설정함
        protected virtual void RefreshSlotPos(int idx, Transform item = null)
        {
            // Indices past the children are ignored, even when an item is passed in.
            if(idx >= m_content.childCount)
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
            switch(m_axis)
            {
                // Vertical example: index 3, step 110, top padding 10 gives y = -330 - 10 = -340,
                // with x at the left padding.
                case RectTransform.Axis.Vertical:
                    {
                        // 왼쪽 패딩값
                        pos.x += m_padding.left;

                        // 아이템 세로 사이즈에 곱하기 인덱스 번호를 하여 현재 인덱스의 위치를 설정
                        pos.y -= rt.height * idx;

                        // 윗 쪽 패딩값
                        pos.y -= m_padding.top;
                    }
                    break;
                case RectTransform.Axis.Horizontal:
                    {
                        // 아이템 가로 사이즈에 곱하기 인덱스 번호를 하여 현재 인덱스의 위치를 설정
                        pos.x += rt.width * idx;

                        // 왼쪽 패딩값
                        pos.x += m_padding.left;
                    }
                    break;
            }

            // 위치 설정
            item.localPosition = pos;
        }

        // Auto Layout 같은 컴포넌트 임시 제거
        protected virtual void Start()
        {
            // Disables the auto layout and sizing components on this object, since they would
            // overwrite the positions and size set here; Unity calls Start before the first frame
            // update.
            var compnent = gameObject.GetComponent<ContentSizeFitter>();

            if(compnent != null)
            {
                compnent.enabled = false;
            }

            var group = gameObject.GetComponent<LayoutGroup>();

            if(group != null)
            {
                group.enabled = false;
            }

            var grid = gameObject.GetComponent<DynamicGridSize>();

            if(grid != null)
            {
                grid.enabled = false;
            }
        }
    }
}
