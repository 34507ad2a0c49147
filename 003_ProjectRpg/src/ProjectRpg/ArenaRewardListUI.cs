/*
 * Reward table for all arena grades. The first SetUpRewardList call builds one row for each grade
 * that has data and scrolls to the top. Later calls, and OnResArenaRanking, only refresh the
 * existing rows in place.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class ArenaRewardListUI : ScrollListBoxUI<ArenaGradeID, ArenaRewardListBoxUI>
    {
        public void SetUpRewardList()
        {
            if (this.m_isFirstLoad)
            {
                this.InitRewardList();
                this.m_isFirstLoad = false;
                return;
            }
            this.RefreshList();
        }

        public void OnResArenaRanking()
        {
            this.RefreshList();
        }

        private void InitRewardList()
        {
            Array values = Enum.GetValues(typeof(ArenaGradeID));
            int num = values.Length;
            // Starting at 1 skips the first value in Enum.GetValues order. Grades without
            // ArenaGradeData get no row.
            for (int i = 1; i < num; i++)
            {
                ArenaGradeData arenaGradeData = Singleton<GameData>.Instance.GetArenaGradeData((ArenaGradeID)((int)values.GetValue(i)));
                if (arenaGradeData != null)
                {
                    ArenaRewardListBoxUI arenaRewardListBoxUI = this.AddListItem(arenaGradeData.ID, this.m_listRoot);
                    // The my-grade marker is set by comparing the grade id with ArenaInfoManager's
                    // current grade.
                    arenaRewardListBoxUI.SetArenaReward(arenaGradeData, (int)arenaGradeData.ID == Singleton<ArenaInfoManager>.Instance.ArenaGrade);
                }
            }
            this.m_scrollRect.content.anchoredPosition = Vector2.zero;
        }

        private void RefreshList()
        {
            foreach (ArenaRewardListBoxUI current in this.m_itemList)
            {
                current.Refresh();
            }
        }
    }
}
