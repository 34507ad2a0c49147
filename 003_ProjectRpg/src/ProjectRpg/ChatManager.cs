/*
 * Keeps the client's chat connection alive and routes chat traffic to listeners and the chat UI.
 * The connection runs as a chain of callbacks. First a chat server list is requested through
 * GameRequest, then the client connects to the first server and logs in. After login it enters the
 * world channel last requested and, when the player is in a guild, the guild channel. Each failure
 * logs, posts a system notice and reschedules part of the chain after a delay, while m_state and
 * two coroutine handles keep the chain from running twice. Incoming messages are filtered against
 * the block list, raised as events and passed to ChattingUI, or queued when that UI does not
 * exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Protocol;
using UnityEngine;

namespace ProjectRpg
{
    public class ChatManager : Singleton<ChatManager>
    {
        /// <summary>
        /// Progress of the connection chain. CheckConnectAndReqServerList starts a new chain only
        /// while the state is None, and the failure and delay paths set it back to None.
        /// </summary>
        public enum ChatState
        {
            None,
            ReqServerList,
            ReqConnent,
            ReqLogin,
            ReqChannel,

            Connected,
        }

        public enum NoticeType
        {
            Game,
            System,
            Admin,
        }

        public const int MaxChannelID = 9999;
        /// <summary>
        /// Seconds to wait before a retry. The longer battle value applies to connect failures and
        /// to login retries while a battle is active.
        /// </summary>
        public const float RetryChatConnectJobDelay = 10.0f;
        public const float RetryChatConnectJobDelayInBattle = 30.0f;

        public bool IsInitialized { get; private set; }
        /// <summary>
        /// A ChannelID of 0 means no channel has been entered, so world chat needs both a login and
        /// a non-zero channel.
        /// </summary>
        public bool IsCanChat { get { return Singleton<ChatRequest>.Instance.IsLogin && 0 != ChannelID; } }
        public bool IsCanGuildChat { get { return Singleton<ChatRequest>.Instance.IsLogin && IsEnterGuildChannel; } }
        /// <summary>
        /// The setter raises OnActionEnterGuildChannel on every assignment, even when the value is
        /// unchanged. ChannelID below does the same with OnActionChangedChannel.
        /// </summary>
        public bool IsEnterGuildChannel
        {
            get { return m_isEnterGuildChannel; }
            private set
            {
                m_isEnterGuildChannel = value;
                if (null != OnActionEnterGuildChannel)
                    OnActionEnterGuildChannel(m_isEnterGuildChannel);
            }
        }
        public int ChannelID
        {
            get { return m_channelID; }
            private set
            {
                m_channelID = value;
                if (null != OnActionChangedChannel)
                    OnActionChangedChannel(m_channelID);
            }
        }

        public event Action<int> OnActionChangedChannel;
        public event Action<bool> OnActionEnterGuildChannel;
        public event Action<ChatProtocol.ChatType/*type*/, NoticeType/*noticeType*/, string/*message*/> OnActionClientNoticeMessage;
        public event Action<ChatProtocol.ChatType/*type*/, string/*sender*/, string/*message*/, List<int>/*paramList*/> OnActionChatMessage;

        [SerializeField]
        int m_channelID;
        /// <summary>
        /// The channel last asked for. ReqEnterChannel sends it after each login, so a reconnect
        /// returns to the channel that was last entered or requested.
        /// </summary>
        [SerializeField]
        int m_reqChannelID;
        /// <summary>
        /// Cached from the last server list response. During a battle, reconnects reuse it instead
        /// of asking for a new list.
        /// </summary>
        [SerializeField]
        List<PkServerInfo> m_serverList;
        readonly HashSet<string> m_blockHashSet = new HashSet<string>();
        /// <summary>
        /// Replaced as a whole by each Server-type message list.
        /// </summary>
        readonly List<ChatMessageInfo> m_serverNoticeList = new List<ChatMessageInfo>();
        /// <summary>
        /// Holds messages and notices that arrived while ChattingUI.Instance was null.
        /// PopTempChatMessageInfo drains it.
        /// </summary>
        readonly Queue<ChatMessageInfo> m_tempChatMessageInfoQueue = new Queue<ChatMessageInfo>();
        bool m_isEnterGuildChannel;
        Coroutine m_reqChatConnectionJobCoroutine;
        Coroutine m_reqLoginCoroutine;
        ChatState m_state;
        /// <summary>
        /// Set once the guild history list has been shown. Only Initialize clears it.
        /// </summary>
        bool m_isRecvRecentGuildChats;

        /// <summary>
        /// Backing fields are assigned directly, so no channel or guild events fire here. The block
        /// list, the server notices and the temp queue are left as they are.
        /// </summary>
        public void Initialize()
        {
            m_channelID = 0;
            m_reqChannelID = 0;
            m_isEnterGuildChannel = false;
            m_reqChatConnectionJobCoroutine = null;
            m_reqLoginCoroutine = null;
            m_serverList = null;
            // Handlers are added with += and are not removed in this class, so each Initialize
            // call adds one more subscription per event.
            SetupNetEventHandler();
            IsInitialized = true;
            m_state = ChatState.None;
            m_isRecvRecentGuildChats = false;
        }

        public void CheckConnectAndReqServerList()
        {
            // Does nothing while the client is logged in or while any step of the chain is in
            // flight. If the socket is already open but not logged in, the chain skips straight to
            // ReqLogin.
            if (Singleton<ChatRequest>.Instance.IsLogin || ChatState.None != m_state) {
                DalnoTix.Log($"CheckConnectAndReqServerList : IsLogIn({Singleton<ChatRequest>.Instance.IsLogin}), state({m_state})");
                return;
            }

            if (Singleton<ChatRequest>.Instance.IsConnected)
                ReqLogin();
            else
                ReqChatServerListOrChatConnect();
        }

        /// <summary>
        /// Restarts the chain from the server list step. A positive reqDelay schedules the restart
        /// once: while a delayed job is pending, further delayed calls return without changing it,
        /// so repeated failures do not stack timers. A zero delay cancels any pending job and runs
        /// at once. In both cases any pending delayed login is cancelled first.
        /// </summary>
        public void ReqChatServerListOrChatConnect(float reqDelay = 0.0f)
        {
            m_state = ChatState.None;

            if (null != m_reqLoginCoroutine) {
                StopCoroutine(m_reqLoginCoroutine);
                m_reqLoginCoroutine = null;
            }

            if (0.0f < reqDelay) {
                if (null != m_reqChatConnectionJobCoroutine)
                    return;

                m_reqChatConnectionJobCoroutine = StartCoroutine(CoroutineUtil.DelayStart(reqDelay, () =>
                {
                    // The handle is cleared before the work runs, so a call made from inside this
                    // job can schedule a new one.
                    m_reqChatConnectionJobCoroutine = null;
                    // During a battle, only a connect with the cached list is tried. With no
                    // cached list nothing is sent, and the state stays None until the next call.
                    if (Singleton<BattleInfo>.Instance.IsActiveBattle) {
                        // ReqServerList가 반복되지 않도록 로비 진입후 한번도 리스트 요청이 왔다는 가정하에 리스트 null 체크
                        if (null != m_serverList && 0 < m_serverList.Count)
                            TryReqChatConnect();
                    }
                    else
                        ReqChatServerList();
                }));
            } else {
                // An immediate request replaces any pending delayed one, so the same restart
                // cannot run twice.
                if (null != m_reqChatConnectionJobCoroutine) {
                    StopCoroutine(m_reqChatConnectionJobCoroutine);
                    m_reqChatConnectionJobCoroutine = null;
                }

                if (Singleton<BattleInfo>.Instance.IsActiveBattle) {
                    // ReqServerList가 반복되지 않도록 로비 진입후 한번도 리스트 요청이 왔다는 가정하에 리스트 null 체크
                    if (null != m_serverList && 0 < m_serverList.Count)
                        TryReqChatConnect();
                }
                else
                    ReqChatServerList();
            }
        }

        public void ReqMoveChannel(int channelID)
        {
            // Moving to the current channel sends nothing.
            if (m_channelID == channelID)
                return;

            // Recorded before sending so the move response can be checked against it. ChannelID
            // itself changes only when the response reports success.
            m_reqChannelID = channelID;

            var packet = new ChatProtocol.ChatPkReqMoveChannel();
            packet.ChannelId = m_reqChannelID;
            Singleton<ChatRequest>.Instance.MoveChannel(packet);
        }

        public void ReqChatMessage(ChatProtocol.ChatType chatType, string msg)
        {
            // Guild messages need the guild channel, and every other type needs a login and a
            // channel. When the check fails, the message is dropped without any notice.
            if (ChatProtocol.ChatType.Guild == chatType) {
                if (!IsCanGuildChat)
                    return;
            } else if (!IsCanChat)
                return;

            var packet = new ChatProtocol.ChatPkReqMessage();
            packet.Type = chatType;
            packet.Message = msg;
            Singleton<ChatRequest>.Instance.SendChatMessage(packet);
        }

        /// <summary>
        /// Returns queued items oldest first and null once the queue is empty, so a caller can loop
        /// until it gets null.
        /// </summary>
        public ChatMessageInfo PopTempChatMessageInfo()
        {
            if (m_tempChatMessageInfoQueue.Count > 0)
                return m_tempChatMessageInfoQueue.Dequeue();

            return null;
        }

        /// <summary>
        /// The block list lives only in memory. Adding a name twice has no effect, and names are
        /// compared as exact strings.
        /// </summary>
        public void AddBlockUser(string nickname)
        {
            if (!m_blockHashSet.Contains(nickname))
                m_blockHashSet.Add(nickname);
        }

        public bool IsBlockUser(string nickname)
        {
            return m_blockHashSet.Contains(nickname);
        }

        public void RefreshServerNoticeList()
        {
            ChattingUI chatUi = ChattingUI.Instance;
            // Without a ChattingUI nothing is sent, but the list stays stored and a later call can
            // deliver it.
            if (null == chatUi)
                return;

            chatUi.ReceiveServerNoticeList(m_serverNoticeList);
        }

        void SetupNetEventHandler()
        {
            Singleton<GameRequest>.Instance.OnResChatServerList += OnNetEventResChatServerList;

            var chatRequest = Singleton<ChatRequest>.Instance;
            chatRequest.OnCantConnectAction += OnNetEventCantConnect;
            chatRequest.OnErrorAction += OnNetEventError;
            chatRequest.OnConnectedAction += OnNetEventConnected;
            chatRequest.OnDisconnectedAction += OnNetEventDisconnected;
            chatRequest.OnChatPkResLogin += OnNetEventChatPkResLogin;
            chatRequest.OnChatPkResEnterChannel += OnNetEventChatPkResEnterChannel;
            chatRequest.OnChatPkResLeaveChannel += OnNetEventChatPkResLeaveChannel;
            chatRequest.OnChatPkResMoveChannel += OnNetEventChatPkResMoveChannel;
            chatRequest.OnChatPkResEnterGuildChannel += OnNetEventChatPkResEnterGuildChannel;
            chatRequest.OnChatPkResLeaveGuildChannel += OnNetEventChatPkResLeaveGuildChannel;
            chatRequest.OnChatPkNotifyMessage += OnNetEventChatPkNotifyMessage;
            chatRequest.OnChatPkNotifyMessageList += OnNetEventChatPkNotifyMessageList;
        }

        void OnNetEventResChatServerList(PkResChatServerList pkResChatServerList)
        {
            m_serverList = pkResChatServerList.ServerList;
            // A missing or empty list schedules a full retry after RetryChatConnectJobDelay.
            // Otherwise the client connects at once.
            if (null == m_serverList || 0 == m_serverList.Count) {
                DalnoTix.LogError($"error : res chat server list is null.");

                // 채팅 서버가 없는 경우 재접속 잡 시작
                ReqChatServerListOrChatConnect(RetryChatConnectJobDelay);
                return;
            }
            TryReqChatConnect();
        }

        void OnNetEventCantConnect(System.Net.Sockets.SocketError socketError)
        {
            DalnoTix.LogError($"Chat Cant Connect : {socketError}");
            ClientNoticeMessage(ChatProtocol.ChatType.World, NoticeType.System, StringID.UiChattingNoticeConnectionFail);

            // A failed connect retries after 30 seconds during a battle and after 10 seconds
            // otherwise.
            if (Singleton<BattleInfo>.Instance.IsActiveBattle)
                ReqChatServerListOrChatConnect(RetryChatConnectJobDelayInBattle);
            else
                ReqChatServerListOrChatConnect(RetryChatConnectJobDelay);
        }

        void OnNetEventError(System.Net.Sockets.SocketError socketError)
        {
            DalnoTix.LogError($"Chat Error : {socketError}");
            // On a socket error the client disconnects before scheduling the restart, so the next
            // attempt starts from a closed socket.
            Singleton<ChatRequest>.Instance.Disconnect();
            ReqChatServerListOrChatConnect(RetryChatConnectJobDelay);
        }

        void OnNetEventConnected()
        {
            DalnoTix.Log($"Connected Chat Server.");
            ReqLogin();
        }

        void OnNetEventDisconnected()
        {
            ClientNoticeMessage(ChatProtocol.ChatType.World, NoticeType.System, StringID.UiChattingNoticeDisconnect);
            // Because delayed requests do not stack, a disconnect that follows an error adds no
            // second job while the first is still pending.
            ReqChatServerListOrChatConnect(RetryChatConnectJobDelay);
        }

        void OnNetEventChatPkResLogin(ChatProtocol.ChatPkResLogin chatPkResLogin)
        {
            if (ChatProtocol.ChatPacketResultCode.Success != chatPkResLogin.Result) {
                DalnoTix.LogError($"Failed chat pk res login : {chatPkResLogin.Result}");
                ClientNoticeMessage(ChatProtocol.ChatType.World, NoticeType.System, StringID.UiChattingNoticeConnectionFail);

                // If the socket is still open, only the login is retried, after the battle or
                // normal delay. Otherwise the whole chain restarts.
                if (Singleton<ChatRequest>.Instance.IsConnected)
                    ReqLogin(Singleton<BattleInfo>.Instance.IsActiveBattle ? RetryChatConnectJobDelayInBattle : RetryChatConnectJobDelay);
                else
                    ReqChatServerListOrChatConnect(RetryChatConnectJobDelay);
                return;
            }

            // On success, the world channel request goes out first, followed by the guild channel
            // if the player has joined a guild.
            ReqEnterChannel();

            if (Singleton<GuildManager>.Instance.IsJoinedGuild)
                ReqEnterGuildChannel();
        }

        void OnNetEventChatPkResEnterChannel(ChatProtocol.ChatPkResEnterChannel chatPkResEnterChannel)
        {
            if (ChatProtocol.ChatPacketResultCode.Success != chatPkResEnterChannel.Result) {
                DalnoTix.LogError($"Failed chat pk res enter channel : {chatPkResEnterChannel.Result}");
                ClientNoticeMessage(ChatProtocol.ChatType.World, NoticeType.System, StringID.UiChattingNoticeChannelEnterFail);
                return;
            }

            // The property setter raises OnActionChangedChannel. m_reqChannelID follows it so the
            // next reconnect re-enters this channel.
            ChannelID = chatPkResEnterChannel.ChannelId;
            m_reqChannelID = ChannelID;

            DalnoTix.Log($"Enter Channel : {ChannelID}");
            ClientNoticeMessage(ChatProtocol.ChatType.World, NoticeType.System, StringID.UiChattingNoticeChannelEnter, ChannelID);
        }

        void OnNetEventChatPkResLeaveChannel(ChatProtocol.ChatPkResLeaveChannel chatPkResLeaveChannel)
        {
            if (ChatProtocol.ChatPacketResultCode.Success != chatPkResLeaveChannel.Result) {
                DalnoTix.LogError($"Failed chat pk res leave channel : result({chatPkResLeaveChannel.Result}), reqChannel({m_reqChannelID})");
                return;
            }

            // Resetting to 0 makes IsCanChat false until a channel is entered again.
            ChannelID = 0;
            DalnoTix.LogError($"Succeed leave channel");
        }

        void OnNetEventChatPkResMoveChannel(ChatProtocol.ChatPkResMoveChannel chatPkResMoveChannel)
        {
            if (ChatProtocol.ChatPacketResultCode.Success != chatPkResMoveChannel.Result) {
                DalnoTix.LogError($"Failed chat pk res move channel : result({chatPkResMoveChannel.Result}), reqChannel({m_reqChannelID})");
                // A failed move rolls the request back to the current channel, so the next login
                // re-enters that channel.
                m_reqChannelID = ChannelID;
                ClientNoticeMessage(ChatProtocol.ChatType.World, NoticeType.System, StringID.UiChattingNoticeChannelEnterFail);
                return;
            }

            // A success for a channel other than the one requested is still accepted: the channel
            // ID in the response wins, and the request record is corrected to match it.
            if (m_reqChannelID != chatPkResMoveChannel.ChannelId) {
                DalnoTix.LogWarning($"moveChannel({chatPkResMoveChannel.ChannelId}) is not reqChannelID({m_reqChannelID})");
                m_reqChannelID = chatPkResMoveChannel.ChannelId;
            }

            ChannelID = chatPkResMoveChannel.ChannelId;
            m_reqChannelID = ChannelID;
            ClientNoticeMessage(ChatProtocol.ChatType.World, NoticeType.System, StringID.UiChattingNoticeChannelEnter, ChannelID);
        }

        void OnNetEventChatPkResEnterGuildChannel(ChatProtocol.ChatPkResEnterGuildChannel chatPkResEnterGuildChannel)
        {
            if (ChatProtocol.ChatPacketResultCode.Success != chatPkResEnterGuildChannel.Result) {
                // Set explicitly on failure so that listeners are told the guild channel is
                // unavailable.
                IsEnterGuildChannel = false;
                DalnoTix.LogError($"Failed chat pk res enter guild channel : {chatPkResEnterGuildChannel.Result}");
                return;
            }

            IsEnterGuildChannel = true;
            ClientNoticeMessage(ChatProtocol.ChatType.Guild, NoticeType.System, StringID.UiChattingNoticeGuildChannelEnter);
        }

        void OnNetEventChatPkResLeaveGuildChannel(ChatProtocol.ChatPkResLeaveGuildChannel chatPkResLeaveGuildChannel)
        {
            if (ChatProtocol.ChatPacketResultCode.Success != chatPkResLeaveGuildChannel.Result) {
                DalnoTix.LogError($"Failed chat pk res leave guild channel : result({chatPkResLeaveGuildChannel.Result})");
                return;
            }

            DalnoTix.LogError($"Succeed leave guild channel");
            IsEnterGuildChannel = false;
        }

        void OnNetEventChatPkNotifyMessage(ChatProtocol.ChatPkNotifyMessage chatPkNotifyMessage)
        {
            ReceiveChatMessage(chatPkNotifyMessage);
        }

        /// <summary>
        /// A null list is ignored. Guild history is shown only the first time after Initialize, and
        /// later guild lists are dropped. Server lists replace the stored notices and are pushed to
        /// the UI, and other types are ignored.
        /// </summary>
        void OnNetEventChatPkNotifyMessageList(ChatProtocol.ChatPkNotifyMessageList chatPkNotifyMessageList)
        {
            if (null == chatPkNotifyMessageList.MessageList)
                return;

            var chatType = chatPkNotifyMessageList.Type;
            switch (chatType) {
            case ChatProtocol.ChatType.Guild:
                if (!m_isRecvRecentGuildChats) {
                    foreach (ChatProtocol.ChatPkNotifyMessage message in chatPkNotifyMessageList.MessageList)
                        ReceiveChatMessage(message);

                    m_isRecvRecentGuildChats = true;
                }
                break;

            case ChatProtocol.ChatType.Server:
                m_serverNoticeList.Clear();
                foreach (ChatProtocol.ChatPkNotifyMessage server in chatPkNotifyMessageList.MessageList)
                    m_serverNoticeList.Add(new ChatMessageInfo(server.Type, server.Sender, server.Message, server.param));

                RefreshServerNoticeList();
                break;
            }
        }

        void ReqChatServerList()
        {
            m_state = ChatState.ReqServerList;
            Singleton<GameRequest>.Instance.GetChatServerList();
        }

        void TryReqChatConnect()
        {
            // Always uses the first entry of the list. If Connect returns false, the state goes
            // back to None so that a later CheckConnectAndReqServerList can start over. An empty
            // list leaves the state unchanged.
            if (null != m_serverList && 0 < m_serverList.Count) {
                m_state = ChatState.ReqConnent;
                bool ret = Singleton<ChatRequest>.Instance.Connect(m_serverList[0].Ip, m_serverList[0].Port);
                if (!ret)
                    m_state = ChatState.None;
            }
        }

        /// <summary>
        /// Works like ReqChatServerListOrChatConnect for the login step: a delayed call is ignored
        /// while one is pending, and an immediate call cancels the pending one. The state is None
        /// while waiting, so CheckConnectAndReqServerList may act during the delay.
        /// </summary>
        void ReqLogin(float reqDelay = 0.0f)
        {
            m_state = ChatState.None;

            if (0.0f < reqDelay) {
                if (null != m_reqLoginCoroutine) {
                    return;
                }

                m_reqLoginCoroutine = StartCoroutine(CoroutineUtil.DelayStart(reqDelay, () =>
                {
                    m_reqLoginCoroutine = null;

                    m_state = ChatState.ReqLogin;
                    var reqPacket = new ChatProtocol.ChatPkReqLogin();
                    // The account key, uid and nickname are read when the packet is built, so a
                    // delayed login sends the values current when it fires.
                    reqPacket.AccountKey = Singleton<GameRequest>.Instance.AccountKey;
                    reqPacket.Nickname = Singleton<PlayerInfo>.Instance.Nickname;
                    reqPacket.Uid = Singleton<GameRequest>.Instance.AccountUid;
                    Singleton<ChatRequest>.Instance.Login(reqPacket);
                }));
            }
            else
            {
                if (null != m_reqLoginCoroutine) {
                    StopCoroutine(m_reqLoginCoroutine);
                    m_reqLoginCoroutine = null;
                }

                m_state = ChatState.ReqLogin;
                var reqPacket = new ChatProtocol.ChatPkReqLogin();
                reqPacket.AccountKey = Singleton<GameRequest>.Instance.AccountKey;
                reqPacket.Nickname = Singleton<PlayerInfo>.Instance.Nickname;
                reqPacket.Uid = Singleton<GameRequest>.Instance.AccountUid;
                Singleton<ChatRequest>.Instance.Login(reqPacket);
            }
        }

        void ReqEnterChannel()
        {
            m_state = ChatState.ReqChannel;

            var packet = new ChatProtocol.ChatPkReqEnterChannel();
            // Sends the last requested channel, which is 0 right after Initialize.
            packet.ChannelId = m_reqChannelID;
            Singleton<ChatRequest>.Instance.EnterChannel(packet);
        }

        public void ReqEnterGuildChannel()
        {
            var packet = new ChatProtocol.ChatPkReqEnterGuildChannel();
            // The guild UID and key are read from GuildManager at call time. The response handler
            // sets IsEnterGuildChannel.
            packet.GuildUid = Singleton<GuildManager>.Instance.GuildUID;
            packet.GuildKey = Singleton<GuildManager>.Instance.GuildKey;
            Singleton<ChatRequest>.Instance.EnterGuildChannel(packet);
        }

        void ReceiveChatMessage(ChatProtocol.ChatPkNotifyMessage chatMessage)
        {
            // The block filter applies only to World and Guild messages. Admin messages also go to
            // the system notice and then continue like any other message.
            if ((ChatProtocol.ChatType.World == chatMessage.Type
                || ChatProtocol.ChatType.Guild == chatMessage.Type) && IsBlockUser(chatMessage.Sender))
                return;

            if (ChatProtocol.ChatType.Admin == chatMessage.Type)
                UIManager.Instance.SetSystemNotice(chatMessage.Message);

            // The event is raised whether or not a UI exists. The UI then gets the message, or the
            // queue holds it until the UI asks.
            if (null != OnActionChatMessage)
                OnActionChatMessage(chatMessage.Type, chatMessage.Sender, chatMessage.Message, chatMessage.param);

            ChattingUI chatUi = ChattingUI.Instance;
            if (null != chatUi)
                chatUi.ReceiveChatMessage(chatMessage.Type, chatMessage.Sender, chatMessage.Message, chatMessage.param);
            else
                m_tempChatMessageInfoQueue.Enqueue(new ChatMessageInfo(chatMessage.Type, chatMessage.Sender, chatMessage.Message, chatMessage.param));
        }

        void ClientNoticeMessage(ChatProtocol.ChatType chatType, NoticeType noticeType, StringID stringID, params object[] args)
        {
            string chattingText;

            // Only the five listed string IDs produce a notice, and any other ID returns silently.
            // Texts for the four IDs without arguments are passed on even when empty.
            switch(stringID)
            {
                case StringID.UiChattingNoticeDisconnect:
                case StringID.UiChattingNoticeGuildChannelEnter:
                case StringID.UiChattingNoticeConnectionFail:
                case StringID.UiChattingNoticeChannelEnterFail:
                    chattingText = Singleton<GameData>.Instance.GetString(stringID);
                    break;
                case StringID.UiChattingNoticeChannelEnter:
                    chattingText = Singleton<GameData>.Instance.GetString(stringID);
                    if (string.IsNullOrEmpty(chattingText))
                        return;
                    // Here the text is a format string filled with args[0], which callers set to
                    // the channel ID. For example, a text of "Channel {0}" with ChannelID 12
                    // becomes "Channel 12".
                    chattingText = string.Format(chattingText, args[0]);
                    break;
                default:
                    return;
            }

            if (null != OnActionClientNoticeMessage)
                OnActionClientNoticeMessage(chatType, noticeType, chattingText);

            ChattingUI chatUi = ChattingUI.Instance;
            if (null != chatUi)
                chatUi.ReceiveClientNoticeMessage(chatType, noticeType, chattingText);
            else
                m_tempChatMessageInfoQueue.Enqueue(new ChatMessageInfo(chatType, noticeType, chattingText));
        }
    }
}
