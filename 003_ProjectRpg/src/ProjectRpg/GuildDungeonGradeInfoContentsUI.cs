/*
 * Shows the grade info tab and builds its grade list the first time the tab is enabled while the
 * list is empty.
 */
namespace ProjectRpg
{
    using UnityEngine;
    using UnityEngine.UI;

    public class GuildDungeonGradeInfoContentsUI : BaseUI
    {
        [SerializeField]
        private GuildDungeonGradeInfoListUI m_gradeInfoListUI = null;

        //----------------------------------------------------------------------	
        public override void Initialize()
        {
            base.Initialize();
            m_gradeInfoListUI.Initialize();
        }

		public void SetEnableUI(bool isEnable)
		{
			SetActive(isEnable);

			if (!isEnable)
            {
                return;
            }

            if (m_gradeInfoListUI.ItemCount == 0)
            {
                m_gradeInfoListUI.SetupListUI();
            }
        }

        //----------------------------------------------------------------------	
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            // Closing the tab also closes the list.
            m_gradeInfoListUI.CloseUI();
        }
	}
}
