/*
 * Shows the details of one selected quest: a main or sub type title, an icon, a name, one row per
 * serialized mission slot, two reward slots, and button groups chosen by the quest's client state.
 * SetUp fills all of this from a QuestInfo. The state buttons swap button groups on screen and
 * raise events for the owner to act on. While chained, the panel listens for QuestController's
 * complete-quest result; on a successful normal quest it opens a reward popup and reports that
 * popup's close as OnActionCloseRewardPopup. Shortcut events from the mission rows are passed
 * straight through to this panel's own events.
 */
using DG.Tweening;
using Protocol;

namespace ProjectRpg
{
    using System;
    using TouchScript.Gestures;
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;

    public class QuestInfoUI : BaseUI
    {
        /// <summary>
        /// Inspector-assigned widgets for the two reward slots. SetReward gives only the first slot
        /// a tooltip.
        /// </summary>
        [Serializable]
        public class QuestRewardUI
        {
            public RawImage Reward1Icon;
            public Text Reward1;
            public RawImage Reward2Icon;
            public Text Reward2;
        }
        
        /// <summary>
        /// Set only by SetUp, after the widgets are filled; it keeps its default value until a
        /// quest has been shown.
        /// </summary>
        public QuestID  QuestID { get; private set; }
        /// <summary>
        /// The last state given to SetQuestState. The click handlers change which button groups are
        /// visible but leave this value as it was.
        /// </summary>
        public ClientQuestState QuestState { get; private set; }
        
        [SerializeField] private Text                 m_questTypeTitle     = null;
        [SerializeField] private RawImage             m_questIcon          = null;
        [SerializeField] private Text                 m_questName          = null;
        
        [SerializeField] private QuestMissionInfoUI[] m_questMissionUIs    = null;
        [SerializeField] private QuestRewardUI        m_questRewardUI      = null;     
        
        /// <summary>
        /// SetQuestState shows the new-open, accept and complete groups by state. The open-receive
        /// and reward groups are turned on only by OnClickShowQuest and OnClickComplete.
        /// </summary>
        [SerializeField] private GameObject m_newOpenBtns                   = null;
        [SerializeField] private GameObject m_openReceiveBtns               = null;
        [SerializeField] private GameObject m_acceptBtns                    = null;
        [SerializeField] private GameObject m_acceptShowDialogBtn           = null;
        [SerializeField] private GameObject m_acceptHideDialogBtn           = null;
        [SerializeField] private GameObject m_completeBtns                  = null;
        [SerializeField] private GameObject m_rewardBtns                    = null;

        [SerializeField] private GameObject m_rewardUIPrefab                = null;

        [SerializeField] private GameObject m_questContent                  = null;
        
        public event Action OnActionClickShowQuest;
        public event Action OnActionCloseRewardPopup;
        public event Action OnActionClickComplete;
        public event Action<DungeonID> OnActionShortCut;
        public event Action<MissionMoveID> OnActionShortCutMissionMove;
        
        public override void Initialize()
        {
            base.Initialize();
            // The content stays hidden until SetUp receives a non-null quest.
            m_questContent.SetActive( false );
            
            // Clears the reward icons and texts, resets every mission row and drops the quest
            // icon.
            ResetUI();
            
        } // Initialize
        
        public void SetUp( QuestInfo questInfo )
        {
            // A null quest returns before anything is touched, so whatever was shown before, or
            // the hidden content, stays as it was.
            if( questInfo == null )
            {
                return;
            }
            
            m_questContent.SetActive( true );
            
            // Picks the visible button group first; the mission rows get the same state separately
            // in SetMissions.
            SetQuestState( questInfo.State );
            
            SetTypeTitile( questInfo.IsMainQuest );
            
            SetQuestName( questInfo );
            
            SetMissions( questInfo );
            
            SetReward( questInfo.Data );

            QuestID = questInfo.Data.ID;
            
            m_questIcon.texture = Singleton<GameData>.Instance.GetQuestIcon( questInfo.Data );
            
        } // SetUp        

        public void SetActiveQuestInfoContent( bool isActive )
        {
            m_questContent.SetActive( isActive );
        }
        
        private void SetTypeTitile( bool isMainQuest )
        {
            // Chooses the localized main or sub quest label from the flag.
            m_questTypeTitle.text = isMainQuest ? Singleton<GameData>.Instance.GetString( StringID.UiPopupQuestTypeMain ) : Singleton<GameData>.Instance.GetString( StringID.UiPopupQuestTypeSub);
        }
        
        private void SetQuestName( QuestInfo questInfo )
        {
            m_questName.text = Singleton<GameData>.Instance.GetString( questInfo.Data.QuestTitle );
        }

