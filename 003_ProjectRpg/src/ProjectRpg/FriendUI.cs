/*
 * Friends screen with four tabs (list, invite, received requests, find) that switch child panels,
 * plus the friendship point total and a new-friend badge. Each tab click sets m_state, shows the
 * matching panel through SetTabEnable, and asks that panel to reload through OnSelect.
 * OnChainActions subscribes the child panels and this screen to friend manager and player info
 * events. OnUnchainActions removes the same handlers unless the application is quitting. Enabling
 * opens the list tab; disabling resets the state to None.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class FriendUI : BaseUI
    {
        public enum EUIState
        {
            None,
            FriendList,
            FriendInvite,
            FriendRecv,
            FriendFind,
        }

        [SerializeField] private Toggle m_toggleFriendList = null;
        [SerializeField] private Toggle m_toggleFriendInvite = null;
        [SerializeField] private Toggle m_toggleFriendReq = null;
        [SerializeField] private Toggle m_toggleFriendFind = null;
        [SerializeField] private FriendListUI m_friendListUI = null;
        [SerializeField] private FriendInviteUI m_friendInviteUI = null;
        [SerializeField] private FriendRequestUI m_friendRequestUI = null;
        [SerializeField] private FriendFindUI m_friendFindUI = null;
        [SerializeField] private GameObject m_newFriendCountGO = null;
        [SerializeField] private Text m_strNewFriendCount = null;
        [SerializeField] private Text m_friendPointText;
        [SerializeField] private GameObject m_resetNotice = null;

        /// <summary>
        /// The open tab; None at start and after Clear.
        /// </summary>
        private EUIState m_state;

        public void OnClickFriendListTab()
        {
            // Clicking the tab that is already open returns here, so its panel is not reloaded.
            if (m_state == EUIState.FriendList)
                return;

            SetUIState(EUIState.FriendList);
            SetTabEnable();

            m_friendListUI.OnSelect();
            
            // The reset notice shows only on the list tab; every other tab hides it.
            m_resetNotice.SetActive(true);
        }

        public void OnClickInviteFriendTab()
        {
            if (m_state == EUIState.FriendInvite)
                return;

            SetUIState(EUIState.FriendInvite);
            SetTabEnable();

            m_resetNotice.SetActive(false);
        }

        public void OnClickRecvFriendListTab()
        {
            if (m_state == EUIState.FriendRecv)
                return;

            SetUIState(EUIState.FriendRecv);
            SetTabEnable();

            m_friendRequestUI.OnSelect();
            // Opening the received tab hides the new-friend badge that OnAddNewFriend shows.
            m_newFriendCountGO.SetActive(false);
            
            m_resetNotice.SetActive(false);
        }

        public void OnClickFindFriendTab()
        {
            if (m_state == EUIState.FriendFind)
                return;

            SetUIState(EUIState.FriendFind);
            SetTabEnable();

            m_friendFindUI.OnSelect();
            
            m_resetNotice.SetActive(false);
        }

        public override void Initialize()
        {
            base.Initialize();

            m_friendListUI.Initialize();
            m_friendInviteUI.Initialize();
            m_friendRequestUI.Initialize();
            m_friendInviteUI.Initialize();
            m_friendFindUI.Initialize();

            m_newFriendCountGO.SetActive(false);

            // Shows the current total once; later changes arrive through
            // OnActionSetFriendshipPoint.
            SetFriendPoint(Singleton<PlayerInfo>.Instance.FriendshipPoint);
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            m_friendListUI.CloseUI();
            m_friendInviteUI.CloseUI();
            m_friendRequestUI.CloseUI();
            m_friendInviteUI.CloseUI();
            m_friendFindUI.CloseUI();
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();
            
            // Each += here has a matching -= in OnUnchainActions. A handler added here must also
            // be removed there, or it stays attached to the singleton.
            Singleton<FriendManager>.Instance.OnRefreshFreindInfoAll += OnRefreshFriendInfoAll;

            Singleton<FriendManager>.Instance.OnRemoveFriend += m_friendListUI.OnDeleteFriend;
            Singleton<FriendManager>.Instance.OnResSendGift += m_friendListUI.OnResSendGift;

            Singleton<FriendManager>.Instance.OnRemoveFriendRecv += m_friendRequestUI.OnRemoveRecvFriend;
            Singleton<FriendManager>.Instance.OnRemoveAllFriendRecv += m_friendRequestUI.OnRemoveRecvFriendAll;

            Singleton<FriendManager>.Instance.OnRemoveFriendRecommend += m_friendFindUI.OnRemoveRecommendFriend;
            Singleton<FriendManager>.Instance.OnRemoveFriendSend += m_friendFindUI.OnRemoveSendFriend;
            Singleton<FriendManager>.Instance.OnAddFriendSend += m_friendFindUI.OnAddSendFriend;
            Singleton<FriendManager>.Instance.OnFindFriend += m_friendFindUI.OnFindFriend;
            Singleton<FriendManager>.Instance.OnRefreshRecommendFreind += m_friendFindUI.OnRefreshRecommendFreind;

            Singleton<FriendManager>.Instance.OnAddNewFriend += OnAddNewFriend;

            Singleton<PlayerInfo>.Instance.OnActionSetFriendshipPoint += SetFriendPoint;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            // Handlers are removed only when IsApplicationIsQuitting is false, so Instance is not
            // accessed during quit.
            if (Singleton<FriendManager>.IsApplicationIsQuitting == false)
            {
                Singleton<FriendManager>.Instance.OnRefreshFreindInfoAll -= OnRefreshFriendInfoAll;

                Singleton<FriendManager>.Instance.OnRemoveFriend -= m_friendListUI.OnDeleteFriend;
                Singleton<FriendManager>.Instance.OnResSendGift -= m_friendListUI.OnResSendGift;

                Singleton<FriendManager>.Instance.OnRemoveFriendRecv -= m_friendRequestUI.OnRemoveRecvFriend;
                Singleton<FriendManager>.Instance.OnRemoveAllFriendRecv -= m_friendRequestUI.OnRemoveRecvFriendAll;

                Singleton<FriendManager>.Instance.OnRemoveFriendRecommend -= m_friendFindUI.OnRemoveRecommendFriend;
                Singleton<FriendManager>.Instance.OnRemoveFriendSend -= m_friendFindUI.OnRemoveSendFriend;
                Singleton<FriendManager>.Instance.OnAddFriendSend -= m_friendFindUI.OnAddSendFriend;
                Singleton<FriendManager>.Instance.OnFindFriend -= m_friendFindUI.OnFindFriend;
                Singleton<FriendManager>.Instance.OnRefreshRecommendFreind -= m_friendFindUI.OnRefreshRecommendFreind;

                Singleton<FriendManager>.Instance.OnAddNewFriend -= OnAddNewFriend;
            }

            if (Singleton<PlayerInfo>.IsApplicationIsQuitting == false)
            {
                Singleton<PlayerInfo>.Instance.OnActionSetFriendshipPoint -= SetFriendPoint;
            }
        }

        /// <summary>
        /// Reloads only the panel of the open tab; the invite tab and None have no case and do
        /// nothing.
        /// </summary>
        private void OnRefreshFriendInfoAll()
        {
            switch (m_state)
            {
                case EUIState.FriendList:
                    m_friendListUI.OnSelect();
                    break;
                case EUIState.FriendRecv:
                    m_friendRequestUI.OnSelect();
                    break;
                case EUIState.FriendFind:
                    m_friendFindUI.OnSelect();
                    break;
            }
        }
        private void SetUIState(EUIState uistate)
        {
            // Passing the current state sets None instead; for example, FriendList twice gives
            // None. The tab handlers return before calling this with the same state, so from them
            // it always takes the new value.
            m_state = m_state == uistate ? EUIState.None : uistate;
        }

        private void SetTabEnable()
        {
            // Each panel is visible only when it matches m_state; the invite panel is set hidden
            // in every state.
            m_friendListUI.SetActive(m_state == EUIState.FriendList);
            m_friendInviteUI.SetActive(false);
            m_friendRequestUI.SetActive(m_state == EUIState.FriendRecv);
            m_friendFindUI.SetActive(m_state == EUIState.FriendFind);
        }

        private void Clear()
        {
            // Resetting to None lets the next OnEnable pass the guard in OnClickFriendListTab, so
            // the list is reloaded.
            m_state = EUIState.None;
            m_toggleFriendList.isOn = false;
            m_toggleFriendInvite.isOn = false;
            m_toggleFriendList.isOn = false;
            m_toggleFriendReq.isOn = false;

        }

        private void OnAddNewFriend(int newFriendCount)
        {
            // A count of zero or less leaves the badge as it is; only Initialize and opening the
            // received tab hide it.
            if (newFriendCount > 0)
            {
                m_strNewFriendCount.text = newFriendCount.ToString();
                m_newFriendCountGO.SetActive(true);
            }
        }

        private void SetFriendPoint(int point)
        {
            // N0 adds group separators with no decimals; for example, 12345 becomes 12,345 in a
            // culture that uses commas.
            m_friendPointText.text = string.Format("{0:N0}", point);
        }
        
        private void OnEnable()
        {
            // Sets the toggles to the list tab before opening it, so the tab visuals agree with
            // the state.
            m_toggleFriendList.isOn = true;
            m_toggleFriendInvite.isOn = false;
            m_toggleFriendReq.isOn = false;
            m_toggleFriendFind.isOn = false;

            OnClickFriendListTab();
        }

        private void OnDisable()
        {
            Clear();
        }
    }
}
