/*
 * Shows the level and growth percentage a character would reach in a pass-down preview.
 * SetTargetInfo stores the rank with the current and next level and exp, passes them to the common
 * growth UI and calls RefreshUI; SetNextLevelExp later moves only the next values. RefreshUI shows
 * the next level and a percent that counts each gained level as 100 plus the exp fraction. ResetUI
 * zeroes the values and hides the main info, and it also runs when the UI closes.
 */
using GameLogic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg.CharacterBoxUI
{
    class CharacterPassDownGrowthInfoUI : BaseUI
    {
        [SerializeField] private GameObject     m_mainInfoObject = null;
        [SerializeField] private Text           m_levelText = null;
        [SerializeField] private Image          m_expGauge = null;
        [SerializeField] private Text           m_expPercenText = null;
        [SerializeField] private CharacterCommonGrowthInfoUI m_commonGrowthInfoUI = null;

        private int m_rank = 0;
        private int m_curLevel = 0;
        private int m_curExp = 0;
        private int m_nextLevel = 0;
        private int m_nextExp = 0;

        public void ResetUI()
        {
            m_rank = 0;
            m_curLevel = m_nextLevel = 0;
            m_curExp = m_nextExp = 0;

            // ResetUI also runs from OnWillBeClosed, so the string lookup is skipped while the
            // application is quitting.
            if(!GameData.IsApplicationIsQuitting)
                m_levelText.text = string.Format("{0}{1}", GameData.Instance.GetString(StringID.UiCommonLv), 0);
            
            m_expGauge.fillAmount = 0.0f;
            m_expPercenText.text = string.Format("{0}%", 0);
            
            m_commonGrowthInfoUI.Reset();
            m_mainInfoObject.SetActive(false);
        }

        public void SetTargetInfo(GameCharacterInfo targetInfo)
        {
            // With no preview, the current and next values are equal, so the percent is just the
            // exp fraction of the current level.
            SetTargetInfo(targetInfo, targetInfo.Level, targetInfo.Exp, targetInfo.Level, targetInfo.Exp);
        }

        public void SetTargetInfo(GameCharacterInfo targetInfo, int curLevel, int curExp, int nextLevel, int nextExp)
        {
            m_mainInfoObject.SetActive(true);
            
            m_rank = targetInfo.Rank;
            m_curLevel = curLevel;
            m_curExp = curExp;
            m_nextLevel = nextLevel;
            m_nextExp = nextExp;
            
            m_commonGrowthInfoUI.SetTargetInfo(targetInfo, m_rank, m_curLevel, targetInfo.StrengthenLevel, m_rank, m_nextLevel, targetInfo.StrengthenLevel);
            
			RefreshUI();
        }

        public void SetNextLevelExp(int level, int exp)
        {
            m_nextLevel = level;
            m_nextExp = exp;
            
            m_commonGrowthInfoUI.SetNextLevel(m_nextLevel);

            RefreshUI();
        }

        // ------------------------------------------------------ //

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            ResetUI();
        }

		// ------------------------------------------------------ //

		private void RefreshUI()
		{
            m_levelText.text = string.Format("{0}{1}", GameData.Instance.GetString(StringID.UiCommonLv), m_nextLevel);

            // Example: current level 10 and next level 12, with 50 of 200 needed exp, gives 200
            // plus 25, shown as "225%". At max level the gauge is full and only the level part
            // counts.
            int addGrowPercent = (m_nextLevel - m_curLevel) * 100;
			
            if(GameData.Instance.IsMaxLevel(m_nextLevel, m_rank))
			{
				m_expGauge.fillAmount = 1.0f;
            }
			else
            {
				var needExp = GameData.Instance.GetNeedExpOfCharacterLevel(m_nextLevel, m_rank);
				var fillAmount = ((float)m_nextExp / (float)needExp);
				m_expGauge.fillAmount = fillAmount;

				addGrowPercent += (int)(fillAmount * 100);
			}
			
			m_expPercenText.text = string.Format("{0}%", addGrowPercent);
		}
	}
}
