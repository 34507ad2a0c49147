/*
 * Tab listing the guild's missions, keyed by mission id. The first Setup after Initialize, after a
 * close or after ClearMissionListAll walks the mission controller and creates or refreshes a row
 * for each mission. Later calls only update the lock notice. A row's shortcut button is forwarded
 * through OnActionShortCut with its move id.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class GuildMissionTabUI : ScrollListBoxUI<int, GuildMissionListItemUI>
    {
        [SerializeField]
        private GameObject m_noticeLock = null;

        private GuildMissionController m_guildMission;

        public event Action<MissionMoveID> OnActionShortCut;

        /// <summary>
        /// Cleared by ClearMissionListAll and on close, so the next Setup runs CreateMissionList
        /// again; the rows themselves are kept and reused.
        /// </summary>
        private bool isLoaded = false;

        public GuildMissionTabUI()
        {

        }

        public override void Initialize()
        {
            m_guildMission = Singleton<GuildManager>.Instance.MissionController;
            base.Initialize();
        }

        public void Setup()
        {
            SetActive(true);

            if (isLoaded == false)
            {
                CreateMissionList();
                isLoaded = true;
            }

            // The lock notice covers the tab whenever the player is not in a guild.
            m_noticeLock.SetActive(Singleton<GuildManager>.Instance.IsJoinedGuild == false);
        }

        public void OnClickMemberMissionStateAll()
        {            
            var ui = UIManager.Instance.LoadUI<GuildMissionSituationInfoUI>();
            if (ui != null)
            {
                // 0: 모든 미션 진행도
                ui.Setup(0);
            }
        }

        public void ClearMissionListAll()
        {
            isLoaded = false;
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            isLoaded = false;
        }

        private void CreateMissionList()
        {
            foreach (var missionInfo in m_guildMission.GetEnumerable())
            {
                // An existing row for the same mission id is refreshed and reused rather than
                // added a second time.
                var item = GetListItem(missionInfo.MissionID);
                if (item == null)
                {
                    item = AddListItem(missionInfo.MissionID, m_listRoot);
                }
                else
                {
                    item.Refresh();
                }

                item.SetupUI(missionInfo, OnClickItemMissionShortCutButton);
            }

            m_scrollRect.content.anchoredPosition = Vector2.zero;
            m_scrollRect.StopMovement();
        }

        private void OnClickItemMissionShortCutButton(MissionMoveID missionMoveID)
        {
            OnActionShortCut?.Invoke(missionMoveID);
        }
    }
}
