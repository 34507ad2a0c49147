/*
 * Runs the quest popup, which coordinates a quest list, a quest detail panel and a dialog panel
 * and sends accept, give-up and complete requests to the quest controller. Initialize registers
 * the static instance and initializes the three child panels, and SetupQuestList then stores the
 * caller's callbacks, selects a quest and may trigger that quest's action at once. QuestID holds
 * the quest currently shown and is what the button handlers, dialog loading and refreshes read.
 * Child panel and controller events are hooked in OnChainActions and removed in OnUnchainActions,
 * and OnWillBeClosed clears the instance, callbacks and QuestID before notifying the caller.
 */
using System;
using Protocol;
using UnityEngine;


namespace ProjectRpg
{
    public class QuestUI : PopupBaseUI
    {
        private static QuestUI s_instance;

        /// <summary>
        /// Returns null not only when no popup is registered but also while the registered popup is
        /// closing or already closed, so callers can treat null as meaning there is no usable quest
        /// popup.
        /// </summary>
        public static QuestUI Instance
        {
            get {
                if (s_instance == null ||
                    s_instance.IsClosing ||
                    s_instance.IsClosedUI) {
                    return null;
                }

                return s_instance;
            }
        }

        /// <summary>
        /// Zero means no quest is selected. Otherwise it only ever holds an ID that GetQuestInfo
        /// resolved at the moment it was set.
        /// </summary>
        public int QuestID { get; private set; }

        #region 인스펙터

        [SerializeField]
        private UnityEngine.UI.Text m_title;

        [SerializeField]
        private QuestInfoUI m_questInfoUI;

        [SerializeField]
        private QuestListUI m_questListUI;

        [SerializeField]
        private QuestDialogUI m_questDialogUI;

        #endregion


        public override void Initialize()
        {
            base.Initialize();

            // Instance depends on this registration, and OnWillBeClosed clears it again.
            s_instance = this;

            // 하위 ui 초기화
            m_questInfoUI.Initialize();
            m_questListUI.Initialize();
            m_questDialogUI.Initialize();

            // 다이얼로그 숨김
            m_questDialogUI.SetActive(false);
        }

        /// <summary>
        /// Prepares the popup for one quest; an ID the controller cannot resolve falls back to
        /// zero, and the first list item is selected instead. The callbacks are assigned rather
        /// than added, so each call replaces the ones from the previous call.
        /// </summary>
        public void SetupQuestList(int questID,
                                   Action<DungeonID> onActionShortCut,
                                   Action<MissionMoveID> onActionShortCutMissionMove,
                                   Action<bool> onActionCloseQuestUi = null)
        {
            // 이벤트 고정
            OnActionShortCut            = onActionShortCut;
            OnActionShortCutMissionMove = onActionShortCutMissionMove;
            OnActionCloseQuestUi        = onActionCloseQuestUi;

            QuestInfo questInfo = Singleton<QuestController>.Instance.GetQuestInfo(questID);
            // If GetQuestInfo returns null for the given ID, QuestID becomes 0 and the first-item
            // branch below is taken.
            QuestID = questInfo != null ? questID : 0;

            // 퀘스트 리스트 UI 활성화
            m_questListUI.SetActive(true);
            // The list is refreshed before anything is selected, so the selection is made against
            // current quest data.
            m_questListUI.OnRefreshQuest();

            // 퀘스트 ID가 0인 경우
            if (QuestID == 0) {
                // 첫번재 퀘스트 선택
                m_questListUI.SelectFirstItem();
            }

            // 다이얼로그 초기 비활성화
            ShowDialog(false);

            m_title.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupQuestListTitle);

            // 해당 퀘스트 선택
            SetQuestInfoInList(QuestID);

            // 인수로 받은 아이디가 valid하다
            if (questInfo != null) {
                // 바로 클릭이벤트 발생
                switch (questInfo.State) {
                    // 열린 퀘스트
                    case ClientQuestState.Open: {
                        // An open quest goes straight into its dialog, as if its show button had
                        // been clicked.
                        m_questInfoUI.OnClickShowQuest();
                    }
                        break;
                    // 받은 퀘스트
                    case ClientQuestState.Accept: {}
                        // An accepted quest only shows its details; no click is simulated.
                        break;
                    // 완료된 퀘스트
                    case ClientQuestState.Complete: {
                        // A completed quest simulates the complete click on the detail panel.
                        m_questInfoUI.OnClickComplete();
                    }
                        break;
                }
            }
        }

