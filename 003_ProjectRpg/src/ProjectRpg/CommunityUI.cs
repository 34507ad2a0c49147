/*
 * Community popup that hosts FriendUI: it initializes FriendUI along with itself and closes it
 * when the popup closes. When opening completes it asks FriendManager for the friend list, unless
 * the popup was preloaded. On close it clears FriendManager's data.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class CommunityUI : PopupBaseUI
    {
        [SerializeField]
        FriendUI m_friendUI = null;

        public override void Initialize()
        {
            base.Initialize();

            m_friendUI.Initialize();
        }

        protected override void OnCompleteOpenUI()
        {
            base.OnCompleteOpenUI();

            if(false == m_isPreloadUI)
            {
                Singleton<FriendManager>.Instance.ReqFriendList();
            }
        }

        public void OnClickBackBtn()
        {
            DestroyUI();
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            // The FriendManager instance is left alone while the application is quitting.
            if(false == Singleton<FriendManager>.IsApplicationIsQuitting)
            {
                Singleton<FriendManager>.Instance.Clear();
            }

            m_friendUI.CloseUI();
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();
        }

        protected override void OnEventBackButton()
        {
            DestroyUI();
        }
    }
}
