/*
 * Builds the scrolling board list from one page of server data at a time. On a new page it clears
 * every row, then adds the best posts, which are tracked in their own dictionary keyed by content
 * uid, and after them the regular posts. Later pages only append regular posts. After each page,
 * CheckMoreViewState adds, moves or removes a "more" row stored under key 0, whose click is passed
 * on to OnActionReqMoreList. Recommendation updates and lookups check the best rows before the
 * regular rows, because one post can appear in both.
 */
using System.Collections.Generic;
using Protocol;
using System;

namespace ProjectRpg
{
    public class CharacterBoardList : ScrollListBoxUI<long, CharacterBoardListBoxUI>
    {
        //Events ==============================================

        public event Action OnActionReqMoreList;

        //Private Fields =======================================

        private readonly Dictionary<long, CharacterBoardListBoxUI> m_bestItemDictionary = new Dictionary<long, CharacterBoardListBoxUI>();

        //Methods ==============================================

        public CharacterBoardList() {}

        /// <summary>
        /// The best dictionary is emptied too, so a fresh first page can add the same content uids
        /// again without Dictionary.Add throwing on a duplicate key.
        /// </summary>
        public override void ClearListItems()
        {
            base.ClearListItems();
            m_bestItemDictionary.Clear();
        }

        /// <summary>
        /// When isNew is true, the list is rebuilt with best posts first. When it is false, only
        /// the regular posts of a further page are appended below the existing rows.
        /// </summary>
        public void SetUp(PkResCharacterBoardList boardList, bool isNew)
        {
            if (isNew)
            {
                ClearListItems();

                if (boardList.BestContentList != null)
                {
                    for(int i =0; i < boardList.BestContentList.Count; i++)
                    {
                        // Best rows go through AddListBestItem, so GetListBestItem finds them
                        // while the regular lookup does not. That is why the same uid can also be
                        // added as a regular row below.
                        var item = AddListBestItem(boardList.BestContentList[i].ContentUid, m_listRoot);
                        item.SetUp(boardList.BestContentList[i], true);
                    }
                }

            }

            if(boardList.ContentList != null)
            {
                for (int i = 0; i < boardList.ContentList.Count; i++)
                {
                    var item = AddListItem(boardList.ContentList[i].ContentUid, m_listRoot);
                    item.SetUp(boardList.ContentList[i], false);
                }
            }

            // This runs after the page's rows are added, so IsListEnd can find minContentUid among
            // them.
            CheckMoreViewState(isNew, boardList.MinContentUid);
        }

        /// <summary>
        /// Both the best row and the regular row of a post are refreshed, so the two copies show
        /// the same count.
        /// </summary>
        public void RecommendBoard(long contentID, long recommendNum)
        {
            var bestItem = GetListBestItem(contentID);
            if (bestItem != null)
            {
                bestItem.RefreshRecommend(recommendNum);
            }

            var item = GetListItem(contentID);
            if (item != null)
            {
                item.RefreshRecommend(recommendNum);
            }
        }

        /// <summary>
        /// The best row's count wins when both rows exist, and 0 is returned when neither does.
        /// </summary>
        public int GetRecommendNum(long contentID)
        {
            var bestItem = GetListBestItem(contentID);
            if (bestItem != null)
            {
                return bestItem.RecommendNum;
            }

            var item = GetListItem(contentID);
            if(item != null)
            {
                return item.RecommendNum;
            }

            return 0;
        }

        //Private Methods ==============================================

        private CharacterBoardListBoxUI AddListBestItem(long key, UnityEngine.GameObject root)
        {
            var item = UIManager.Instance.LoadUI<CharacterBoardListBoxUI>(m_listItemPrefab, root);
            // Dictionary.Add throws if this uid is already a best row, so best uids must be unique
            // within one first page.
            m_bestItemDictionary.Add(key, item);

            m_itemList.Add(item);
            return item;
        }

        private CharacterBoardListBoxUI GetListBestItem(long key)
        {
            CharacterBoardListBoxUI item;
            if(m_bestItemDictionary.TryGetValue(key, out item))
            {
                return item;
            }

            return null;
        }

        /// <summary>
        /// First page: a "more" row is added under key 0 unless minContentUid is 0 or is already
        /// listed. The row is put into more-view mode by SetUp(null). The subscribers that
        /// OnActionReqMoreList holds at this moment are attached to its click. Later pages: the
        /// existing row is destroyed when the end is reached. Otherwise it is moved to the last
        /// sibling so it stays below the rows just appended. For example, if a later page has
        /// minContentUid 0, GetListItem(0) finds the more row itself, so isEnd is true and the row
        /// is destroyed.
        /// </summary>
        private void CheckMoreViewState(bool isNew, long minContentUid)
        {
            bool isEnd = IsListEnd(minContentUid);

            if (isNew)
            {
                if (minContentUid != 0 && !isEnd)
                {
                    var item = AddListItem(0, m_listRoot);
                    item.SetUp(null, false);
                    item.OnActionReqMoreList += OnActionReqMoreList;
                }
            }
            else
            {
                var item = GetListItem(0);

                if (item != null)
                {
                    if (isEnd)
                    {
                        DestoryItemUI(item);
                    }
                    else
                    {
                        item.transform.SetAsLastSibling();
                    }
                }
            }
        }

        /// <summary>
        /// The list counts as ended when a row keyed by the page's minimum content uid is already
        /// present.
        /// </summary>
        private bool IsListEnd(long endContentID)
        {
            var findItem = GetListItem(endContentID);
            return findItem != null;
        }

        private void OnReqMoreList()
        {
            if (OnActionReqMoreList != null)
            {
                OnActionReqMoreList();
            }
        }
    }
}