        /// <summary>
        /// Order matters here: QuestID is reset before the close callback runs, and that callback
        /// is nulled after it is invoked, so it fires at most once per SetupQuestList.
        /// </summary>
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            s_instance = null;

            // 이벤트 초기화
            OnActionShortCut            = null;
            OnActionShortCutMissionMove = null;

            // 하위 ui 종료
            m_questInfoUI.CloseUI();
            m_questListUI.CloseUI();
            m_questDialogUI.CloseUI();

            // 초기화
            QuestID = 0;

            // UI 종료 통지
            if (OnActionCloseQuestUi != null) {
                // Hands the base class's IsDestroyUIbyCreateOtherUI flag to the caller.
                OnActionCloseQuestUi.Invoke(IsDestroyUIbyCreateOtherUI);
                OnActionCloseQuestUi = null;
            }

        }

        protected override void OnEventBackButton()
        {
            DestroyUI();
        }

        /// <summary>
        /// The show and complete buttons on the detail panel both open the same dialog through
        /// ShowQuestDialog, and list clicks feed SetQuestInfoInList. Every handler added here has a
        /// matching removal in OnUnchainActions.
        /// </summary>
        protected override void OnChainActions()
        {
            base.OnChainActions();

            // 하위 UI 이벤트 등록
            m_questInfoUI.OnActionCloseRewardPopup += OnEventCloseRewardPopupUI;
            m_questInfoUI.OnActionClickShowQuest   += ShowQuestDialog;
            m_questInfoUI.OnActionClickComplete    += ShowQuestDialog;
            m_questInfoUI.OnActionShortCut         += OnEventShortCut;
            m_questInfoUI.OnActionShortCutMissionMove += OnEventShortCutMissionMove;
            m_questListUI.OnActionClickItem        += SetQuestInfoInList;
            m_questDialogUI.OnActionFinishDialog   += OnFinishDialog;

            // 컨트롤러 이벤트
            Singleton<QuestController>.Instance.OnActionResultAcceptQuest += OnResAcceptQuestResult;
            Singleton<QuestController>.Instance.OnActionGiveupQuest       += RefreshQuestState;
            Singleton<QuestController>.Instance.OnActionAddNewLinkQuest   += OnAddNewLinkQuest;
            Singleton<QuestController>.Instance.OnActionAddNewOpenQuest   += OnAddNewOpenQuest;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            // 하위 UI 이벤트 해제
            m_questInfoUI.OnActionCloseRewardPopup -= OnEventCloseRewardPopupUI;
            m_questInfoUI.OnActionClickShowQuest   -= ShowQuestDialog;
            m_questInfoUI.OnActionClickComplete    -= ShowQuestDialog;
            m_questInfoUI.OnActionShortCut         -= OnEventShortCut;
            m_questInfoUI.OnActionShortCutMissionMove -= OnEventShortCutMissionMove;
            m_questListUI.OnActionClickItem        -= SetQuestInfoInList;
            m_questDialogUI.OnActionFinishDialog   -= OnFinishDialog;

            // 컨트롤러 이벤트    
            if (Singleton<QuestController>.IsApplicationIsQuitting == false)
            {
                // Controller handlers are removed only when the controller singleton does not
                // report that the application is quitting.
                Singleton<QuestController>.Instance.OnActionResultAcceptQuest -= OnResAcceptQuestResult;
                Singleton<QuestController>.Instance.OnActionGiveupQuest -= RefreshQuestState;
                Singleton<QuestController>.Instance.OnActionAddNewLinkQuest -= OnAddNewLinkQuest;
                Singleton<QuestController>.Instance.OnActionAddNewOpenQuest -= OnAddNewOpenQuest;
            }
        }

        private void ShowDialog(bool bShow)
        {
            m_questDialogUI.SetActive(bShow);
        }

        #region 컨트롤러 이벤트

        /// <summary>
        /// Keeps QuestID if the controller still resolves it, otherwise resets it to zero, then
        /// rebuilds the list around that ID.
        /// </summary>
        private void OnAddNewLinkQuest(System.Collections.Generic.List<int> openQuestList)
        {
            QuestInfo questInfo = Singleton<QuestController>.Instance.GetQuestInfo(QuestID);
            QuestID = questInfo != null ? QuestID : 0;

            // 리스트의 아이템 상태 갱신
            RefreshQuestState(QuestID);
        }

        /// <summary>
        /// Handled the same way as a new linked quest: the current quest is kept if it is still
        /// known, otherwise zero is used, and then the list is rebuilt.
        /// </summary>
        private void OnAddNewOpenQuest(QuestInfo questInfo)
        {
            QuestID = Singleton<QuestController>.Instance.GetQuestInfo(QuestID) != null ? QuestID : 0;

            // 리스트 아이템 상태 갱신
            RefreshQuestState(QuestID);
        }

        /// <summary>
        /// Only a successful accept refreshes the view; any other result code leaves it unchanged.
        /// </summary>
        private void OnResAcceptQuestResult(PacketResultCode result, int questID)
        {
            if (result == PacketResultCode.Ok) {
                SetQeustAccept(questID);
            }
        }

        private void SetQeustAccept(int questID)
        {
            // 퀘스트 상태 갱신
            RefreshQuestState(questID);
        }

        #endregion

        /// <summary>
        /// Returns to list view: the dialog and detail content are hidden, then the list is shown,
        /// refreshed and given questID as its selection. This runs after an accept, a give-up, new
        /// quests arriving and the reward popup closing.
        /// </summary>
        private void RefreshQuestState(int questID)
        {
            // 다이얼로그 숨김
            ShowDialog(false);

            // 퀘스트 내용 숨김
            m_questInfoUI.SetActiveQuestInfoContent(false);

            // 리스트 활성화
            m_questListUI.SetActive(true);

            // 리스트 갱신
            m_questListUI.OnRefreshQuest();

            // 리스트의 아이템 선택
            m_questListUI.SelectItem(questID);
        }

        #region 쿼스트 정보 UI

        // 퀘스트 정보 UI에 적용
        private void SetQuestInfoInList(int questID)
        {
            // An ID the controller cannot resolve leaves both QuestID and the detail panel as they
            // were.
            QuestInfo questInfo = Singleton<QuestController>.Instance.GetQuestInfo(questID);
            if (questInfo == null) {
                return;
            }

            QuestID = questID;

            // 퀘스트 UI 설정
            m_questInfoUI.SetUp(questInfo);
        }

        /// <summary>
        /// The list is hidden while the dialog shows, and the dialog content is loaded from
        /// QuestID, so QuestID must already point at the quest being opened.
        /// </summary>
        private void ShowQuestDialog()
        {
            m_questListUI.SetActive(false);
            ShowDialog(true);
            SetQuestDialog(QuestID);
        }

        /// <summary>
        /// Refreshes the detail panel for QuestID before the list reappears and reselects that
        /// quest, undoing what ShowQuestDialog did.
        /// </summary>
        private void HideDialogAndRefreshQuest()
        {
            // 다이얼로그 숨김
            ShowDialog(false);

            // 해당 퀘스트 ID로 정보 갱신
            SetQuestInfoInList(QuestID);

            // 리스트 활성화
            m_questListUI.SetActive(true);

            // 신규 아이템 선택
            m_questListUI.SelectItem(QuestID);
        }


        #endregion

        #region 퀘스트 다이얼로그

        private void SetQuestDialog(int questID)
        {
            // 지정된 ID에 해당하는 퀘스트 정보 검색
            QuestInfo questInfo = Singleton<QuestController>.Instance.GetQuestInfo(questID);
            if (questInfo == null) {
                return;
            }

            // Passes both the quest data and its current state to the dialog.
            m_questDialogUI.SetDialog(questInfo.Data, questInfo.State);
        }

        private void OnFinishDialog()
        {
            // 다이얼로그가 종료됐고, 다이얼로그 타입이 수락 가능한 경우
            if (m_questInfoUI.QuestState == ClientQuestState.Accept) {
                // Leaving the dialog for the list happens here only when the detail panel reports
                // the Accept state; in other states finishing the dialog does nothing in this
                // method.
                HideDialogAndRefreshQuest();
            }
        }

        #endregion

        #region 이벤트 함수

        /// <summary>
        /// Forwards shortcut requests from the detail panel to the callback given in
        /// SetupQuestList, if one was given.
        /// </summary>
        private void OnEventShortCut(DungeonID dungeonID)
        {
            if (OnActionShortCut != null) {
                OnActionShortCut.Invoke(dungeonID);
            }
        }

        private void OnEventShortCutMissionMove(MissionMoveID missionMoveID)
        {
            if (OnActionShortCutMissionMove != null) {
                OnActionShortCutMissionMove.Invoke(missionMoveID);
            }
        }

        private void OnEventCloseRewardPopupUI()
        {
            //보상 팝업이 닫혔을 때 퀘스트UI초기화
            QuestID = 0;
            // After the reward popup closes, the selection is dropped and the list is rebuilt with
            // quest ID zero.
            RefreshQuestState(QuestID);
        }

        #endregion

        #region 버튼 함수

        /// <summary>
        /// Clicks are ignored while GameRequest reports a pending request, so a second accept is
        /// not sent before the first one returns; the view updates later through
        /// OnResAcceptQuestResult.
        /// </summary>
        public void OnClickAccept()
        {
            if (Singleton<GameRequest>.Instance.IsWait) {
                return;
            }

            Singleton<QuestController>.Instance.ReqAcceptQuest(
                Singleton<QuestController>.Instance.GetQuestInfo(QuestID));
        }

        public void OnClickCancel()
        {
            HideDialogAndRefreshQuest();
        }

        /// <summary>
        /// Uses the same pending-request guard as accept; the view refreshes when the controller
        /// raises its give-up event.
        /// </summary>
        public void OnClickGiveup()
        {
            if (Singleton<GameRequest>.Instance.IsWait) {
                return;
            }

            Singleton<QuestController>.Instance.ReqGiveUpQuest(
                Singleton<QuestController>.Instance.GetQuestInfo(QuestID));
        }

        /// <summary>
        /// Puts the detail panel's dialogue button into its hide state before the dialog opens.
        /// </summary>
        public void OnClickShowDialogue()
        {
            m_questInfoUI.ActiveHideDialogueButton();

            ShowQuestDialog();
        }

        public void OnClickHideDialogue()
        {
            HideDialogAndRefreshQuest();
        }

        /// <summary>
        /// Completion is refused when the reward includes equipment and the equipment inventory is
        /// full. In that case a system dialog is shown whose callback opens the character box in
        /// its equipment state, and no request is sent.
        /// </summary>
        public void OnClickCompleteReward()
        {
            if (Singleton<GameRequest>.Instance.IsWait) {
                return;
            }

            QuestInfo questInfo = Singleton<QuestController>.Instance.GetQuestInfo(QuestID);
            if (questInfo == null) {
                return;
            }

            if (questInfo.IsRewardInclude(ItemType.Equipment) &&
                Singleton<EquipmentController>.Instance.IsFull) {
                UIManager.Instance.OpenSystemDialog(
                    Singleton<GameData>.Instance.GetString(
                        StringID.UiAlertPopupEquipmentMaxKeepSelling),
                    () => { UIManager.Instance.OpenCharacterBoxUI(CharacterBoxUI.BoxState.Equipment, null); },
                    null,
                    UILayer.None);
                return;
            }

            Singleton<QuestController>.Instance.ReqCompleteQuest(questInfo);
        }

        public void OnClickReceiveRewardNextTime()
        {
            HideDialogAndRefreshQuest();
        }

        #endregion

        /// <summary>
        /// 이벤트 선언부
        /// </summary>
        #region Event Methods

        private event Action<DungeonID>        OnActionShortCut;
        private event Action<MissionMoveID>    OnActionShortCutMissionMove;
        /// <summary>
        /// These are private events set by plain assignment in SetupQuestList. The close callback
        /// is cleared after it fires once, and the shortcut callbacks are cleared when the popup
        /// closes.
        /// </summary>
        private event Action<bool>             OnActionCloseQuestUi;

        #endregion
    }
}
