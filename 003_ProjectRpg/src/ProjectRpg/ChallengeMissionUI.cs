/*
 * Drives a tabbed mission popup with daily, weekly, achievement and event tabs, each backed by its
 * own list box that is filled from the QuestController singleton. A toggle handler records the
 * active tab in m_curMissionType and either builds that tab's list on first view or refreshes it
 * later, and the header texts and tab badges are then recomputed from QuestController counts.
 * OnChainActions subscribes to the list boxes' item buttons and to QuestController's result and
 * refresh events, and OnUnchainActions removes the same handlers. An item button either raises
 * OnActionShortCut or requests mission completion, and the completion result comes back through
 * OnResultCompleteMission, which updates the counts and the visible list.
 */
using Protocol;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class ChallengeMissionUI : PopupBaseUI
    {
        [SerializeField]
        private Text m_resetTimeText;

        [SerializeField]
        private Text m_completionRateText;

        [SerializeField]
        private Toggle m_dailyMissionToggle;

        [SerializeField]
        private MissionListBoxUI m_dailyMissionListBoxUI;

        [SerializeField]
        private Text m_completedDailyMissionCountText;

        [SerializeField]
        private Toggle m_weeklyMissionToggle;

        [SerializeField]
        private MissionListBoxUI m_weeklyMissionListBoxUI;

        [SerializeField]
        private Text m_completedWeeklyMissionCountText;

        [SerializeField]
        private Toggle m_achievementToggle;

        [SerializeField]
        private MissionListBoxUI m_achievementListBoxUI;

        [SerializeField]
        private CustomAchievementListBoxUI m_customAchievementListBoxUI;

        [SerializeField]
        private Text m_completedAchievementCountText;

        [SerializeField]
        private Toggle m_eventMissionToggle;

        [SerializeField]
        private MissionListBoxUI m_eventMissionListBoxUI;

        [SerializeField]
        private Text m_completedEventMissionCountText;

        /// <summary>
        /// Tab currently shown. RefreshListBoxUI, RefreshResetTime, RefreshCompletedMission and the
        /// refresh handlers all read it, so it must be set before any of them run for a new tab.
        /// </summary>
        private QuestType m_curMissionType;
        /// <summary>
        /// Set whenever the achievement toggle changes in either direction, so that closing the
        /// popup clears the new-achievement notice only if that tab was involved.
        /// </summary>
        private bool m_needClearNewNotice;
        
        /// <summary>
        /// Raised with the mission's MissionMoveID when the button of an accepted mission is
        /// pressed; OnWillBeClosed drops all subscribers.
        /// </summary>
        public event Action<MissionMoveID> OnActionShortCut;

        public override void Initialize()
        {
            base.Initialize();

            m_dailyMissionListBoxUI.Initialize();
            m_weeklyMissionListBoxUI.Initialize();
            m_achievementListBoxUI.Initialize();
            m_customAchievementListBoxUI.Initialize();
            m_eventMissionListBoxUI.Initialize();
            m_needClearNewNotice = false;

            // Setting isOn fires the toggle's change event only when the value actually changes,
            // so an already-on daily toggle needs its handler called directly to build the first
            // list.
            if (!m_dailyMissionToggle.isOn)
            {
                m_dailyMissionToggle.isOn = true; // Change event
            }
            else
            {
                OnChangedDailyMissionToggle();
            }
        }

        protected override void OnCompleteOpenUI()
        {
            base.OnCompleteOpenUI();

            // A preloaded instance skips the server request. QuestController updates are handled
            // by the events subscribed in OnChainActions.
            if (m_isPreloadUI) return;

            Singleton<QuestController>.Instance.ReqRefreshQuest();
        }

        #region event handler

        public void OnClickBackButton()
        {
            DestroyUI();
        }

        public void OnChangedDailyMissionToggle()
        {
            OnChangedToggle(QuestType.Day, m_dailyMissionToggle, m_dailyMissionListBoxUI);
        }

        public void OnChangedWeeklyMissionToggle()
        {
            OnChangedToggle(QuestType.Week, m_weeklyMissionToggle, m_weeklyMissionListBoxUI);
        }

        public void OnChangedAchievementToggle()
        {
            // This tab shows and fills the custom achievement list. Hiding that list when the
            // toggle turns off mirrors what OnChangedToggle does for the other tabs.
            m_customAchievementListBoxUI.SetActive(m_achievementToggle.isOn);
            m_needClearNewNotice = true;
            if (m_achievementToggle.isOn)
            {
                // The first visit builds the list from all achievements. Later visits only re-sort
                // the existing entries, because their states may have changed while another tab
                // was shown.
                if (!m_customAchievementListBoxUI.IsSetUp)
                {
                    var missionEnumerable = Singleton<QuestController>.Instance.GetMissionEnumerable(QuestType.Achievement);
                    m_customAchievementListBoxUI.SetupUI(missionEnumerable);
                }
                else
                {
                    m_customAchievementListBoxUI.RefreshListSort();
                }
                // Set after the list is ready so that RefreshText reports achievement counts and
                // clears the reset text.
                m_curMissionType = QuestType.Achievement;
                RefreshText();
            }
        }

        public void OnChangedEventMissionToggle()
        {
            OnChangedToggle(QuestType.Event, m_eventMissionToggle, m_eventMissionListBoxUI);
        }

        #endregion

        #region handler

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            // QuestController is not touched while the application is quitting, so on that path
            // the notice is left as it is.
            if (m_needClearNewNotice && !Singleton<QuestController>.IsApplicationIsQuitting)
            {
                Singleton<QuestController>.Instance.ClearNewAchievementNotice();
            }

            // Clearing the event drops every external subscriber, so a closed popup keeps no
            // references to them.
            OnActionShortCut = null;

            m_dailyMissionListBoxUI.CloseUI();
            m_weeklyMissionListBoxUI.CloseUI();
            m_achievementListBoxUI.CloseUI();
            m_eventMissionListBoxUI.CloseUI();
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();

            // All five list boxes forward item button presses to one handler, which branches on
            // the mission state rather than on the tab.
            m_dailyMissionListBoxUI.OnActionItemMissionStateButton += OnClickItemMissionStateButton;
            m_weeklyMissionListBoxUI.OnActionItemMissionStateButton += OnClickItemMissionStateButton;
            m_achievementListBoxUI.OnActionItemMissionStateButton += OnClickItemMissionStateButton;
            m_customAchievementListBoxUI.OnActionItemMissionStateButton += OnClickItemMissionStateButton;
            m_eventMissionListBoxUI.OnActionItemMissionStateButton += OnClickItemMissionStateButton;
            // Each QuestController handler added here is removed again in OnUnchainActions.
            Singleton<QuestController>.Instance.OnActionResultCompleteQuest += OnResultCompleteMission;
            Singleton<QuestController>.Instance.OnActionRefreshedQuest += OnRefreshedMissions;
            Singleton<QuestController>.Instance.OnActionRefreshMissions += OnActionRefreshMissions;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            m_dailyMissionListBoxUI.OnActionItemMissionStateButton -= OnClickItemMissionStateButton;
            m_weeklyMissionListBoxUI.OnActionItemMissionStateButton -= OnClickItemMissionStateButton;
            m_achievementListBoxUI.OnActionItemMissionStateButton -= OnClickItemMissionStateButton;
            m_customAchievementListBoxUI.OnActionItemMissionStateButton -= OnClickItemMissionStateButton;
            m_eventMissionListBoxUI.OnActionItemMissionStateButton -= OnClickItemMissionStateButton;

            // Skipped while quitting so that the singleton is not accessed then. The list box
            // handlers above are removed in either case.
            if (!Singleton<QuestController>.IsApplicationIsQuitting)
            {
                Singleton<QuestController>.Instance.OnActionResultCompleteQuest -= OnResultCompleteMission;
                Singleton<QuestController>.Instance.OnActionRefreshedQuest -= OnRefreshedMissions;
                Singleton<QuestController>.Instance.OnActionRefreshMissions -= OnActionRefreshMissions;
            }
        }

        protected override void OnEventChangedLanguage()
        {
            base.OnEventChangedLanguage();

            // Localized strings are read again for the header, the badges and every list box item.
            RefreshText();
        }

        protected override void OnEventBackButton()
        {
            DestroyUI();
        }

        private void OnResultCompleteMission(PacketResultCode resultCode, QuestType missionType, int missionID)
        {
            // A failed completion request leaves the popup unchanged.
            if (resultCode != PacketResultCode.SUCCESS) return;
            
            // Counts and badges change no matter which tab is shown, so they are refreshed before
            // the tab check.
            RefreshResetTime();
            RefreshCompletedMission();

            // Only the visible tab's list is updated here. A hidden daily, weekly or event list
            // refreshes all its rows when its toggle is next turned on.
            if (m_curMissionType == missionType)
            {
                switch (missionType)
                {
                    case QuestType.Day:
                        m_dailyMissionListBoxUI.Refresh(missionID, true);
                        break;
                    case QuestType.Week:
                        m_weeklyMissionListBoxUI.Refresh(missionID, true);
                        break;
                    case QuestType.Achievement:
                        // Achievements are rebuilt from scratch instead of refreshing one entry,
                        // because the custom list filters and orders entries by state, new flag
                        // and progress.
                        m_customAchievementListBoxUI.RefreshListAll();
                        break;
                    case QuestType.Event:
                        m_eventMissionListBoxUI.Refresh(missionID, true);
                        break;
                }
            }
        }

        private void OnRefreshedMissions(bool isResetDailyMission, bool isResetWeeklyMission)
        {
            // A server-side reset tears down that list box so that its IsSetUp becomes false, and
            // the next RefreshListBoxUI then rebuilds it from current data through SetupUI.
            if (isResetDailyMission)
            {
                m_dailyMissionListBoxUI.Reset();
            }

            if (isResetWeeklyMission)
            {
                m_weeklyMissionListBoxUI.Reset();
            }

            // Rebuilds or re-sorts only the current tab. A reset list on a hidden tab is rebuilt
            // when that tab is opened.
            OnActionRefreshMissions();
            RefreshResetTime();
            RefreshCompletedMission();
        }

        private void OnActionRefreshMissions()
        {
            // Unlike a tab switch, this path always sorts, because mission states may have
            // changed.
            switch (m_curMissionType)
            {
                case QuestType.Day:
                    RefreshListBoxUI(m_dailyMissionListBoxUI, true);
                    break;
                case QuestType.Week:
                    RefreshListBoxUI(m_weeklyMissionListBoxUI, true);
                    break;
                case QuestType.Achievement:
                    m_customAchievementListBoxUI.RefreshListSort();
                    break;
                case QuestType.Event:
                    RefreshListBoxUI(m_eventMissionListBoxUI, true);
                    break;
            }

            RefreshCompletedMission();
        }

        private void OnChangedToggle(QuestType missionType, Toggle toggle, MissionListBoxUI listBoxUI)
        {
            // One handler serves the daily, weekly and event toggles. The toggle that turns off
            // only hides its list, and the one that turns on builds or refreshes its list.
            listBoxUI.SetActive(toggle.isOn);
            if (toggle.isOn)
            {
                // Rows that already exist keep their order on a tab switch, while first-time setup
                // still sorts inside SetupUI.
                Refresh(missionType, listBoxUI, false);
            }
        }

        private void OnClickItemMissionStateButton(IMissionInfo missionInfo)
        {
            // States other than Accept and Complete are ignored.
            switch (missionInfo.State)
            {
                case ClientQuestState.Accept:
                    if (OnActionShortCut != null) OnActionShortCut(missionInfo.MissionMoveID);
                    break;
                case ClientQuestState.Complete:
                    // A completed mission that rewards equipment is not claimed while equipment
                    // storage is full. Instead, the dialog's callback opens the character box on
                    // the equipment page and closes this popup.
                    if (missionInfo.IsRewardInclude(ItemType.Equipment) && Singleton<EquipmentController>.Instance.IsFull)
                    {
                        UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupEquipmentMaxKeepSelling), () =>
                        {
                            UIManager.Instance.OpenCharacterBoxUI(CharacterBoxUI.BoxState.Equipment);
                            DestroyUI();
                        });
                    }
                    else
                    {
                        // The outcome is handled in OnResultCompleteMission when QuestController
                        // raises OnActionResultCompleteQuest.
                        Singleton<QuestController>.Instance.ReqCompleteMission(missionInfo);
                    }
                    break;
            }
        }

        private void Refresh(QuestType missionType, MissionListBoxUI listBoxUI, bool isSort)
        {
            // Must be set before RefreshListBoxUI, whose setup branch fetches missions for
            // m_curMissionType.
            m_curMissionType = missionType;
            RefreshListBoxUI(listBoxUI, isSort);
            RefreshText();
        }

        private void RefreshListBoxUI(MissionListBoxUI listBoxUI, bool isSort)
        {
            // IsSetUp is false after Initialize or Reset, so the first call for a list builds it
            // and later calls refresh the row views in place.
            if (listBoxUI.IsSetUp)
            {
                listBoxUI.Refresh(isSort);
            }
            else
            {
                // The mission type comes from m_curMissionType rather than a parameter, so callers
                // must first set it to the type this list box shows.
                var missionEnumerable = Singleton<QuestController>.Instance.GetMissionEnumerable(m_curMissionType);
                listBoxUI.SetupUI(missionEnumerable, m_curMissionType);
            }
        }

        #endregion

        #region refresh

        private void RefreshText()
        {
            RefreshResetTime();
            RefreshCompletedMission();
            RefreshLisBoxUIText();
        }

        private void RefreshResetTime()
        {
            // The daily and weekly tabs show the same reset guide string, and the achievement and
            // event tabs clear the text.
            switch (m_curMissionType)
            {
                case QuestType.Day:
                    m_resetTimeText.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupQuestResetGuide);
                    break;
                case QuestType.Week:
                    m_resetTimeText.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupQuestResetGuide);
                    break;
                default:
                    m_resetTimeText.text = string.Empty;
                    break;
            }
        }

        private void RefreshCompletedMission()
        {
            // The completion rate counts closed missions against all missions of the current tab;
            // with 4 closed of 10, the format string receives 4 and then 10.
            int missionCount = Singleton<QuestController>.Instance.GetMissionCount(m_curMissionType);
            int closedMissionCount = Singleton<QuestController>.Instance.GetClosedMissionCount(m_curMissionType);
            m_completionRateText.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiAchievementAchievementRate), closedMissionCount, missionCount);
            
            // Badge counts belong to each tab and do not depend on which tab is shown, so every
            // badge is recomputed on each call.
            int dailyCompletedMissionCount = Singleton<QuestController>.Instance.GetCompletedMissionCount(QuestType.Day);
            RefreshCompletedMissionCountText(m_completedDailyMissionCountText, dailyCompletedMissionCount);

            int weeklyCompletedMissionCount = Singleton<QuestController>.Instance.GetCompletedMissionCount(QuestType.Week);
            RefreshCompletedMissionCountText(m_completedWeeklyMissionCountText, weeklyCompletedMissionCount);

            RefreshAchivementCountText();

            int eventCompletedMissionCount = Singleton<QuestController>.Instance.GetCompletedMissionCount(QuestType.Event);
            RefreshCompletedMissionCountText(m_completedEventMissionCountText, eventCompletedMissionCount);
        }

        private void RefreshLisBoxUIText()
        {
            m_dailyMissionListBoxUI.RefreshText();
            m_weeklyMissionListBoxUI.RefreshText();
            m_achievementListBoxUI.RefreshText();
            m_customAchievementListBoxUI.RefreshText();
            m_eventMissionListBoxUI.RefreshText();
        }

        private void RefreshCompletedMissionCountText(Text countText, int completedCount)
        {
            // The badge's parent object is hidden when nothing is completed. For example, 0 hides
            // it and leaves the old text, while 3 shows it with "3".
            countText.transform.parent.gameObject.SetActive(completedCount > 0);
            if (completedCount > 0)
            {
                countText.text = completedCount.ToString();
            }
        }

        private void RefreshAchivementCountText()
        {
            int completedCount = Singleton<QuestController>.Instance.GetCompletedMissionCount(QuestType.Achievement);
            // Hidden first, then shown either for a positive completed count, which takes
            // priority, or for the new-achievement flag, which shows the literal N.
            m_completedAchievementCountText.transform.parent.gameObject.SetActive(false);
            if (completedCount > 0)
            {
                m_completedAchievementCountText.transform.parent.gameObject.SetActive(true);
                m_completedAchievementCountText.text = completedCount.ToString();
            }
            else if (Singleton<QuestController>.Instance.IsNewAchievementNotice)
            {
                m_completedAchievementCountText.transform.parent.gameObject.SetActive(true);
                m_completedAchievementCountText.text = "N";
            }
        }

		#endregion
	}
}