        private void SetMissions( QuestInfo questInfo )
        {
            // Every mission row is refreshed. Rows past the end of Conditions get null and reset
            // and hide themselves. For example, with three rows and two conditions, rows 0 and 1
            // show missions and row 2 is hidden. The index lets each row find its matching guide
            // fields in the quest data.
            for( var i = 0; i < m_questMissionUIs.Length; ++i )
            {
                var missionUI = m_questMissionUIs[ i ];
                
                missionUI.SetUI( i < questInfo.Conditions.Count ? questInfo.Conditions[ i ]: null,questInfo.State, i, questInfo.Data.ID );
            }
        }

        private void SetReward( QuestData data )
        {
            // Each icon is looked up from the reward type and ID, and each count is printed as
            // plain text.
            m_questRewardUI.Reward1Icon.texture = Singleton<GameData>.Instance.GetItemIcon( data.RewardType01, data.RewardId01 );
            m_questRewardUI.Reward1.text        = data.RewardNum01.ToString();
            TooltipUtil.SetGeneralTooltip( m_questRewardUI.Reward1Icon.gameObject, data.RewardType01, data.RewardId01);
            
            m_questRewardUI.Reward2Icon.texture = Singleton<GameData>.Instance.GetItemIcon( data.RewardType02, data.RewardId02 );
            m_questRewardUI.Reward2.text        = data.RewardNum02.ToString();       
        }
        
        private void ResetUI()
        {
            // Only the visuals are cleared here; QuestID and QuestState keep their previous
            // values.
            ResetQuestRewardUI();   
            ResetQuestMissionUIs();
            
            m_questIcon.texture = null;
        }
        
        private void ResetQuestRewardUI()
        {
            m_questRewardUI.Reward1Icon.texture = null;
            m_questRewardUI.Reward1.text        = string.Empty;
                    
            m_questRewardUI.Reward2Icon.texture = null;
            m_questRewardUI.Reward2.text        = string.Empty;
        }
        
        private void ResetQuestMissionUIs()
        {
            foreach( var missionUI in m_questMissionUIs )
            {
                missionUI.Reset();   
            }
        }

        /// <summary>
        /// Each state group is visible only for its own state. For example, Accept shows only the
        /// accept group, while a state other than Open, Accept or Complete hides all of them. The
        /// open-receive and reward groups always start hidden.
        /// </summary>
        private void SetQuestState( ClientQuestState questState )
        {
            QuestState = questState;
            
            m_newOpenBtns.SetActive( QuestState    == ClientQuestState.Open );
            m_openReceiveBtns.SetActive( false );
            m_acceptBtns.SetActive( QuestState     == ClientQuestState.Accept );
            m_completeBtns.SetActive( QuestState   == ClientQuestState.Complete );
            m_rewardBtns.SetActive(false);
            
            // Entering Accept always resets the dialogue toggle to its show variant.
            if( QuestState == ClientQuestState.Accept )
            {
                ActiveShowDialogueButton();
            }
        }
        
        /// <summary>
        /// Hides the four state groups but leaves the reward group as it is.
        /// </summary>
        public void DiableAllStateBtn()
        {
            m_newOpenBtns.SetActive(false);
            m_openReceiveBtns.SetActive(false);
            m_acceptBtns.SetActive(false);
            m_completeBtns.SetActive(false);
        }
        
        /// <summary>
        /// The show and hide dialogue buttons act as a toggle: each of these two methods leaves
        /// exactly one of them active.
        /// </summary>
        public void ActiveShowDialogueButton()
        {
            m_acceptShowDialogBtn.SetActive(true);
            m_acceptHideDialogBtn.SetActive(false);
        }
        
        public void ActiveHideDialogueButton()
        {
            m_acceptHideDialogBtn.SetActive(true);
            m_acceptShowDialogBtn.SetActive(false);
        }
        
        /// <summary>
        /// Swaps the new-open group for the open-receive group before notifying listeners;
        /// QuestState is not changed here.
        /// </summary>
        public void OnClickShowQuest()
        {
            m_newOpenBtns.SetActive( false );

            m_openReceiveBtns.SetActive(true);
            
            OnActionClickShowQuest?.Invoke();
        }
        
        /// <summary>
        /// Swaps the complete group for the reward group, then notifies listeners. The reward popup
        /// itself opens later, from CompleteQuest.
        /// </summary>
        public void OnClickComplete()
        {
            m_completeBtns.SetActive( false );
            m_rewardBtns.SetActive(true);
            
            OnActionClickComplete?.Invoke();
        }

        /// <summary>
        /// The mission rows are closed along with this panel.
        /// </summary>
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            foreach( var questMissionUI in m_questMissionUIs )
            {
                questMissionUI.CloseUI();
            }
        }

