using UnityEngine;
using System;
using System.Collections.Generic;

namespace ProjectRpg
{
    /// <summary>
    /// 추가 증정 영웅 리스트 UI
    /// </summary>
    public class ExSummonListUI : ScrollListBoxUI<int, ExSummonListItemUI>
    {
        /// <summary>
        /// 한 줄에 나오는 개수
        /// </summary>
        private const int MaxCountInLine = 8;

        /// <summary>
        /// SetUp
        /// </summary>
        /// <param name="chrIdList"></param>
        /// <param name="expireTime"></param>
        public void SetUp(List<int> chrIdList, DateTime expireTime)
        {
            // Clears old rows so reopening the popup does not add rows twice.
            ClearListItems();

            for (int index = 0; index < 3; index++)
            {
                ExSummonListItemUI itemUi = AddListItem<ExSummonListItemUI>(index, m_listRoot);

                if (itemUi != null)
                {
                    // Each week takes 16 ids (2 lines of 8): week 0 gets 0-15, week 1 gets 16-31,
                    // week 2 gets 32-47. GetRange throws if the list holds fewer than 48 ids.
                    itemUi.SetUp(index, chrIdList.GetRange(index * (MaxCountInLine * 2), (MaxCountInLine * 2)), expireTime);
                }
            }

            // Scrolls back to the top after a refill.
            m_scrollRect.content.anchoredPosition = Vector2.zero;
        }
    }
}
