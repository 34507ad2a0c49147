/*
 * Shows achievements in a scrolling list built on CustomScrollListBoxUI, which takes the filtered,
 * sorted mission data and sets up each MissionListItemUI row through SetItemData. Missions in the
 * NotOpen state are left out. CompareListItem orders the remaining entries at build time and is
 * also handed to the base class through OnFuncCompareListItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ProjectRpg
{
    public class CustomAchievementListBoxUI : CustomScrollListBoxUI<IMissionInfo, MissionListItemUI>
    {
        public event Action<IMissionInfo> OnActionItemMissionStateButton;

        public bool IsSetUp { get; private set; }        

        public override void Initialize()
        {
            base.Initialize();

            SetActive(false);
            // The base class receives the same comparer that is used for the initial build.
            OnFuncCompareListItem = CompareListItem;
            IsSetUp = false;
        }

        public void Reset()
        {
            IsSetUp = false;
            RemoveAll();
        }

        public void SetupUI(IEnumerable<IMissionInfo> missionInfos)
        {
            // Existing rows are removed before a rebuild so that a second SetupUI does not
            // duplicate them.
            if (m_dataList.Count > 0)
            {
                RemoveAll();
            }

            List<IMissionInfo> dataList = (from missionInfo in missionInfos
                                           where missionInfo.State != ClientQuestState.NotOpen
                                           select missionInfo).ToList();
            dataList.Sort(CompareListItem);
            SetDataList(dataList);

            IsSetUp = true;
        }

        public void RefreshListSort()
        {
            // 보상받아서 close가 된 미션을 닫은 상태에서 업데이트를 받으면
            // 발생.
            if (!gameObject.activeSelf) return;

            SortListBox();
        }

        public void RefreshListAll()
        {
            // Rebuilds from QuestController's current achievements with the same NotOpen filter
            // and order as SetupUI, and leaves IsSetUp as it is.
            RemoveAll();
            List<IMissionInfo> dataList = (from missionInfo in Singleton<QuestController>.Instance.GetMissionEnumerable(Protocol.QuestType.Achievement)
                                           where missionInfo.State != ClientQuestState.NotOpen
                                           select missionInfo).ToList();
            dataList.Sort(CompareListItem);
            SetDataList(dataList);
        }

        public void RefreshText()
        {
            foreach (MissionListItemUI itemUI in m_itemList)
            {
                (itemUI as MissionListItemUI).RefreshText();
            }
        }

        protected override void SetItemData(IMissionInfo missionInfo, MissionListItemUI item)
        {
            // Every item is treated as an AchievementInfo so that its IsNew flag can mark the row.
            item.SetupUI(missionInfo, OnClickItemMissionStateButton, (missionInfo as AchievementInfo).IsNew);
        }

        private void OnClickItemMissionStateButton(IMissionInfo missionInfo)
        {
            if (OnActionItemMissionStateButton != null) OnActionItemMissionStateButton(missionInfo);
        }

        /// <summary>
        /// Entries in differing states compare by state, ascending when one of them is Close and
        /// descending otherwise. Entries in equal states put new achievements first, because bool
        /// false sorts before true and the comparison is reversed. They then put the higher
        /// progress rate first and finally the lower QuestID. A missing Condition on either side
        /// falls back to QuestID.
        /// </summary>
        private int CompareListItem(IMissionInfo item1, IMissionInfo item2)
        {
            if (item1.State != item2.State)
            {
                if (item1.State == ClientQuestState.Close || item2.State == ClientQuestState.Close)
                {
                    return item1.State.CompareTo(item2.State);
                }
                return item2.State.CompareTo(item1.State);
            }

            if ((item1 as AchievementInfo).IsNew || (item2 as AchievementInfo).IsNew)
            {
                int rank = (item2 as AchievementInfo).IsNew.CompareTo((item1 as AchievementInfo).IsNew);
                return rank == 0 ? item1.QuestID.CompareTo(item2.QuestID) : rank;
            }

            if (item1.Condition == null || item2.Condition == null)
            {
                return item1.QuestID.CompareTo(item2.QuestID);
            }
            else if (item1.Condition.GetProgressRate() != item2.Condition.GetProgressRate())
            {
                return item2.Condition.GetProgressRate().CompareTo(item1.Condition.GetProgressRate());
            }
            return item1.QuestID.CompareTo(item2.QuestID);
        }
    }
}
