/*
 * List entry for a recommended player whose buttons send a friend request or a visit request for
 * the entry's FriendID.
 */
using UnityEngine;
using ProjectRpg;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class FriendFindRecommendBoxUI : ItemFriendBase
    {
        public void OnClickInvite()
        {
            Singleton<FriendManager>.Instance.RequestFriend(this.FriendID);
        }
        
        public void OnClickVisit()
        {
            Singleton<VisitPlayerInfo>.Instance.ReqVisit(this.FriendID);
        }
    }
}
