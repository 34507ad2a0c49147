/*
 * Friend-search tab with two sub-tabs: recommended players and requests this player has sent that
 * are still pending. Each sub-tab builds boxes from a prefab into its scroll view and tracks them
 * in a list. Removed boxes go back to the UI pool keyed by the prefab name. Lists are built from
 * FriendManager data only after the friend-list response has arrived, then updated item by item
 * through the OnRemove and OnAdd callbacks. A nickname search sends a request whose result arrives
 * through OnFindFriend, which opens a CommonUserInfoUI. Enabling resets to the recommend tab;
 * closing clears state and pools every box.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class FriendFindUI : BaseUI
    {
        /// <summary>
        /// Which sub-tab is shown; None hides both panels.
        /// </summary>
        enum UIState
        {
            None,
            FriendRecommend,
            FirendStandby,
        }

        [SerializeField] Toggle m_toggleRecommend = null;
        [SerializeField] Toggle m_toggleStandby = null;

        [SerializeField] GameObject m_recommendGO = null;
        [SerializeField] GameObject m_standreqGO = null;

        [SerializeField] GameObject m_recommendPrefab = null;
        [SerializeField] GameObject m_standreqPrefab = null;
        [SerializeField] ScrollRect m_recommandScrollRect = null;
        [SerializeField] ScrollRect m_standreqScrollRect = null;
        [SerializeField] CustomInputFieldUI m_findFriendInputFieldUI = null;
        [SerializeField] Text m_strStandCount = null;
        
        FriendFindUI.UIState m_uiState;
        /// <summary>
        /// Checked by the refresh methods, which skip a rebuild while the flag is true unless
        /// forced; Initialize resets both to false.
        /// </summary>
        bool m_isLoadedRecommendList;
        bool m_isLoadedSendList;
        /// <summary>
        /// Boxes currently in the scroll views; each entry must go back to the pool under its
        /// matching prefab name.
        /// </summary>
        List<FriendFindRecommendBoxUI> m_recommendList = new List<FriendFindRecommendBoxUI>();
        List<FriendFindStandbyBoxUI> m_sendList = new List<FriendFindStandbyBoxUI>();


        
        


        /// <summary>
        /// Only sends the request; no rebuild happens here, and OnRefreshRecommendFreind is the
        /// path that forces one.
        /// </summary>
        public void OnClickRefreshRecommandList()
        {
            Singleton<GameRequest>.Instance.GetRecommendFriendList();
        }

        public void OnClickBtnFindFriend()
        {
            // Null or empty input sends nothing.
            if (false == string.IsNullOrEmpty(m_findFriendInputFieldUI.InputText))
            {
                Singleton<FriendManager>.Instance.ReqFindFriend(m_findFriendInputFieldUI.InputText);
            }
        }

        public void OnClickRecommendToggle()
        {
            // Clicking the active tab returns early, which also stops SetUIState from toggling the
            // state back to None.
            if (m_uiState == UIState.FriendRecommend)
                return;
                         
            SetUIState(UIState.FriendRecommend);
            SetTabEnable();
        }

        public void OnClickStandByToggle()
        {
            if (m_uiState == UIState.FirendStandby)
                return;
                        
            SetUIState(UIState.FirendStandby);
            SetTabEnable();
        }


        public override void Initialize()
        {
            base.Initialize();

            m_isLoadedRecommendList = false;
            m_isLoadedSendList = false;

            m_findFriendInputFieldUI.Initialize();
            m_findFriendInputFieldUI.SetupUI(TouchInputType.Nickname);
        }

        /// <summary>
        /// Builds both lists when the tab is selected; each list builds only once the friend-list
        /// response exists.
        /// </summary>
        public void OnSelect()
        {
            RefreshRecommendList();
            RefreshSendList();
        }

        public void OnRemoveRecommendFriend(long friendID)
        {
            // Removes at most one box; the break is required, because continuing the foreach after
            // the list changed would throw.
            foreach (FriendFindRecommendBoxUI friendInfo in m_recommendList)
            {
                if (friendInfo.FriendID == friendID)
                {
                    m_recommendList.Remove(friendInfo);
                    ResourceManager.ReturnToUIPool(m_recommendPrefab.name, friendInfo.gameObject);
                    break;
                }
            }
        }

        public void OnRemoveSendFriend(long friendID)
        {
            foreach (FriendFindStandbyBoxUI standby in m_sendList)
            {
                if (standby.FriendID == friendID)
                {
                    m_sendList.Remove(standby);
                    ResourceManager.ReturnToUIPool(m_standreqPrefab.name, standby.gameObject);
                    break;
                }
            }

            SetFriendCountText();
        }

        public void OnAddSendFriend(FriendInfo friendInfo)
        {
            bool isHaveToSendList = false;

            // Duplicate check by uid: a friend already listed gets no second box, but the count
            // text is still refreshed.
            foreach (FriendFindStandbyBoxUI standby in m_sendList)
            {
                if (standby.FriendID == friendInfo.FriendUid)
                {
                    isHaveToSendList = true;
                }
            }

            if (isHaveToSendList == false)
            {
                FriendFindStandbyBoxUI standbyUI = UIManager.Instance.LoadUI<FriendFindStandbyBoxUI>(m_standreqPrefab, m_standreqScrollRect.content.gameObject);
                if (null != standbyUI)
                {
                    standbyUI.SetData(friendInfo);
                    m_sendList.Add(standbyUI);
                }
            }

            SetFriendCountText();
        }

        public void OnFindFriend(FindFriendInfo findFriendInfo)
        {
            // 받아온 정보로 UI세팅
            if (null == findFriendInfo)
            {
                return;
            }

            // Opens the profile popup in its search layout, which offers only a friend request.
            var visitUI = UIManager.Instance.LoadUI<CommonUserInfoUI>();

            if(null != visitUI)
            {
                visitUI.SetupUI(CommonUserInfoUI.UiType.FindFriend, findFriendInfo);
            }
            
        }

        public void OnRefreshRecommendFreind()
        {
            RefreshRecommendList(true);
        }






        #region Override Methods

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            // Resets the tab state and input, then pools every box in both lists.
            Clear();
            RemoveAll();

            m_findFriendInputFieldUI.CloseUI();
        }
        #endregion






        #region Sub Methods

        private void SetUIState(UIState uistate)
        {
            // Selecting the current state again clears it to None, e.g. FriendRecommend selected
            // twice gives None; the toggle callers return early first, so through them this always
            // switches.
            m_uiState = (m_uiState == uistate) ? UIState.None : uistate;
        }
        void SetTabEnable()
        {
            // At most one content panel is active, and none when the state is None.
            m_recommendGO.SetActive(m_uiState == UIState.FriendRecommend);
            m_standreqGO.SetActive(m_uiState == UIState.FirendStandby);
        }

        void Clear()
        {
            m_uiState = UIState.None;

            m_findFriendInputFieldUI.ClearText();

            // Resets the toggle visuals to the recommend tab while m_uiState stays None, so a
            // following OnClickRecommendToggle is not skipped.
            m_toggleRecommend.isOn = true;
            m_toggleStandby.isOn = false;
        }

        void RemoveAll()
        {
            RemoveRecommendAll();
            RemoveSendAll();
        }

        void RefreshRecommendList(bool isMustRefresh = false)
        {
            // Unforced calls skip when the list is already loaded or the friend-list response has
            // not arrived; forced calls always rebuild.
            if(false == isMustRefresh)
            {
                if (m_isLoadedRecommendList || false == Singleton<FriendManager>.Instance.IsResFriendList)
                {
                    return;
                }
            }
            
            RemoveRecommendAll();

            var friendList = Singleton<FriendManager>.Instance.GetRecommendFriendList();

            foreach (FriendInfo friendInfo in friendList)
            {
                FriendFindRecommendBoxUI friendBox = UIManager.Instance.LoadUI<FriendFindRecommendBoxUI>(m_recommendPrefab, m_recommandScrollRect.content.gameObject);
                if (null != friendBox)
                {
                    friendBox.SetData(friendInfo);
                    m_recommendList.Add(friendBox);
                }
            }

            // Scrolls the rebuilt list back to the top.
            m_recommandScrollRect.content.anchoredPosition = Vector2.zero;
        }

        void RefreshSendList()
        {
            if (m_isLoadedSendList || false == Singleton<FriendManager>.Instance.IsResFriendList)
            {
                return;
            }

            RemoveSendAll();

            var friendList = Singleton<FriendManager>.Instance.GetSendFriendList();

            foreach (FriendInfo friendInfo in friendList)
            {
                FriendFindStandbyBoxUI standbyUI = UIManager.Instance.LoadUI<FriendFindStandbyBoxUI>(m_standreqPrefab, m_standreqScrollRect.content.gameObject);
                if (null != standbyUI)
                {
                    standbyUI.SetData(friendInfo);
                    m_sendList.Add(standbyUI);
                }
            }

            m_standreqScrollRect.content.anchoredPosition = Vector2.zero;

            SetFriendCountText();
        }

        void RemoveRecommendAll()
        {
            // Pools and removes from the front until the list is empty, so the list never keeps a
            // box that is already pooled.
            while (m_recommendList.Count > 0)
            {
                ResourceManager.ReturnToUIPool(m_recommendPrefab.name, m_recommendList[0].gameObject);
                m_recommendList.RemoveAt(0);
            }
        }

        void RemoveSendAll()
        {
            while (m_sendList.Count > 0)
            {
                ResourceManager.ReturnToUIPool(m_standreqPrefab.name, m_sendList[0].gameObject);
                m_sendList.RemoveAt(0);
            }
        }

        void SetFriendCountText()
        {
            // With entries it shows the label plus the count over a fixed 10, e.g. 3 entries give
            // "label 3/10"; with none it shows a separate no-requests string.
            if (m_sendList.Count > 0)
            {
                int countStandby = m_sendList.Count;
                int MountStandby = 10;
                m_strStandCount.text = string.Format("{0} {1}/{2}", Singleton<GameData>.Instance.GetString(StringID.UiFriendFriendFindingRequestStandByNum), countStandby, MountStandby);
            }
            else
            {
                m_strStandCount.text = Singleton<GameData>.Instance.GetString(StringID.UiFriendFriendFindingRequestStandByNone);
            }
        }

        #endregion




        protected override void OnEnable()
        {
            base.OnEnable();

            // Clear runs first so m_uiState is None; the recommend click then really switches and
            // shows the recommend panel.
            Clear();
            OnClickRecommendToggle();
        }




    }
}
