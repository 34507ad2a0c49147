/*
 * Builds and maintains the MissionListItemUI rows for one mission type, keeping them in a list for
 * ordering and in a dictionary keyed by QuestID for single-mission refreshes. Rows are created
 * under a pool object, sorted, and then re-parented under the visible list root. Later re-sorts
 * use the same move-to-pool, sort, move-back sequence. Reset destroys every row and clears
 * IsSetUp, so the owner rebuilds the list through SetupUI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class MissionListBoxUI : BaseUI
    {
        [SerializeField]
        private ScrollRect m_scrollRect;

        [SerializeField]
        private GameObject m_listRoot;
        
        [SerializeField]
        private GameObject m_poolObject;

        [SerializeField]
        private GameObject m_missionListItemPrefab;

        [SerializeField]
        private GameObject m_emptyText;

        /// <summary>
        /// Lets Refresh(missionID, ...) reach one row without scanning the list. It must stay in
        /// step with m_itemList.
        /// </summary>
        private readonly Dictionary<int, MissionListItemUI> m_itemDictionary = new Dictionary<int, MissionListItemUI>();
        private readonly List<MissionListItemUI> m_itemList = new List<MissionListItemUI>();

        public event Action<IMissionInfo> OnActionItemMissionStateButton;

        public bool IsSetUp { get; private set; }

        public override void Initialize()
        {
            base.Initialize();

            SetActive(false);            
            IsSetUp = false;
        }

        public void Reset()
        {
            IsSetUp = false;

            foreach(MissionListItemUI itemUI in m_itemList)
            {
                DestoryItemUI(itemUI);
            }

            m_itemList.Clear();
            m_itemDictionary.Clear();
        }

        public void SetupUI(IEnumerable<IMissionInfo> missionInfos, Protocol.QuestType questType)
        {
            if (questType == Protocol.QuestType.Event)
            {
                // The event list needs EventMissionInfo items, since foreach casts each element.
                // Inactive missions and missions with a nonzero SeasonEventType are skipped.
                foreach (EventMissionInfo eventMissionInfo in missionInfos)
                {
                    if (eventMissionInfo.IsActive == false)
                        continue;

                    if (eventMissionInfo.SeasonEventType != 0)
                        continue;

                    AddListItem(eventMissionInfo, m_poolObject);
                }

                // The empty-state text is updated only for the event list; other types leave it as
                // it is.
                if (m_emptyText != null)
                    m_emptyText.SetActive(m_itemList.Count == 0);
            }
            else
            {
                foreach (IMissionInfo missionInfo in missionInfos)
                {
                    AddListItem(missionInfo, m_poolObject);
                }
            }
            // Rows are sorted while they are still under the pool object and then moved in order,
            // so their sibling order matches the list.
            m_itemList.Sort(CompareListItem);
            MoveAllTo(m_listRoot);

            IsSetUp = true;
        }

        public void Refresh(bool isSort)
        {
            foreach (MissionListItemUI itemUI in m_itemList)
            {
                itemUI.Refresh();
            }

            if (isSort)
            {
                SortListBox();
            }
        }

        public void Refresh(int missionID, bool isSort)
        {
            MissionListItemUI itemUI;
            // An ID without a row is ignored, but sorting still happens when requested.
            if (m_itemDictionary.TryGetValue(missionID, out itemUI))
            {
                itemUI.Refresh();
            }

            if (isSort)
            {
                SortListBox();
            }
        }

        public void RefreshText()
        {
            foreach (MissionListItemUI itemUI in m_itemList)
            {
                itemUI.RefreshText();
            }
        }

        public void SortListBox()
        {
            // SetParent appends each transform as its new parent's last child, so moving every row
            // out and back in sorted order rebuilds the on-screen order.
            MoveAllTo(m_poolObject);
            m_itemList.Sort(CompareListItem);
            MoveAllTo(m_listRoot);
        }

        #region handler

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            // Closing destroys every row, so the next setup starts from an empty list.
            Reset();
        }
        #endregion

        #region event handler

        private void OnClickItemMissionStateButton(IMissionInfo missionInfo)
        {
            if (OnActionItemMissionStateButton != null) OnActionItemMissionStateButton(missionInfo);
        }

        #endregion

        private void AddListItem(IMissionInfo info, GameObject root)
        {
            MissionListItemUI itemUI = UIManager.Instance.LoadUI<MissionListItemUI>(m_missionListItemPrefab, root);
            itemUI.SetupUI(info, OnClickItemMissionStateButton, false);
            // Dictionary.Add throws on a duplicate QuestID, so each mission may appear only once
            // per setup.
            m_itemDictionary.Add(info.QuestID, itemUI);
            m_itemList.Add(itemUI);
        }

        private void DestoryItemUI(MissionListItemUI itemUI)
        {
            itemUI.DestroyUI();
        }

        private void MoveAllTo(GameObject target)
        {
            foreach (MissionListItemUI itemUI in m_itemList)
            {
                itemUI.transform.SetParent(target.transform);
            }
        }

        /// <summary>
        /// Rows in differing states compare ascending when one of them is Close and descending
        /// otherwise, and rows in equal states fall back to ascending MissionID. This is the custom
        /// achievement list's state rule without its new-flag and progress steps.
        /// </summary>
        private int CompareListItem(MissionListItemUI item1, MissionListItemUI item2)
        {
            if (item1.MissionState != item2.MissionState)
            {
                if (item1.MissionState == ClientQuestState.Close || item2.MissionState == ClientQuestState.Close)
                {
                    return item1.MissionState.CompareTo(item2.MissionState);
                }
                return item2.MissionState.CompareTo(item1.MissionState);
            }
            return item1.MissionID.CompareTo(item2.MissionID);
        }
    }
}