        /// <summary>
        /// Each subscription made here is undone in OnUnchainActions. Chaining twice without
        /// unchaining would attach the handlers twice, so each event would call them twice.
        /// </summary>
        protected override void OnChainActions()
        {
            base.OnChainActions();
            
            Singleton<QuestController>.Instance.OnActionResultCompleteQuest += CompleteQuest;
            foreach( var missionUI in m_questMissionUIs)
            {
                missionUI.OnActionShortCut += OnEventShortCut;
                missionUI.OnActionShortCutMissionMove += OnEventShortCutMissionMove;
            }
        } // OnChainActions
        
        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();
            // The controller is unsubscribed only while the application is not quitting. The
            // mission rows are always unsubscribed.
            if( !Singleton<QuestController>.IsApplicationIsQuitting )
            {
                Singleton<QuestController>.Instance.OnActionResultCompleteQuest -= CompleteQuest;
            }

            foreach( var missionUI in m_questMissionUIs)
            {
                missionUI.OnActionShortCut -= OnEventShortCut;
                missionUI.OnActionShortCutMissionMove -= OnEventShortCutMissionMove;
            }
            
        } // OnUnchainActions
        
        /// <summary>
        /// This handler reacts to any quest completion the controller reports. The popup is chosen
        /// from the questID in the event, not from this panel's QuestID.
        /// </summary>
        private void CompleteQuest( Protocol.PacketResultCode result, Protocol.QuestType questType, int questID )
        {
            // Only a zero result code for a normal quest opens the reward popup; any other code or
            // quest type is ignored.
            if( result == 0 && questType ==  QuestType.Normal )
            {
                ShowRewardItemPopup(questID);
            }
        } // CompleteQuest
        
        private  void ShowRewardItemPopup( int questID )
        {
            // If the quest data is missing, the error is logged and this panel is destroyed
            // instead of showing a popup.
            QuestData questData = Singleton<GameData>.Instance.GetQuestData( (QuestID)questID );
            if( questData == null )
            {
                DalnoTix.LogErrorFormat
                ( 
                    false, 
                    "QuestInfoUI::ShowRewardItemPopup - Not found questData [ID : {0} ]",
                    questID
                );
                DestroyUI();
                return;
            }
            
            // The popup shows only the first reward slot; the second slot is not used here.
            var itemType = questData.RewardType01;
            var itemID   = questData.RewardId01;
            var itemCount = questData.RewardNum01;
            switch( itemType )
            {
                // Character rewards open the character info UI with its close button hidden. That
                // UI's close is reported as OnActionCloseRewardPopup.
                case ItemType.Character:
                {
                    CommonCharacterInfoUI characterInfoUI;                 
                    
                    characterInfoUI = UIManager.Instance.LoadUI<CommonCharacterInfoUI>();
                    characterInfoUI.Setup( (ChrID)itemID );
                    characterInfoUI.SetCloseBtnActive(false);
                    characterInfoUI.OnActionCloseUI += CloseRewardPopupUI;
                    break;
                }                
                case ItemType.Equipment:
                {
                    var equipmentData = Singleton<GameData>.Instance.GetEquipmentData( (EquipmentID)itemID );
                    // Only unique equipment gets an equipment popup. Missing equipment data, or
                    // non-unique equipment (which is also logged as an error), skips the popup and
                    // reports the close at once, so listeners still get their close event.
                    if( null != equipmentData && equipmentData.IsUnique )
                    {
                        CommonEquipInfoUI commonEquipmentInfo = UIManager.Instance.LoadUI<CommonEquipInfoUI>();
                        commonEquipmentInfo.SetEquipmentInfo( new EquipmentInfo( equipmentData ), null, false );
                        commonEquipmentInfo.OnActionCloseUI += CloseRewardPopupUI;
                    }
                    else
                    {
                        if( null != equipmentData && !equipmentData.IsUnique )
                        {
                            DalnoTix.LogError( "invalid quest reward item : reward equip is not unique. : " + equipmentData.ID, true );
                        }
                        CloseRewardPopupUI();
                    }
                }
                    break;
                
                // Any other reward type uses the generic item popup, which also receives the
                // reward count.
                default:
                {
                    CommonItemInfoUI commonItemInfoUI;
                    commonItemInfoUI = UIManager.Instance.LoadUI<CommonItemInfoUI>();
                    commonItemInfoUI.Setup( itemType, itemID, itemCount );
                    commonItemInfoUI.OnActionCloseUI += CloseRewardPopupUI;
                    break;
                }
            }
        }

        private void CloseRewardPopupUI()
        {
            OnActionCloseRewardPopup?.Invoke();
        }

        private void OnEventShortCut( DungeonID dungeonID )
        {
            OnActionShortCut?.Invoke(dungeonID);
        }
        
        private void OnEventShortCutMissionMove( MissionMoveID missionMoveID )
        {
            this.OnActionShortCutMissionMove?.Invoke(missionMoveID);
        }
    }
}
