/*
 * Keeps four client-side friend collections keyed by friend uid: friends, received requests,
 * recommendations and sent requests. These are kept in step with server responses. Public methods
 * send requests through GameRequest. The response handlers, subscribed in OnEnable and removed in
 * OnDisable, check the result code and then rebuild lists, move one entry between lists, or show a
 * system dialog with an error string. A full friend-list response rebuilds all four lists and sets
 * IsResFriendList, while other responses touch single entries. Each change raises a null-checked
 * C# event so listeners can redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Protocol;

namespace ProjectRpg
{
    public class FriendManager : Singleton<FriendManager>
    {
        /// <summary>
        /// CanReqFriend compares the friend count with MaxFriendCount, and IsSendListFull compares
        /// the sent count with MaxSendFriendCount.
        /// </summary>
        public const int MaxFriendCount = 50;
        public const int MaxRecvFriendCount = 30;
        public const int MaxSendFriendCount = 10;

        /// <summary>
        /// Number of uids in the latest received-request list that were absent from the previous
        /// one. CheckRecvFriends sets it, RemoveAllRecvFriends zeroes it, and OnAddNewFriend
        /// receives it.
        /// </summary>
        int m_newRecvFriendCount;
        /// <summary>
        /// Deletions already used, as reported by the server in friend-list and delete responses.
        /// CanDelFriend compares it with the daily limit.
        /// </summary>
        int m_delFriendCount;
        int m_maxDeleteFriendADay;
        /// <summary>
        /// Backing field for FriendInviteNum. Write it through the property so OnActionSetInviteNum
        /// fires.
        /// </summary>
        int m_inviteNum;

        /// <summary>
        /// The four collections below are keyed by FriendUid. The Add helpers skip uids already
        /// present, so the first entry for a uid in a packet wins.
        /// </summary>
        readonly Dictionary<long, FriendInfo> m_friendlistDictionary = new Dictionary<long, FriendInfo>();
        readonly Dictionary<long, FriendInfo> m_recvfriendlistDictionary = new Dictionary<long, FriendInfo>();
        readonly Dictionary<long, FriendInfo> m_recommendfriendlistDictionary = new Dictionary<long, FriendInfo>();
        readonly Dictionary<long, FriendInfo> m_sendfriendlistDictionary = new Dictionary<long, FriendInfo>();

        #region Action
        /// <summary>
        /// Every raise below is guarded by a null check, so having no subscribers is allowed.
        /// </summary>
        public event Action OnActionNewRequestNotice;
        public event Action OnRefreshFreindInfoAll;
        public event Action OnRefreshRecommendFreind;
        public event Action<long> OnRemoveFriend;
        public event Action<long> OnRemoveFriendRecv;
        public event Action<long> OnRemoveFriendRecommend;
        public event Action<long> OnRemoveFriendSend;
        public event Action OnRemoveAllFriendRecv;
        public event Action<FriendInfo> OnAddFriendSend;
        public event Action<FindFriendInfo> OnFindFriend;
        public event Action<int> OnAddNewFriend;
        public event Action<long> OnResSendGift;
        public event Action<int> OnActionSetInviteNum;
        #endregion
       
        #region INTERFACE
        /// <summary>
        /// Loads the daily delete limit from the float constant table, truncated by the int cast.
        /// It clears IsResFriendList so callers wait for a fresh list response.
        /// </summary>
        public void Initialize(int friendRequestNum)
        {
            FriendNewRequestNum = friendRequestNum;
            m_maxDeleteFriendADay = (int)Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.FriendDeleteNum);
            IsResFriendList = false;
        }

        /// <summary>
        /// Stores the new request count, then notifies OnActionNewRequestNotice listeners.
        /// </summary>
        public void RefreshInfo(int reqNum)
        {
            FriendNewRequestNum = reqNum;

            if (null != OnActionNewRequestNotice)
                OnActionNewRequestNotice();
        }


        /// <summary>
        /// Zeroes the request count without raising any event.
        /// </summary>
        public void RemoveNewNotice()
        {
            FriendNewRequestNum = 0;
        }

        /// <summary>
        /// The received-request list is deliberately left intact. AddRecvFriends compares the old
        /// entries against the new packet in CheckRecvFriends and empties the list there, so new
        /// requests can be counted. If a response has no received list, the old received entries
        /// stay.
        /// </summary>
        public void Clear()
        {
            m_friendlistDictionary.Clear();
            m_recommendfriendlistDictionary.Clear();
            m_sendfriendlistDictionary.Clear();
        }

        /// <summary>
        /// Returns the live Values view, not a snapshot. Enumerating it while a response handler
        /// changes the dictionary throws InvalidOperationException.
        /// </summary>
        public IEnumerable<FriendInfo> GetFriendList()
        {
            return m_friendlistDictionary.Values;
        }

        /// <summary>
        /// Returns null when the uid is not in the friend list.
        /// </summary>
        public FriendInfo GetFriendInfo(long friendUid)
        {
            FriendInfo info;
            if (m_friendlistDictionary.TryGetValue(friendUid, out info))
                return info;
            else
                return null;
        }

        /// <summary>
        /// Returns null when the uid has no received request stored.
        /// </summary>
        public FriendInfo GetRecvFriendInfo(long firendUid)
        {
            FriendInfo info;
            if (m_recvfriendlistDictionary.TryGetValue(firendUid, out info))
                return info;
            else
                return null;
        }

        public IEnumerable<FriendInfo> GetRecvFriendList()
        {
            return m_recvfriendlistDictionary.Values;
        }

        public IEnumerable<FriendInfo> GetRecommendFriendList()
        {
            return m_recommendfriendlistDictionary.Values;
        }

        public IEnumerable<FriendInfo> GetSendFriendList()
        {
            return m_sendfriendlistDictionary.Values;
        }

        /// <summary>
        /// For example, with 50 friends this returns false.
        /// </summary>
        public bool CanReqFriend()
        {
            return m_friendlistDictionary.Count < MaxFriendCount;
        }

        /// <summary>
        /// Before Initialize both values are 0, so 0 &lt; 0 makes this false. With a limit of 5 and
        /// 5 deletions used, it is also false.
        /// </summary>
        public bool CanDelFriend()
        {
            return m_delFriendCount < MaxDeleteFriendADay;
        }

        /// <summary>
        /// Returns whatever GameRequest.FindFriend returns. The result arrives later in
        /// OnResFindFriend.
        /// </summary>
        public bool ReqFindFriend(string nickname)
        {
            PkReqFindFriend pkReqFindFriend = new PkReqFindFriend();
            pkReqFindFriend.name = nickname;

            return Singleton<GameRequest>.Instance.FindFriend(pkReqFindFriend);
        }

        /// <summary>
        /// The server reply is handled in OnResRequestFriend.
        /// </summary>
        public bool RequestFriend(long friendUid)
        {
            var req = new PkReqRequestFriend();
            req.FriendUid = friendUid;

            return Singleton<GameRequest>.Instance.RequestFriend(req);
        }

        /// <summary>
        /// Clears IsResFriendList before sending, so the flag becomes true again only once
        /// OnResFriendList has rebuilt the lists.
        /// </summary>
        public void ReqFriendList()
        {
            IsResFriendList = false;
            Singleton<GameRequest>.Instance.GetFriendList();
        }

        #endregion
       
        #region NETEVENTACTION
        /// <summary>
        /// Subscribes each response handler once. OnEnable calls this, and OnDisable removes the
        /// same handlers.
        /// </summary>
        private void OnEnableNetEventAction()
        {
            Singleton<GameRequest>.Instance.OnResFriendList += OnResFriendList;
            Singleton<GameRequest>.Instance.OnResRequestFriend += OnResRequestFriend;
            Singleton<GameRequest>.Instance.OnResDeleteFriend += OnResDeleteFriend;
            Singleton<GameRequest>.Instance.OnResAcceptFriend += OnResAcceptFriend;
            Singleton<GameRequest>.Instance.OnResFindFriend += OnResFindFriend;
            Singleton<GameRequest>.Instance.OnResSendFriendGift += OnResSendFriendGift;
            Singleton<GameRequest>.Instance.OnResRecommendFriendList += OnResRecommendFriendList;
            Singleton<GameRequest>.Instance.OnResInviteFriend += OnResInviteFriend;
        }

        private void OnDisableNetEventAction()
        {
            // Unsubscribes only while GameRequest reports the application is not quitting, so
            // GameRequest.Instance is not reached during shutdown.
            if (false == Singleton<GameRequest>.IsApplicationIsQuitting)
            {
                Singleton<GameRequest>.Instance.OnResFriendList -= OnResFriendList;
                Singleton<GameRequest>.Instance.OnResRequestFriend -= OnResRequestFriend;
                Singleton<GameRequest>.Instance.OnResDeleteFriend -= OnResDeleteFriend;
                Singleton<GameRequest>.Instance.OnResAcceptFriend -= OnResAcceptFriend;
                Singleton<GameRequest>.Instance.OnResFindFriend -= OnResFindFriend;
                Singleton<GameRequest>.Instance.OnResSendFriendGift -= OnResSendFriendGift;
                Singleton<GameRequest>.Instance.OnResRecommendFriendList -= OnResRecommendFriendList;
                Singleton<GameRequest>.Instance.OnResInviteFriend -= OnResInviteFriend;
            }
        }

        void OnResFriendList(PkResFriendList pkResFriendList)
        {
            // Only a successful result rebuilds the lists. Failed results get no further handling
            // here beyond what CheckPacketResult does.
            if (true == NetEventErrorHandler.CheckPacketResult(pkResFriendList.Result,
                typeof(PkResFriendList).ToString()))
                RefreshFreindList(pkResFriendList);
        }

        void OnResRequestFriend(PkResRequestFriend pkResRequestFriend)
        {
            // On success, shows the success dialog and moves the uid from recommended to sent.
            if (true == NetEventErrorHandler.CheckPacketResult(pkResRequestFriend.Result,
                typeof(PkResRequestFriend).ToString()))
            {

                UIManager.Instance.OpenSystemDialog(
                            Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupFriendRequestSuccess)
                            , null
                            , UILayer.None);


                SwapFromRecommendToSend(pkResRequestFriend.FriendUid);
                return;
            }

            // Reached only after CheckPacketResult returned false. Four codes get a specific
            // dialog, and any other failure code shows nothing from here.
            switch (pkResRequestFriend.Result)
            {
                case PacketResultCode.ERROR_ALREADY_FRIEND_REQUEST:
                    UIManager.Instance.OpenSystemDialog(
                            Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupFriendRequestDuplication)
                            , null
                            , UILayer.None);
                    break;

                case PacketResultCode.ERROR_FRIEND_FULL:
                    UIManager.Instance.OpenSystemDialog(
                            Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupFriendAddFull)
                            , null
                            , UILayer.None);
                    break;
                case PacketResultCode.ERROR_FRIEND_REQ_SEND_FULL:
                    UIManager.Instance.OpenSystemDialog(
                            Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupFriendRequestMyListFull)
                            , null
                            , UILayer.None);
                    break;
                case PacketResultCode.ERROR_FRIEND_REQ_RECV_FULL:
                    UIManager.Instance.OpenSystemDialog(
                            Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupFriendRequestListFull)
                            , null
                            , UILayer.None);
                    break;
            }
        }

        void OnResDeleteFriend(PkResDeleteFriend pkResDeleteFriend)
        {
            // On success, removes the uid from whichever list the response State names.
            if (
                true == NetEventErrorHandler.CheckPacketResult(pkResDeleteFriend.Result,
                    typeof(PacketResultCode).ToString()))
                DelFriend(pkResDeleteFriend);
        }

        void OnResAcceptFriend(PkResAcceptFriend pkResAcceptFriend)
        {

            // On success, moves the uid from received requests to friends.
            if (true == NetEventErrorHandler.CheckPacketResult(pkResAcceptFriend.Result,
                typeof(PkResAcceptFriend).ToString()))
            {

                SwapFromRecvToFriendList(pkResAcceptFriend.FriendUid);
                return;
            }

            // Same dialogs as for a friend request, plus a separate string for a request that is
            // not in this player's received list.
            switch (pkResAcceptFriend.Result)
            {
                case PacketResultCode.ERROR_ALREADY_FRIEND_REQUEST:
                    UIManager.Instance.OpenSystemDialog(
                            Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupFriendRequestDuplication)
                            , null
                            , UILayer.None);
                    break;

                case PacketResultCode.ERROR_FRIEND_FULL:
                    UIManager.Instance.OpenSystemDialog(
                            Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupFriendAddFull)
                            , null
                            , UILayer.None);
                    break;

                case PacketResultCode.ERROR_FRIEND_REQ_SEND_FULL:
                    UIManager.Instance.OpenSystemDialog(
                            Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupFriendRequestMyListFull)
                            , null
                            , UILayer.None);
                    break;
                case PacketResultCode.ERROR_FRIEND_REQ_RECV_FULL:
                    UIManager.Instance.OpenSystemDialog(
                            Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupFriendRequestListFull)
                            , null
                            , UILayer.None);
                    break;

                case PacketResultCode.ERROR_IS_NOT_MY_FRIEND_REQUEST:
                    UIManager.Instance.OpenSystemDialog(
                            Singleton<GameData>.Instance.GetString(StringID.UiFriendAlertUnusualRequest)
                            , null
                            , UILayer.None);
                    break;
            }
        }

        void OnResFindFriend(PkResFindFriend pkResFindFriend)
        {
            // Every failed result, whatever its code, shows the nickname-not-found dialog.
            if (true == NetEventErrorHandler.CheckPacketResult(pkResFindFriend.Result,
                typeof(PkResFindFriend).ToString()))
                ResultFindFriend(pkResFindFriend);
            else
            {
                UIManager.Instance.OpenSystemDialog(
                            Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupNickNameNotFound)
                            , null
                            , UILayer.None);
            }
        }

        void OnResSendFriendGift(PkResSendFriendGift pkResSendFriendGift)
        {
            // On success, updates the player's friendship point total, refreshes that friend's
            // gift timer, and then raises OnResSendGift with the uid.
            if (true == NetEventErrorHandler.CheckPacketResult(pkResSendFriendGift.Result,
                typeof(PkResSendFriendGift).ToString()))
            {
                Singleton<PlayerInfo>.Instance.SetFriendShipPoint(pkResSendFriendGift.FriendshipPoint);
                SuccessResSendFriendGift(pkResSendFriendGift);

                if (OnResSendGift != null)
                    OnResSendGift(pkResSendFriendGift.FriendUid);

                return;
            }

            // ERROR_FRIEND_FULL is the only failure code that gets a dialog here, and it uses the
            // social-point-full string.
            if (PacketResultCode.ERROR_FRIEND_FULL == pkResSendFriendGift.Result)
            {
                UIManager.Instance.OpenSystemDialog(
                Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupSocialPointFull)
                 , null
                 , UILayer.None);
            }

        }

        void OnResRecommendFriendList(PkResRecommendFriendList pkResRecommendFriendList)
        {
            // Only a successful result replaces the recommended list.
            if (true == NetEventErrorHandler.CheckPacketResult(pkResRecommendFriendList.Result,
                typeof(PkResRecommendFriendList).ToString()))
                RefreshRecmmendFriendList(pkResRecommendFriendList);
        }

        void OnResInviteFriend(PkResInviteFriend pkResInviteFriend)
        {
            if (true == NetEventErrorHandler.CheckPacketResult(pkResInviteFriend.Result,
                pkResInviteFriend.GetType().Name))
            {
                // Assigning through the property raises OnActionSetInviteNum.
                FriendInviteNum = pkResInviteFriend.InviteNum;

                string systemMessage = string.Empty;

                // For example, FailNum 2 and SuccessNum 3 produce two lines: the already-invited
                // text with 2, then the count text with 3. With FailNum 0, only the count line is
                // shown.
                if (0 != pkResInviteFriend.FailNum)
                {
                    systemMessage += string.Format(Singleton<GameData>.Instance.GetString(StringID.UiFriendFriendInviteAlready), pkResInviteFriend.FailNum);
                    systemMessage += "\n";
                }

                systemMessage += string.Format(Singleton<GameData>.Instance.GetString(StringID.UiFriendFriendInviteCount), pkResInviteFriend.SuccessNum);

                UIManager.Instance.OpenSystemDialog(systemMessage, null, UILayer.None);
            }
        }
        #endregion

        #region PROPERTY
        public int FriendNum
        {
            get { return m_friendlistDictionary.Count; }
        }

        public int FriendRecvNum
        {
            get { return m_recvfriendlistDictionary.Count; }
        }

        /// <summary>
        /// Set by Initialize and RefreshInfo and zeroed by RemoveNewNotice. It is separate from the
        /// count that CheckRecvFriends computes.
        /// </summary>
        public int FriendNewRequestNum { get; private set; }

        public int FriendInviteNum
        {
            get
            {
                return m_inviteNum;
            }
            // Every assignment raises OnActionSetInviteNum, even when the value is unchanged.
            private set
            {
                m_inviteNum = value;

                if (null != OnActionSetInviteNum)
                    OnActionSetInviteNum(m_inviteNum);
            }
        }

        public int MaxDeleteFriendADay
        {
            get
            {
                return m_maxDeleteFriendADay;
            }
        }

        /// <summary>
        /// True only after a full friend-list response has been applied. Initialize and
        /// ReqFriendList reset it to false.
        /// </summary>
        public bool IsResFriendList { get; private set; }
        #endregion

        #region PRIVATE
        /// <summary>
        /// 새로운 친구목록 받아옴.
        /// </summary>
        void RefreshFreindList(PkResFriendList pkResFriendList)
        {
            if (pkResFriendList == null)
                return;

            // Empties the friend, recommended and sent lists. The received list is reset inside
            // AddRecvFriends instead.
            Clear();

            AddFriends(pkResFriendList.FriendList);
            // OnAddNewFriend fires in here, before OnRefreshFreindInfoAll fires at the end of this
            // method.
            AddRecvFriends(pkResFriendList.RecvList);
            AddRecommendFriends(pkResFriendList.RecommendList);
            AddSendFriends(pkResFriendList.SendList);

            // Both counters are overwritten with the server's values rather than adjusted locally.
            m_delFriendCount = pkResFriendList.FriendDeleteNum;
            FriendInviteNum = pkResFriendList.FriendInviteNum;

            IsResFriendList = true;

            if (OnRefreshFreindInfoAll != null)
                OnRefreshFreindInfoAll();
        }

        private void RefreshRecmmendFriendList(PkResRecommendFriendList pkResRecommendFriendList)
        {
            // If the packet's list is null, the recommended list stays empty but the refresh event
            // still fires.
            m_recommendfriendlistDictionary.Clear();

            AddRecommendFriends(pkResRecommendFriendList.RecommendList);

            if (OnRefreshRecommendFreind != null)
                OnRefreshRecommendFreind();
        }

        void AddFriends(IEnumerable<PkFriendInfo> friendList)
        {
            if (friendList == null)
                return;

            foreach (var friendInfo in friendList)
                AddFriend(friendInfo);
        }

        void AddRecvFriends(IEnumerable<PkFriendInfo> friendList)
        {
            if (friendList == null)
                return;

            // Must run before the adds below, because it compares the previous contents with the
            // packet and then empties the dictionary.
            CheckRecvFriends(friendList);

            foreach (var friendInfo in friendList)
                AddRecvFriend(friendInfo);

            // Fires only when the packet carried a received list, even if the new count is 0.
            if (OnAddNewFriend != null)
                OnAddNewFriend(m_newRecvFriendCount);
        }


        /// <summary>
        /// For example, previous uids {1,2} and packet uids {2,3,4} give a count of 2. A uid
        /// repeated in the packet is counted each time it appears, so {3,3} against an empty list
        /// gives 2.
        /// </summary>
        void CheckRecvFriends(IEnumerable<PkFriendInfo> friendList)
        {
            m_newRecvFriendCount = 0;

            foreach (var req in friendList)
            {
                if (!m_recvfriendlistDictionary.ContainsKey(req.FriendUid))
                    ++m_newRecvFriendCount;
            }

            m_recvfriendlistDictionary.Clear();
        }

        void AddRecommendFriends(IEnumerable<PkFriendInfo> friendList)
        {
            if (friendList == null)
                return;

            foreach (var friendInfo in friendList)
                AddRecommendFriend(friendInfo);
        }

        void AddSendFriends(IEnumerable<PkFriendInfo> friendList)
        {
            if (friendList == null)
                return;

            foreach (var friendInfo in friendList)
                AddSendFriend(friendInfo);
        }

        /// <summary>
        /// Skips null entries and uids already stored. Each of the Add helpers below follows the
        /// same rule for its own list.
        /// </summary>
        void AddFriend(PkFriendInfo friendInfo)
        {
            if (friendInfo == null)
                return;

            if (!m_friendlistDictionary.ContainsKey(friendInfo.FriendUid))
            {
                FriendInfo info = new FriendInfo(friendInfo);
                m_friendlistDictionary.Add(friendInfo.FriendUid, info);
            }
        }

        void AddRecvFriend(PkFriendInfo friendInfo)
        {
            if (friendInfo == null)
                return;

            if (!m_recvfriendlistDictionary.ContainsKey(friendInfo.FriendUid))
            {
                FriendInfo info = new FriendInfo(friendInfo);
                m_recvfriendlistDictionary.Add(friendInfo.FriendUid, info);
            }
        }

        void AddRecommendFriend(PkFriendInfo friendInfo)
        {
            if (friendInfo == null)
                return;

            if (!m_recommendfriendlistDictionary.ContainsKey(friendInfo.FriendUid))
            {
                FriendInfo info = new FriendInfo(friendInfo);
                m_recommendfriendlistDictionary.Add(friendInfo.FriendUid, info);
            }
        }

        void AddSendFriend(PkFriendInfo friendInfo)
        {
            if (friendInfo == null)
                return;

            if (!m_sendfriendlistDictionary.ContainsKey(friendInfo.FriendUid))
            {
                FriendInfo info = new FriendInfo(friendInfo);
                m_sendfriendlistDictionary.Add(friendInfo.FriendUid, info);
            }
        }

        void DelFriend(PkResDeleteFriend pkResDeleteFriend)
        {
            // Any other State removes nothing, but the delete count is still updated below.
            switch (pkResDeleteFriend.State)
            {
                case FriendState.FRIEND:
                    RemoveFriend(pkResDeleteFriend.FriendUid);
                    break;
                case FriendState.RECV_REQUEST:
                    RemoveRecvFriend(pkResDeleteFriend.FriendUid);
                    break;
                case FriendState.SEND_REQUEST:
                    RemoveSendFriend(pkResDeleteFriend.FriendUid);
                    break;
            }

            m_delFriendCount = pkResDeleteFriend.FriendDeleteNum;
        }

        void DelRecvFriend(PkResAcceptFriend pkResAcceptFriend)
        {
            RemoveRecvFriend(pkResAcceptFriend.FriendUid);
        }

        /// <summary>
        /// The event fires only when the uid was actually present.
        /// </summary>
        void RemoveFriend(long friendId)
        {
            if (m_friendlistDictionary.ContainsKey(friendId))
            {
                m_friendlistDictionary.Remove(friendId);

                if (OnRemoveFriend != null)
                    OnRemoveFriend(friendId);
            }
        }

        /// <summary>
        /// Empties the received list, zeroes the new-request count, and raises
        /// OnRemoveAllFriendRecv.
        /// </summary>
        void RemoveAllRecvFriends()
        {
            m_recvfriendlistDictionary.Clear();

            m_newRecvFriendCount = 0;

            if (OnRemoveAllFriendRecv != null)
                OnRemoveAllFriendRecv();
        }

        void RemoveRecvFriend(long friendId)
        {
            if (m_recvfriendlistDictionary.ContainsKey(friendId))
            {
                m_recvfriendlistDictionary.Remove(friendId);

                if (OnRemoveFriendRecv != null)
                    OnRemoveFriendRecv(friendId);
            }

            // A uid of 0 also clears the whole received list, whether or not a 0 key was stored.
            if (friendId == 0)
                RemoveAllRecvFriends();
        }

        void RemoveRecommendFriend(long friendId)
        {
            if (m_recommendfriendlistDictionary.ContainsKey(friendId))
            {
                m_recommendfriendlistDictionary.Remove(friendId);

                if (OnRemoveFriendRecommend != null)
                    OnRemoveFriendRecommend(friendId);
            }
        }

        void RemoveSendFriend(long friendId)
        {
            if (m_sendfriendlistDictionary.ContainsKey(friendId))
            {
                m_sendfriendlistDictionary.Remove(friendId);

                if (OnRemoveFriendSend != null)
                    OnRemoveFriendSend(friendId);
            }
        }

        /// <summary>
        /// Moves the same FriendInfo object from recommended to sent. If the uid is already in the
        /// sent list, it is not added again and OnAddFriendSend is skipped, but it is still removed
        /// from recommended. A uid absent from the recommended list leaves both lists untouched.
        /// </summary>
        void SwapFromRecommendToSend(long friendId)
        {
            if (m_recommendfriendlistDictionary.ContainsKey(friendId))
            {
                FriendInfo info;
                m_recommendfriendlistDictionary.TryGetValue(friendId, out info);

                if (null != info)
                {
                    if (false == m_sendfriendlistDictionary.ContainsKey(info.FriendUid))
                    {                        
                        m_sendfriendlistDictionary.Add(friendId, info);
                        if (OnAddFriendSend != null)
                            OnAddFriendSend(info);
                    }
                }

                m_recommendfriendlistDictionary.Remove(friendId);

                if (OnRemoveFriendRecommend != null)
                    OnRemoveFriendRecommend(friendId);

            }
        }

        /// <summary>
        /// Moves the same FriendInfo object into the friend list. No event is raised for that
        /// addition, only OnRemoveFriendRecv. A uid absent from the received list changes nothing.
        /// </summary>
        void SwapFromRecvToFriendList(long friendId)
        {
            if (m_recvfriendlistDictionary.ContainsKey(friendId))
            {
                FriendInfo info;
                m_recvfriendlistDictionary.TryGetValue(friendId, out info);

                if (null != info)
                {
                    if (false == m_friendlistDictionary.ContainsKey(info.FriendUid))
                        m_friendlistDictionary.Add(friendId, info);
                }

                m_recvfriendlistDictionary.Remove(friendId);

                if (OnRemoveFriendRecv != null)
                    OnRemoveFriendRecv(friendId);
            }
        }

        void ResultFindFriend(PkResFindFriend pkResFindFriend)
        {
            // A response without FriendInfo raises no OnFindFriend event.
            if (pkResFindFriend == null || pkResFindFriend.FriendInfo == null)
                return;

            FindFriendInfo findfriend = new FindFriendInfo(pkResFindFriend);
            
            if (OnFindFriend != null)
                OnFindFriend(findfriend);
        }

        /// <summary>
        /// For example, 10 sent requests make this true.
        /// </summary>
        bool IsSendListFull()
        {
            return m_sendfriendlistDictionary.Count >= FriendManager.MaxSendFriendCount;
        }

        //이미 보냈는가.
        bool IsAlreadyFriend(long friendUid)
        {
            return m_sendfriendlistDictionary.ContainsKey(friendUid);
        }

        //이미 친구인가.
        bool IsAlreadyReqFriend(long friendUid)
        {
            return m_friendlistDictionary.ContainsKey(friendUid);
        }
        #endregion

        #region GiftSystem

        void SuccessResSendFriendGift(PkResSendFriendGift pkResSendFriendGift)
        {
            // Returns quietly if the uid is no longer in the friend list, so only the friendship
            // points are updated.
            FriendInfo info = GetFriendInfo(pkResSendFriendGift.FriendUid);            

            if (null == info)
                return;

            info.RefreshGiftRemainTime(pkResSendFriendGift.RemainTime);        
        }
      
        #endregion

        #region MonoBehaviour
        void OnEnable()
        {
            // Hooks the response handlers whenever this component is enabled.
            OnEnableNetEventAction();
        }

        void OnDisable()
        {
            OnDisableNetEventAction();
        }
        #endregion

    }
}
