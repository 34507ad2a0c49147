/*
 * Entry in the find-friend standby list whose buttons send a delete-friend request for its
 * FriendID or a visit request to that player.
 */
using UnityEngine;
using ProjectRpg;
using UnityEngine.UI;
using Protocol;

namespace ProjectRpg
{
    public class FriendFindStandbyBoxUI : ItemFriendBase
    {
        public void OnClickCancel()
        {
            Singleton<GameRequest>.Instance.DeleteFriend(new PkReqDeleteFriend() { FriendUid = this.FriendID });
        }
        
        public void OnClickVisit()
        {
            Singleton<VisitPlayerInfo>.Instance.ReqVisit(this.FriendID);
        }
    }
}
