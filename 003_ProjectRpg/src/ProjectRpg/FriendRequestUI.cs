/*
 * Received friend requests shown as a scroll list keyed by sender uid. RefreshRecvFriendList binds
 * the uids from FriendManager's received list once the friend-list response exists, and
 * SetItemData looks each one up. Removal callbacks drop one item or all of them. The header shows
 * the received count over a fixed 30, plus a note when there are none.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ProjectRpg
{
    public class FriendRequestUI : CustomScrollListBoxUI<long, FriendRequestBoxUI>
    {
        [SerializeField]
        Text m_strCount = null;
        [SerializeField]
        Text m_noReqText = null;

        bool m_isLoadedList;

        #region OnClickMethods

        public void OnClickDeleteAll()
        {
            Singleton<GameRequest>.Instance.DeleteFriend(new Protocol.PkReqDeleteFriend() { FriendUid = 0 }); //0을 보내면 전체 삭제요청
        }

        #endregion

        #region Override Methods

        public override void Initialize()
        {
            base.Initialize();

            // Reset so the first OnSelect after initialization may build the list.
            m_isLoadedList = false;
        }

        #endregion

        #region Sub Methods

        public void OnSelect()
        {
            RefreshRecvFriendList();
        }

        public void OnRemoveRecvFriend(long friendID)
        {
            RemoveListItem(friendID);
            SetFriendCountText();
        }

        public void OnRemoveRecvFriendAll()
        {
            RemoveAll();
            SetFriendCountText();
        }

        

        protected override void SetItemData(long uId, FriendRequestBoxUI item)
        {
            FriendInfo friendInfo = Singleton<FriendManager>.Instance.GetRecvFriendInfo(uId);
            item.SetData(friendInfo);
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            // Drops every item when the tab closes.
            RemoveAll();
        }

        void RefreshRecvFriendList()
        {
            // Skips while already loaded or before FriendManager has the friend-list response.
            if (m_isLoadedList || !Singleton<FriendManager>.Instance.IsResFriendList)
            {
                return;
            }

            RemoveAll();

            var friendList = Singleton<FriendManager>.Instance.GetRecvFriendList();

            if (null != friendList)
            {
                SetDataListAsync(friendList.Select(friendInfo => friendInfo.FriendUid));
            }

            SetFriendCountText();
        }

        void SetFriendCountText()
        {
            int cIsHave = Singleton<FriendManager>.Instance.FriendRecvNum;
            int cMax = 30;

             // E.g. 4 requests show "4/30"; at zero the no-requests text appears.
             m_strCount.text = string.Format("{0}/{1}", cIsHave, cMax);
            m_noReqText.gameObject.SetActive(cIsHave == 0);
        }

        #endregion

    }
}
