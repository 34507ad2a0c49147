/*
 * Friend-invite tab that shows the invite count and a lock overlay for players below the unlock
 * level from the game constants. Initialize writes that level into the overlay text, initializes
 * each reward entry, and draws the current count and lock state. While chained, it follows
 * FriendManager's invite-count event and PlayerInfo's level event; unchaining removes both
 * handlers.
 */
using AssetBundles;
using Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class FriendInviteUI : BaseUI
    {
        [SerializeField]
        Text m_inviteNum = null;
        [SerializeField]
        GameObject m_lockUIObject = null;
        [SerializeField]
        InviteRewardInfoUI[] m_inviteRewardInfoUis = null;

        #region SystemMethods
        public override void Initialize()
        {
            base.Initialize();

            if(m_lockUIObject != null)
            {
                var text = m_lockUIObject.GetComponentInChildren<Text>();
                if (null != text)
                {
                    // The float constant is truncated to int, e.g. 10.7 becomes 10;
                    // UnlockInviteFriends uses the same cast, so the text and the check agree.
                    var level = (int)Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.UnlockInviteFriendsLevel);
                    text.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiFriendFriendInviteAlert), level);
                }
            }

            foreach (InviteRewardInfoUI inviteRewardInfoUi in m_inviteRewardInfoUis)
            {
                inviteRewardInfoUi.Initialize();
            }

            OnRefreshInviteNum(Singleton<FriendManager>.Instance.FriendInviteNum);
            UnlockInviteFriends(Singleton<PlayerInfo>.Instance.Level);
        }

        void UnlockInviteFriends(int level)
        {
            if (m_lockUIObject == null) return;
            var requireLv = (int)Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.UnlockInviteFriendsLevel);
            // The overlay shows while the level is below the requirement, e.g. level 9 with 10
            // required is locked and level 10 is unlocked.
            m_lockUIObject.SetActive(level < requireLv);
        }

        #endregion

        #region OnClickMethods
        public void OnClickInviteFreind()
        {
        }
        #endregion

        #region Override Methods

        protected override void OnChainActions()
        {
            base.OnChainActions();
            Singleton<FriendManager>.Instance.OnActionSetInviteNum += OnRefreshInviteNum;
            Singleton<PlayerInfo>.Instance.OnActionSetLevel += UnlockInviteFriends;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();
            

            // Unsubscribing is skipped while quitting, so the singletons are not touched during
            // shutdown.
            if (false == Singleton<FriendManager>.IsApplicationIsQuitting)
            {
                Singleton<FriendManager>.Instance.OnActionSetInviteNum -= OnRefreshInviteNum;
                Singleton<PlayerInfo>.Instance.OnActionSetLevel -= UnlockInviteFriends;
            }
        }


        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
        }

        #endregion

        #region Sub Methods

        void OnRefreshInviteNum(int inviteNum)
        {
            m_inviteNum.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiFriendGameInviteNum), inviteNum);
        }

        #endregion

        void OnEnable()
        {
            // Checks the lock again each time the tab is enabled.
            UnlockInviteFriends(Singleton<PlayerInfo>.Instance.Level);
        }
    }
}
