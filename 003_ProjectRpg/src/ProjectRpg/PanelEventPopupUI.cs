/*
 * Event quest popup that lists several mission rows and one final mission row, shows the event
 * period, and routes row button clicks. Initialize registers the static instance and initializes
 * the rows unless the UI is preloaded. SetupUI stores the shortcut callback and fills the period
 * text. While chained, the popup listens to every row and to QuestController's refresh and
 * completion events, and any successful completion or refresh rebuilds all rows. Closing closes
 * the rows and clears both the callback and the static instance.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using URnd = UnityEngine.Random;
using Protocol;


namespace ProjectRpg
{
    public class PanelEventPopupUI : PopupBaseUI
    {
        //============================================================
        #region << Fields >>
        static PanelEventPopupUI s_instance;
        [Header("===== Cache Objects ===== ")]
        [SerializeField]
        Text term;
        [SerializeField]
        PanelEventMissionUI[] m_eventMissionUis;
        [SerializeField]
        PanelEventFinalMissionUI m_eventFinalMissionUI;
        //============================================================
        #endregion << Fields >>
        #region << Properties >>
        public static PanelEventPopupUI Instance
        {
            get
            {
                // Returns null during and after closing, so callers get no reference to a popup
                // that is going away.
                if (s_instance == null || s_instance.IsClosing == true || s_instance.IsClosedUI == true)
                {
                    return null;
                }
                return s_instance;
            }
        }
        #endregion << Properties >>
        #region << Events >>
        public event Action<MissionMoveID> OnActionShortCut;
        #endregion << Events >>
        #region << Initialize & Finalize >>
        public override void Initialize()
        {
            base.Initialize();

            s_instance = this;

            // The instance is registered before this check, so a preloaded popup is reachable
            // through Instance even though its rows are not initialized here.
            if (m_isPreloadUI == true)
            {
                return;
            }

            foreach (PanelEventMissionUI eventMissionUI in m_eventMissionUis)
            {
                eventMissionUI.Initialize();
            }
            m_eventFinalMissionUI.Initialize();
        }

        public void SetupUI(Action<MissionMoveID> onActionShortCut)
        {
            // Plain assignment replaces any earlier listeners instead of adding to them.
            OnActionShortCut = onActionShortCut;

            EventNoticeInfo noticeInfo = Singleton<GameEventManager>.Instance.GetEventNoticeInfo((int)EventPopupID.IDQuest);
            if (noticeInfo != null)
            {
                // Same month/day format as the package popups, e.g. "12/1 ~ 12/15". Without notice
                // info, the text stays unchanged.
                term.text = string.Format("{0}/{1} ~ {2}/{3}", noticeInfo.StartTime.Month, noticeInfo.StartTime.Day, noticeInfo.EndTime.Month, noticeInfo.EndTime.Day);
            }
        }
        //============================================================
        #region << Chain & Unchain actions >>
        protected override void OnChainActions()
        {
            base.OnChainActions();

            foreach (PanelEventMissionUI eventMissionUI in m_eventMissionUis)
            {
                eventMissionUI.OnActionMissionStateButton += OnClickItemMissionStateButton;
            }
            m_eventFinalMissionUI.OnActionMissionStateButton += OnClickItemMissionStateButton;
            QuestController.Instance.OnActionRefreshMissions += OnActionRefreshMissions;
            QuestController.Instance.OnActionResultCompleteQuest += OnResultCompleteMission;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            foreach (PanelEventMissionUI eventMissionUI in m_eventMissionUis)
            {
                eventMissionUI.OnActionMissionStateButton -= OnClickItemMissionStateButton;
            }
            m_eventFinalMissionUI.OnActionMissionStateButton -= OnClickItemMissionStateButton;
            // QuestController.Instance is left alone while the application quits, so these two
            // handlers are only removed during normal closes.
            if (QuestController.IsApplicationIsQuitting == false)
            {
                QuestController.Instance.OnActionRefreshMissions -= OnActionRefreshMissions;
                QuestController.Instance.OnActionResultCompleteQuest -= OnResultCompleteMission;
            }
        }
        #endregion << Chain & Unchain actions >>
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            foreach (PanelEventMissionUI eventMissionUI in m_eventMissionUis)
            {
                eventMissionUI.CloseUI();
            }
            m_eventFinalMissionUI.CloseUI();
            // Cleared so no shortcut fires after the popup closes, since the click handler checks
            // for null.
            OnActionShortCut = null;
            s_instance = null;
        }
        #endregion << Initialize & Finalize >>
        #region << Event handlers >>
        protected override void OnEventBackButton()
        {
            // The back button destroys the popup outright instead of going through the base
            // handling.
            DestroyUI();
        }
        #endregion << Event handlers >>
        #region << Callbacks >>
        void OnClickItemMissionStateButton(EventMissionID missionID)
        {
            IMissionInfo missionInfo = QuestController.Instance.GetMissionInfo(QuestType.GlobalEvent, (int)missionID);
            // Open and Close do nothing here. Accept forwards the mission's move ID to the
            // shortcut callback.
            switch (missionInfo.State)
            {
                case ClientQuestState.Accept:
                    if (OnActionShortCut != null)
                    {
                        OnActionShortCut(missionInfo.MissionMoveID);
                    }
                    break;
                case ClientQuestState.Complete:
                    // Claiming an equipment reward with a full equipment inventory is blocked. The
                    // dialog's callback opens the equipment box and destroys this popup instead of
                    // requesting completion.
                    if (missionInfo.IsRewardInclude(ItemType.Equipment) == true &&
                        Singleton<EquipmentController>.Instance.IsFull == true)
                    {
                        UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupEquipmentMaxKeepSelling), () =>
                        {
                            UIManager.Instance.OpenCharacterBoxUI(CharacterBoxUI.BoxState.Equipment);
                            DestroyUI();
                        });
                    }
                    else
                    {
                        Singleton<QuestController>.Instance.ReqCompleteMission(missionInfo);
                    }
                    break;
            }
        }

        void OnResultCompleteMission(PacketResultCode resultCode, QuestType missionType, int missionID)
        {
            // Failed results leave every row as it was.
            if (resultCode != PacketResultCode.SUCCESS)
            {
                return;
            }

            if (missionType == QuestType.GlobalEvent)
            {
                EventMissionData eventMissionData = GameData.Instance.GetEventMissionData((EventMissionID)missionID);
                // An extra confirmation dialog appears only for global-event missions whose data
                // has SeasonEventType 2. Other completions just refresh.
                if (eventMissionData != null && eventMissionData.SeasonEventType == 2)
                {
                    UIManager.Instance.OpenSystemDialog(GameData.Instance.GetString(StringID.UiPopupHalloweenEventRewardGetcomfirm));
                }
            }

            OnActionRefreshMissions();
        }

        /// <summary>
        /// Rebuilds every row, the final row included. Rows whose mission no longer exists hide
        /// themselves.
        /// </summary>
        void OnActionRefreshMissions()
        {
            foreach (PanelEventMissionUI eventMissionUI in m_eventMissionUis)
            {
                eventMissionUI.RefreshInfo();
            }
            m_eventFinalMissionUI.RefreshInfo();
        }
        #endregion << Callbacks >>
    }
}
