/*
 * Shows the rank-up preview inside the evolution tab. SetTargetInfo stores the character's rank
 * and the rank one above it, passes the next rank to the shared growth panel, and has RefreshUI
 * draw the next-rank icon and the max level for both ranks. ResetUI clears all of this, hides the
 * panel and shows the not-enough-condition info instead; SetTargetInfo reverses that visibility.
 */
#region Using

using UnityEngine;
using UnityEngine.UI;

#endregion

namespace ProjectRpg.CharacterBoxUI
{
    // 각성 탭내 각성 sub ui 입니다
    // 각성시 성장할 레벨, 능력치를 보여주는 ui입니다
    internal class CharacterEvolutionGrowthInfoUI : BaseUI
    {
        #region Inspector

        [SerializeField] CharacterRankIconUI m_nextRankIconUI;
        [SerializeField] Text m_curMaxLevelText;
        [SerializeField] Text m_nextMaxLevelText;

        [SerializeField] CharacterCommonGrowthInfoUI m_commonGrowthInfoUI;

        [SerializeField] GameObject m_notEnoughConditionInfo;

        #endregion
        
        #region Members

        bool m_isAwaken;
        int m_curRank;
        int m_nextRank;

        #endregion

        #region Functions

        public void ResetUI()
        {
            m_curRank = m_nextRank = 0;
            m_nextRankIconUI.ResetUI();
            m_curMaxLevelText.text = string.Empty;
            m_nextMaxLevelText.text = string.Empty;
            m_commonGrowthInfoUI.Reset();

            // The not-enough-condition object is always toggled opposite to this panel.
            gameObject.SetActive(false);
            m_notEnoughConditionInfo.SetActive(true);
        }

        public void SetTargetInfo(GameCharacterInfo targetInfo)
        {
            m_notEnoughConditionInfo.SetActive(false);
            gameObject.SetActive(true);

            m_isAwaken = targetInfo.IsAwaken;
            m_curRank = targetInfo.Rank;
            // For example, rank 3 gives a next rank of 4, so the texts show GetMaxLevel(3) and
            // GetMaxLevel(4).
            m_nextRank = m_curRank + 1;

            m_commonGrowthInfoUI.SetTargetInfo(targetInfo, m_nextRank);

            RefreshUI();
        }

        #endregion

        #region Private Method

        void RefreshUI()
        {
            m_nextRankIconUI.Refresh(m_isAwaken, m_nextRank);

            m_curMaxLevelText.text = Singleton<GameData>.Instance.GetMaxLevel(m_curRank).ToString();
            m_nextMaxLevelText.text = Singleton<GameData>.Instance.GetMaxLevel(m_nextRank).ToString();
        }
        #endregion

    }
}
