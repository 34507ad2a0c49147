/*
 * Shows the guild dungeon end-reward tab, which holds the grade reward list.
 */
namespace ProjectRpg
{
    using UnityEngine;
    using UnityEngine.UI;

    public class GuildDungeonEndRewardContentsUI : BaseUI
    {
        [SerializeField]
        private GuildDungeonEndRewardListUI m_endRewardListUI = null;

        //----------------------------------------------------------------------	
        public override void Initialize()
        {
            base.Initialize();
            m_endRewardListUI.Initialize();
        }

        public void SetEnableUI(bool isEnable)
        {
            SetActive(isEnable);

            if (!isEnable)
            {
                return;
            }
            
            // The list is built on the first enable, while it has no rows; disabling only hides
            // the tab.
            if (m_endRewardListUI.ItemCount == 0)
            {
                m_endRewardListUI.SetupListUI();
            }
        }

        //----------------------------------------------------------------------	
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            
            // Closing the tab also closes the list.
            m_endRewardListUI.CloseUI();
        }
    }
}
