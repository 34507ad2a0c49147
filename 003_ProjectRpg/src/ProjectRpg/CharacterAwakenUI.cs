/*
 * Popup that confirms and sends an awakening request for the character picked in its list, then
 * plays a growth effect and closes. Initialize clears the controller's awaken state, prepares the
 * list and loads the effect as a hidden child. OnCompleteOpenUI fills the list, and each selection
 * sets AwakenController's target slot. OnClickAwaken asks for confirmation and sends the request
 * with the mail UID stored by SetUp. A successful result event plays the awaken effect, and the
 * effect's done event destroys the popup.
 */
using UnityEngine;
using Protocol;

namespace ProjectRpg
{
    public class CharacterAwakenUI : PopupBaseUI
    {
        #region Properites
        [SerializeField]
        private CharacterAwakenCustomListUI        m_awakenCustomListUI = null;

        private CharacterBoxUI.CharacterGrowthDirectionEffectUI m_growthDirectionEffectUI = null;        
        private long m_mailUid;
        #endregion //Properites

        #region public Functions
        
        public override void Initialize()
        {
            base.Initialize();            
            // Preloaded instances stop after base setup, so no controller state is cleared and no
            // effect child is loaded for them.
            if (m_isPreloadUI)
                return;

            m_mailUid = 0;

            Singleton<GameCharacterManager>.Instance.AwakenController.ClearAwakeInfo();
            this.m_awakenCustomListUI.Initialize();

            // The effect UI is loaded under this popup's GameObject, and its done event closes the
            // popup after a successful awakening.
            m_growthDirectionEffectUI = UIManager.Instance.LoadBaseUIToParent<CharacterBoxUI.CharacterGrowthDirectionEffectUI>(gameObject);
            if (m_growthDirectionEffectUI != null)
            {
                m_growthDirectionEffectUI.SetActive(false);
                m_growthDirectionEffectUI.OnActionDone += OnEventFinishedGrowthDirection;
            }
        }
        
        public void SetUp(long mailUid)
        {
            m_mailUid = mailUid;
        }

        public void OnClickAwaken()
        {
            UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupChaAwaken), delegate
            {
                // Only a Fail return shows the guide dialog; any other result shows nothing here.
                var result = Singleton<GameCharacterManager>.Instance.AwakenController.ReqAwakeningbyAwakeningPotion(m_mailUid);
                if (result == GameResultCode.Fail)
                {
                    UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiChaManageAwakenGuideNone));

                    return;
                }
            });
        }
        #endregion //public Functions

        #region BaseUI methods

        protected override void OnEventBackButton()
        {
            // While the awaken effect is showing, back goes to the effect instead of closing the
            // popup underneath it.
            if (m_growthDirectionEffectUI != null && m_growthDirectionEffectUI.IsActive())
            {
                m_growthDirectionEffectUI.OnEventBackButton();
                return;
            }

            //deActive UI
            DestroyUI();
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            this.m_awakenCustomListUI.CloseUI();
        }

        protected override void OnCompleteOpenUI()
        {
            base.OnCompleteOpenUI();
            if (m_isPreloadUI)
                return;

            // SelectAwakenCharacter is the list's callback, so a click in the list becomes
            // AwakenController.SetTargetSlot.
            this.m_awakenCustomListUI.SetUp(SelectAwakenCharacter);
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();

            Singleton<GameCharacterManager>.Instance.AwakenController.OnActionResultAwakening += OnResultAwakening;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();
            // Unsubscribing is skipped when the singleton reports that the application is
            // quitting, so Instance is not touched then.
            if (!Singleton<GameCharacterManager>.IsApplicationIsQuitting)
                Singleton<GameCharacterManager>.Instance.AwakenController.OnActionResultAwakening -= OnResultAwakening;
        }
        #endregion //BaseUI methods

        #region CANVAS EVENT
        private void SelectAwakenCharacter(long uId)
        {
            Singleton<GameCharacterManager>.Instance.AwakenController.SetTargetSlot(uId);
        }
        #endregion //CANVAS EVENT

        #region NETWORK EVENT
        private void OnResultAwakening(PacketResultCode result, GameCharacterInfo targetCharacterInfo)
        {
            // Failed results are ignored, so the popup stays open and no effect plays.
            if (result != PacketResultCode.SUCCESS)
                return;
                        
            if (m_growthDirectionEffectUI != null)
            {
                m_growthDirectionEffectUI.AwakenDirection(null, targetCharacterInfo);
            }
        }
        #endregion //NETWORK EVENT

        #region GROWTH DIRECTION EFFECT EVENT
        private void OnEventFinishedGrowthDirection()
        {
            DestroyUI();            
        }
        #endregion //GROWTH DIRECTION EFFECT EVENT
    }
}
