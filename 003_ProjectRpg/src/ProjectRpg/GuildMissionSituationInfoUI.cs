/*
 * Popup showing guild members' mission contributions, either across all missions or for one
 * mission. Setup picks the title and hands the mission id to the list, where 0 means all missions.
 * Closing the popup also closes the list.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    /// <summary>
    /// 길드 미션 기여도 팝업
    /// </summary>
    public class GuildMissionSituationInfoUI : PopupBaseUI
    {
        [SerializeField]
        private Text m_title = null;
        [SerializeField]
        private GuildMissionSituationListUI m_guildMissionSituationListUI = null;

        //--- Override Method ---
        public override void Initialize()
        {
            base.Initialize();

            m_guildMissionSituationListUI.Initialize();
        }

        public void Setup(int guildMissionId)
        {
            SetTitle(guildMissionId);
            m_guildMissionSituationListUI.Setup(guildMissionId);
        }

        protected override void OnEventBackButton()
        {
            DestroyUI();
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            m_guildMissionSituationListUI.CloseUI();
        }

        /// <summary>
        /// Id 0 gets the all-missions title. Any other id, whichever mission it is, gets one shared
        /// clear-title string.
        /// </summary>
        private void SetTitle(int guildMissionId)
        {
            // 0(전체)
            m_title.text = Singleton<GameData>.Instance.GetString(guildMissionId == 0 ? StringID.UiGuildMissionNameAll : StringID.UiGuildMissionNameClear);
        }
    }
}
