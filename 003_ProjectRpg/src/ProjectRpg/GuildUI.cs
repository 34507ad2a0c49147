/*
 * Main guild popup that switches between a no-guild toggle group, which opens on the find tab, and
 * an in-guild toggle group, which opens on the info tab. On Initialize it initializes and hides
 * every tab and requests the player's guild info; an R_OK or R_GUILD_NOT_JOINED response then
 * picks the mode. Create, leave and delete responses from GuildManager switch modes again, and
 * each toggle handler hides all tabs before setting up the chosen one. The static Instance gives
 * access while the popup is open, and callbacks from SetupUI forward mission shortcuts and the
 * guild dungeon button to the caller.
 */
using Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class GuildUI : PopupBaseUI
    {
        /// <summary>
        /// Set in Initialize and cleared in OnWillBeClosed.
        /// </summary>
        private static GuildUI s_instance = null;
        public static GuildUI Instance
        {
            get
            {
                // Returns null not only when unset but also while closing or already closed, so
                // callers must null-check it.
                if (s_instance == null || s_instance.IsClosing || s_instance.IsClosedUI)
                    return null;

                return s_instance;
            }
        }

        /// <summary>
        /// Both are set by SetupUI and cleared when closing; OnActionShortCut receives the mission
        /// shortcuts relayed from the mission tab.
        /// </summary>
        event System.Action<MissionMoveID> OnActionShortCut;
        event System.Action OnActionOpenGuildDungeon;

        [SerializeField]
        GuildFindTabUI m_guildFindTabUI;
        [SerializeField]
        GuildCreateTabUI m_guildCreateTabUI;
        [SerializeField]
        GuildInfoTabUI m_guildInfoTabUI;
        [SerializeField]
        GuildMemberTabUI m_guildMemberTabUI;
        [SerializeField]
        GuildMissionTabUI m_guildMissionTabUI;
        [SerializeField]
        GuildApplicantTabUI m_guildApplicantTabUI;
        [SerializeField]
        GuildSkillTabUI m_guildSkillTabUI;
        [SerializeField]
        GuildRankingTabUI m_guildRankingTabUI;
        [SerializeField]
        GuildShopTabUI m_guildShopTabUI;

        [SerializeField]
        Toggle m_guildFindToggle;
        [SerializeField]
        Toggle m_guildInfoToggle;
        [SerializeField]
        Toggle m_guildApplicantToggle;

        [SerializeField]
        GameObject m_noGuildToggleGroup;
        [SerializeField]
        GameObject m_inGuildToggleGroup;
        [SerializeField]
        Text m_newMissionCount;
        [SerializeField]
        Text m_newApplicantCount;
        [SerializeField]
        GameObject m_guildDungeonObject;

        public override void Initialize()
        {
            base.Initialize();
            // Assigned after base.Initialize and before the tabs are set up, so Instance is
            // non-null by the time the guild info request below goes out.
            s_instance = this;

            m_guildFindTabUI.Initialize();
            m_guildCreateTabUI.Initialize();
            m_guildInfoTabUI.Initialize();
            m_guildMemberTabUI.Initialize();
            m_guildMissionTabUI.Initialize();
            m_guildApplicantTabUI.Initialize();
            m_guildSkillTabUI.Initialize();
            m_guildRankingTabUI.Initialize();
            m_guildShopTabUI.Initialize();

            // All tabs start hidden; none shows until a guild info response selects a mode and its
            // tab.
            DeactiveAllTab();
            Refresh();
        }

        public void SetupUI(System.Action<MissionMoveID> onActionShortCut
            , System.Action onActionOpenGuildDungeon)
        {
            // The dungeon entry is shown only while GlobalVariable marks the guild dungeon content
            // active.
            m_guildDungeonObject.SetActive(GlobalVariable.ActiveGuildDungeonContents.IsActive);
            OnActionShortCut = onActionShortCut;
            OnActionOpenGuildDungeon = onActionOpenGuildDungeon;
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            // Cleared first, so Instance returns null for the rest of closing.
            s_instance = null;

            m_guildFindTabUI.CloseUI();
            m_guildCreateTabUI.CloseUI();
            m_guildInfoTabUI.CloseUI();
            m_guildMemberTabUI.CloseUI();
            m_guildMissionTabUI.CloseUI();
            m_guildApplicantTabUI.CloseUI();
            m_guildSkillTabUI.CloseUI();
            m_guildRankingTabUI.CloseUI();
            m_guildShopTabUI.CloseUI();

            // Dropping the callbacks means a closed popup calls nothing on the caller.
            OnActionShortCut = null;
            OnActionOpenGuildDungeon = null;
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();
            Singleton<GuildManager>.Instance.OnActionResCreateGuild += OnResCreateGuild;
            Singleton<GuildManager>.Instance.OnActionResLeaveGuild += OnResLeaveGuild;
            Singleton<GuildManager>.Instance.OnActionResDeleteGuild += OnResDeleteGuild;
            Singleton<GuildManager>.Instance.OnActionResMyGuildInfo += OnResMyGuildInfo;
            // Shortcut requests from the mission tab are relayed through OnMoveToMission to the
            // callback from SetupUI.
            m_guildMissionTabUI.OnActionShortCut += OnMoveToMission;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            // GuildManager handlers are left in place while the application quits; the mission tab
            // handler is removed in every case.
            if (!Singleton<GuildManager>.IsApplicationIsQuitting)
            {
                Singleton<GuildManager>.Instance.OnActionResCreateGuild -= OnResCreateGuild;
                Singleton<GuildManager>.Instance.OnActionResLeaveGuild -= OnResLeaveGuild;
                Singleton<GuildManager>.Instance.OnActionResDeleteGuild -= OnResDeleteGuild;
                Singleton<GuildManager>.Instance.OnActionResMyGuildInfo -= OnResMyGuildInfo;
            }
            m_guildMissionTabUI.OnActionShortCut -= OnMoveToMission;
        }

        protected override void OnEventBackButton()
        {
            DestroyUI();
        }

        void DeactiveAllTab()
        {
            m_guildFindTabUI.SetActive(false);
            m_guildCreateTabUI.SetActive(false);
            m_guildInfoTabUI.SetActive(false);
            m_guildMemberTabUI.SetActive(false);
            m_guildMissionTabUI.SetActive(false);
            m_guildApplicantTabUI.SetActive(false);
            m_guildSkillTabUI.SetActive(false);
            m_guildRankingTabUI.SetActive(false);
            m_guildShopTabUI.SetActive(false);
        }

        void Refresh()
        {
            // A preloaded instance sends no request; only a real open fetches guild info.
            if (m_isPreloadUI)
            {
                return;
            }
            
            Singleton<GuildManager>.Instance.ReqMyGuildInfo();
        }

        void SetNoneGuildMode()
        {
            m_noGuildToggleGroup.SetActive(true);
            m_inGuildToggleGroup.SetActive(false);         
            
            // Setting isOn to its current value doesn't fire a Unity Toggle's onValueChanged, so
            // when the toggle is already on, the handler is called directly to set the tab up.
            if (!m_guildFindToggle.isOn)
            {
                m_guildFindToggle.isOn = true;
            }
            else
            {
                OnClickGuildFindTab(true);
            }

            // The recommended guild list and join requests are fetched only for a popup that is
            // not preloaded.
            if (!m_isPreloadUI)
            {
                Singleton<GuildManager>.Instance.ReqRecommendAndGetJoinRequestGuildList();
            }
        }

        void SetInGuildMode()
        {
            m_noGuildToggleGroup.SetActive(false);
            m_inGuildToggleGroup.SetActive(true);

            if (!m_guildInfoToggle.isOn)
            {
                m_guildInfoToggle.isOn = true;
            }
            else
            {
                OnClickGuildInfoTab(true);
            }

            // Applicant toggle visibility and the badge count are refreshed each time in-guild
            // mode is entered.
            SetApplicantTabState();
            SetActiveApplicantCount(true);
        }

        void OnResCreateGuild(PacketResultCode result)
        {
            if (result == PacketResultCode.R_OK)
            {
                // A successful creation switches straight into in-guild mode.
                SetInGuildMode();
            }
            else
            {
                if (result == PacketResultCode.R_FAIL_CHEK_GUILD_NAME)
                {
                    UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGuildMakingNameOverlap), null);
                }
                else if (result == PacketResultCode.R_ALREADY_APPLIED_GUILD)
                {
                    // This alert appears only when GuildManager reports a pending join request;
                    // otherwise this result shows nothing.
                    if (Singleton<GuildManager>.Instance.IsReqjoinGuild)
                    {
                        UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGuildMakingJoining), null);
                    }
                }

                if (result == PacketResultCode.R_FAIL_CHEK_GUILD_NAME)
                {
                    UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGuildMakingNameOverlap), null);
                }
            }
        }

        void OnResDeleteGuild(PacketResultCode result)
        {
            if (result == PacketResultCode.R_OK)
            {
                // On success the mission and member lists are emptied, so data from the old guild
                // is not shown after switching modes.
                SetNoneGuildMode();
                m_guildMissionTabUI.ClearMissionListAll();
                m_guildMemberTabUI.ClearListAll();
            }
            else
            {
                // The failure alert is shown only while the guild still has members; otherwise no
                // dialog opens.
                if (!Singleton<GuildManager>.Instance.IsEmptyGuild())
                {
                    UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGuildClosingMember), null);
                }
            }
        }

        void OnResLeaveGuild(PacketResultCode result)
        {
            if (result == PacketResultCode.R_OK)
            {
                SetNoneGuildMode();
                m_guildMissionTabUI.ClearMissionListAll();
                m_guildMemberTabUI.ClearListAll();
            }
            else
            {
                // ReqMyGuildInfo is passed as the dialog's callback to fetch fresh guild info,
                // whose response sets the mode again.
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGuildInfoRenewal), Singleton<GuildManager>.Instance.ReqMyGuildInfo);
            }
        }

        void OnResMyGuildInfo(PacketResultCode result)
        {
            if (result == PacketResultCode.R_OK)
            {
                SetInGuildMode();
            }
            else
            {
                // Only R_GUILD_NOT_JOINED switches to no-guild mode; other failures leave the
                // current view as it is.
                if (result == PacketResultCode.R_GUILD_NOT_JOINED)
                {
                    SetNoneGuildMode();
                }
            }
        }

        void SetApplicantTabState()
        {
            // The applicant tab is visible only to members whose class GuildManager counts as
            // managed.
            m_guildApplicantToggle.gameObject.SetActive(Singleton<GuildManager>.Instance.IsManagedMemberClass);
        }

        void SetActiveApplicantCount(bool isActive)
        {
            // Shows or hides the badge's parent object; with isActive true and no new applicants,
            // it calls itself with false to hide it, e.g. 3 new shows "3" and 0 hides the badge.
            m_newApplicantCount.transform.parent.gameObject.SetActive(isActive);
            if (isActive)
            {
                int newAppInum = Singleton<GuildManager>.Instance.NewApplicantNum;
                if(newAppInum > 0)
                {
                    m_newApplicantCount.text = newAppInum.ToString();
                }
                else
                {
                    SetActiveApplicantCount(false);
                }
            }
        }

        void OnMoveToMission(MissionMoveID missionMoveID)
        {
            // Null when SetupUI was never called or after closing, in which case the shortcut is
            // dropped.
            if (OnActionShortCut != null)
            {
                OnActionShortCut(missionMoveID);
            }
        }

        public void OnClickGuildFindTab(bool isOn)
        {
            // Toggles also report being switched off; only the switched-on call sets up a tab, so
            // changing tabs runs one setup.
            if (!isOn)
            {
                return;
            }

            // Every tab is hidden before the chosen tab's Setup runs; GuildSkillTabUI.Setup, for
            // one, re-activates its own tab.
            DeactiveAllTab();
            m_guildFindTabUI.Setup();
        }

        public void OnClickGuildCreateTab(bool isOn)
        {
            if (!isOn)
            {
                return;
            }

            DeactiveAllTab();
            m_guildCreateTabUI.Setup();
        }

        public void OnClickGuildInfoTab(bool isOn)
        {
            if (!isOn)
            {
                return;
            }

            DeactiveAllTab();
            m_guildInfoTabUI.Setup();
        }

        public void OnClickGuildMemberTab(bool isOn)
        {
            if (!isOn)
            {
                return;
            }

            DeactiveAllTab();
            m_guildMemberTabUI.Setup();
        }

        public void OnClickGuildShopTab(bool isOn)
        {
            if (!isOn)
            {
                return;
            }

            DeactiveAllTab();
            m_guildShopTabUI.Setup();
        }

        public void OnClickGuildSkillTab(bool isOn)
        {
            if (!isOn)
            {
                return;
            }

            DeactiveAllTab();
            m_guildSkillTabUI.Setup();
        }

        public void OnClickGuildMissionTab(bool isOn)
        {
            if (!isOn)
            {
                return;
            }

            DeactiveAllTab();
            m_guildMissionTabUI.Setup();
        }

        public void OnClickGuildRankingTab(bool isOn)
        {
            if (!isOn)
            {
                return;
            }

            DeactiveAllTab();
            m_guildRankingTabUI.Setup();
        }

        public void OnClickGuildApplicantTab(bool isOn)
        {
            if (!isOn)
            {
                return;
            }

            DeactiveAllTab();
            m_guildApplicantTabUI.Setup();
            // Opening the applicant tab hides the new-applicant badge.
            SetActiveApplicantCount(false);
        }

        public void OnClickOpenGuildDungeonButton()
        {
            // Null-checked because this callback exists only after SetupUI and is cleared on
            // close.
            if (OnActionOpenGuildDungeon != null)
            {
                OnActionOpenGuildDungeon();
            }
        }
    }
}
