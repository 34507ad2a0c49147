/*
 * A popup that shows the reward for each floor of one trial dungeon difficulty. Initialize
 * prepares the inner list, SetupUI labels the difficulty and fills the list for that level, and
 * OnWillBeClosed closes the list.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class TrialRewardInfoUI : PopupBaseUI
    {
        [SerializeField]
        private Text m_difficultyText;

        [SerializeField]
        private TrialRewardInfoListUI m_rewardInfoListUI;

        private int m_dungeonLevel;
        

        public override void Initialize()
        {
            base.Initialize();

            m_rewardInfoListUI.Initialize();
        }

        public void SetupUI(int dungeonLevel)
        {
            m_dungeonLevel = dungeonLevel;

            m_difficultyText.text = Singleton<GameData>.Instance.GetDungeonLevelString(m_dungeonLevel);

            // The list looks up the world set from the dungeon level itself, so only the level
            // number is passed.
            m_rewardInfoListUI.SetupUI(dungeonLevel);
        }

        #region event handler
        
        public void OnClickCloseButton()
        {
            DestroyUI();
        }

        #endregion
        
        #region handler

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            m_rewardInfoListUI.CloseUI();
        }
        
        protected override void OnEventBackButton()
        {
            DestroyUI();
        }

        #endregion
    }
}
