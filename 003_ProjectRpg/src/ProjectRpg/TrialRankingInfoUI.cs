/*
 * A popup that shows the ranking list for one trial dungeon difficulty, with a localized
 * difficulty label and an empty-state text. Initialize prepares the inner list before SetupUI
 * fills it, and OnWillBeClosed closes that list too.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class TrialRankingInfoUI : PopupBaseUI
    {
        [SerializeField]
        private Text m_difficultyText;

        [SerializeField]
        private TrialRankingInfoListUI m_rankingInfoListUI;

        [SerializeField]
        private Text m_rankingEmptyText;


        public override void Initialize()
        {
            base.Initialize();

            m_rankingInfoListUI.Initialize();
        }

        public void SetupUI(int dungeonLevel, List<DungeonRankerInfo> rankerInfoList)
        {
            m_difficultyText.text = Singleton<GameData>.Instance.GetDungeonLevelString(dungeonLevel);

            m_rankingInfoListUI.SetupUI(rankerInfoList);
            // The empty text appears only when the ranker list has no entries. The list itself
            // must not be null, because its Count is read here.
            m_rankingEmptyText.gameObject.SetActive(rankerInfoList.Count <= 0);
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

            m_rankingInfoListUI.CloseUI();
        }

        protected override void OnEventBackButton()
        {
            DestroyUI();
        }

        #endregion
    }
}
