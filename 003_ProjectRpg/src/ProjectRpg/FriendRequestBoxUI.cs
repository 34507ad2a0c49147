/*
 * Entry in the received friend requests list whose buttons send a delete-friend or an
 * accept-friend request for the entry's FriendID.
 */
using UnityEngine;
using ProjectRpg;
using UnityEngine.UI;
using Protocol;

namespace ProjectRpg
{
    public class FriendRequestBoxUI : ItemFriendBase
    {
        public void OnClickCancel()
        {
            Singleton<GameRequest>.Instance.DeleteFriend(new PkReqDeleteFriend() { FriendUid = this.FriendID });
        }

        public void OnClickAccept()
        {
            Singleton<GameRequest>.Instance.AcceptFriend(new PkReqAcceptFriend() { FriendUid = this.FriendID });
        }
    }
}
