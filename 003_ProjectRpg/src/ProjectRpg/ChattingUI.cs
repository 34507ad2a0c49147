/*
 * Runs the chat popup with world, guild and server notice tabs, routing lines from ChatManager
 * into per-tab boxes and sending typed lines and channel moves back to it. Initialize publishes
 * the static instance, sets up the boxes and input fields, drains lines queued while no window was
 * open, and then selects the world tab. Incoming lines are sorted by chat type in the receiver
 * methods, and the static AddMessage and AddNotice pick the row kind and colour. Clicking a sender
 * asks FriendManager for a profile, and only an answer arriving while a request is pending opens
 * one. Manager events are hooked in OnChainActions and removed in OnUnchainActions, and
 * OnWillBeClosed closes the child widgets and releases the instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    /// <summary>
    /// Full chat window on the chatting layer: world, guild and server notice tabs, the message
    /// input and the channel input. ChatManager hands messages to the open instance and queues
    /// them while none is open.
    /// </summary>
    public class ChattingUI : PopupBaseUI
    {
        /// <summary>
        /// Each box is given one of these in SetupUI, and SelectTab compares it with the box's
        /// OwnChatTab to decide which box is shown.
        /// </summary>
        public enum ChatTab
        {
            World,
            Guild,
            Notice,
        }

        /// <summary>
        /// Rows kept per tab before the oldest is dropped.
        /// </summary>
        public const int MaxChatItemCount = 50;

        /// <summary>
        /// Set in Initialize and cleared in OnWillBeClosed, but only by the window it still points
        /// to.
        /// </summary>
        private static ChattingUI s_instance = null;
        public static ChattingUI Instance
        {
            // Null once closing has begun, so ChatManager queues instead of writing into a window
            // that is being torn down.
            get
            {
                if (s_instance == null || s_instance.IsClosing || s_instance.IsClosedUI)
                    return null;

                return s_instance;
            }
        }

        /// <summary>
        /// These are assigned in the inspector, and Initialize, SelectTab and OnChainActions use
        /// them without null checks.
        /// </summary>
        [SerializeField]
        ChatBoxUI m_worldChatBoxUI = null;
        [SerializeField]
        ChatBoxUI m_guildChatBoxUI = null;
        [SerializeField]
        ChatNoticeBoxUI m_noticeChatBoxUI = null;

        [SerializeField]
        Toggle m_worldTabToggle = null;
        [SerializeField]
        Toggle m_guildTabToggle = null;
        [SerializeField]
        Toggle m_noticeTabToggle = null;

        [SerializeField]
        GameObject m_inputGroupObject = null;
        [SerializeField]
        CustomInputFieldUI m_chatInputFieldUI = null;
        [SerializeField]
        Button m_sendButton = null;
        [SerializeField]
        CustomInputFieldUI m_channelInputFieldUI = null;
        [SerializeField]
        Text m_channelText = null;

        /// <summary>
        /// Read by RefreshSendButton and SendChatMessage: Guild sends as guild chat, Notice blocks
        /// sending, and World sends as world chat.
        /// </summary>
        ChatTab m_currentTab = ChatTab.World;
        /// <summary>
        /// Nickname of the sender whose profile was asked for. Only that answer opens a profile,
        /// so a search from the friend screen does not open one here.
        /// </summary>
        string m_reqFindSender = null;

        /// <summary>
        /// An iterator, so the three boxes are yielded afresh in this fixed order each time
        /// SelectTab loops over them.
        /// </summary>
        IEnumerable<IChatTabContentUI> TabContents
        {
            get
            {
                yield return m_worldChatBoxUI;
                yield return m_guildChatBoxUI;
                yield return m_noticeChatBoxUI;
            }
        }

        public override void Initialize()
        {
            // Stored before anything else here, so from this point Instance returns this window
            // unless it is closing or closed.
            s_instance = this;

            base.Initialize();

            // Cleared so that a profile request left over from an earlier use of this component
            // cannot open a profile in the new window.
            m_reqFindSender = null;

            m_worldChatBoxUI.Initialize();
            // Each box learns its own tab and the 50-row cap before any queued line is added to
            // it.
            m_worldChatBoxUI.SetupUI(ChatTab.World, MaxChatItemCount);
            m_guildChatBoxUI.Initialize();
            m_guildChatBoxUI.SetupUI(ChatTab.Guild, MaxChatItemCount);
            m_noticeChatBoxUI.Initialize();
            m_noticeChatBoxUI.SetupUI(ChatTab.Notice, MaxChatItemCount);

            m_chatInputFieldUI.Initialize();
            m_chatInputFieldUI.SetupUI(TouchInputType.ChatMessage);
            m_channelInputFieldUI.Initialize();
            m_channelInputFieldUI.SetupUI(TouchInputType.ChannelSelect);

            // Lines that arrived while no window was open come first, oldest first.
            ChatManager chatManager = Singleton<ChatManager>.Instance;
            // The loop stops at the first null, so the queue is left empty, and ClientNotice items
            // take the notice path while every other item takes the chat path.
            for (ChatMessageInfo info = chatManager.PopTempChatMessageInfo(); info != null; info = chatManager.PopTempChatMessageInfo())
            {
                if (info.Type == ChatMessageInfo.InfoType.ClientNotice)
                    ReceiveClientNoticeMessage(info.ChatType, info.NoticeType, info.Message);
                else
                    ReceiveChatMessage(info.ChatType, info.Sender, info.Message, info.ParamList);
            }
            chatManager.RefreshServerNoticeList();

            RefreshChannelText(chatManager.ChannelID);
            // The world tab is chosen on every open, and this call also sets the toggles, the
            // input group and the send button.
            SelectTab(ChatTab.World);
        }

        #region ChatManager receivers
        public void ReceiveChatMessage(ChatProtocol.ChatType chatType, string sender, string message, List<int> paramList)
        {
            // Server lines always go to the notice tab as game notices, ignoring the sender and
            // parameters. Guild lines go to the guild box, and every other type, Admin included,
            // goes to the world box.
            switch (chatType)
            {
                case ChatProtocol.ChatType.Guild:
                    AddMessage(m_guildChatBoxUI, chatType, sender, message, paramList);
                    break;
                case ChatProtocol.ChatType.Server:
                    m_noticeChatBoxUI.AddNoticeMessage(ChatManager.NoticeType.Game, message, GameConstant.ChatColor.GameNotice);
                    break;
                default:
                    AddMessage(m_worldChatBoxUI, chatType, sender, message, paramList);
                    break;
            }
        }

        public void ReceiveClientNoticeMessage(ChatProtocol.ChatType chatType, ChatManager.NoticeType noticeType, string message)
        {
            // Client notices never reach the notice tab: only the Guild type goes to the guild
            // box, and any other type goes to the world box.
            ChatBoxUI chatBoxUI = chatType == ChatProtocol.ChatType.Guild ? m_guildChatBoxUI : m_worldChatBoxUI;
            AddNotice(chatBoxUI, chatType, noticeType, message);
        }

        /// <summary>
        /// The server sends its notices as a whole list each time, so the tab is rebuilt from it.
        /// </summary>
        public void ReceiveServerNoticeList(List<ChatMessageInfo> serverNoticeList)
        {
            // Clearing first keeps a repeated list from doubling the rows. Every item is then
            // shown as a game notice in the game colour, whatever the item's own type.
            m_noticeChatBoxUI.ClearMessages();

            foreach (ChatMessageInfo info in serverNoticeList)
                m_noticeChatBoxUI.AddNoticeMessage(ChatManager.NoticeType.Game, info.Message, GameConstant.ChatColor.GameNotice);
        }
        #endregion

        /// <summary>
        /// Puts one received line into a box: a line with parameters is a game event, the rest are
        /// user chat or admin notices. The mini chat uses the same rules.
        /// </summary>
        internal static void AddMessage(ChatBoxUI chatBoxUI, ChatProtocol.ChatType chatType, string sender, string message, List<int> paramList)
        {
            // Parameters win over the chat type: for example, a Guild line with the list {1, 42}
            // becomes a game message row, not guild chat.
            if (paramList != null && paramList.Count > 0)
            {
                chatBoxUI.AddGameMessage(sender, paramList);
                return;
            }

            switch (chatType)
            {
                // Admin and Server lines become notice rows, and the sender is not shown.
                case ChatProtocol.ChatType.Admin:
                    chatBoxUI.AddNoticeMessage(ChatManager.NoticeType.Admin, message, GameConstant.ChatColor.AdminNotice);
                    break;
                case ChatProtocol.ChatType.Server:
                    chatBoxUI.AddNoticeMessage(ChatManager.NoticeType.Game, message, GameConstant.ChatColor.GameNotice);
                    break;
                case ChatProtocol.ChatType.Guild:
                    chatBoxUI.AddChatMessage(sender, message, GameConstant.ChatColor.GuildUserChat);
                    break;
                default:
                    chatBoxUI.AddChatMessage(sender, message, GameConstant.ChatColor.UserChat);
                    break;
            }
        }

        internal static void AddNotice(ChatBoxUI chatBoxUI, ChatProtocol.ChatType chatType, ChatManager.NoticeType noticeType, string message)
        {
            Color color;
            // Admin and Game have fixed colours; any other notice type is coloured by channel, for
            // example a Guild chat type gives GuildNotice and World gives SystemNotice.
            switch (noticeType)
            {
                case ChatManager.NoticeType.Admin:
                    color = GameConstant.ChatColor.AdminNotice;
                    break;
                case ChatManager.NoticeType.Game:
                    color = GameConstant.ChatColor.GameNotice;
                    break;
                default:
                    color = chatType == ChatProtocol.ChatType.Guild ? GameConstant.ChatColor.GuildNotice : GameConstant.ChatColor.SystemNotice;
                    break;
            }

            chatBoxUI.AddNoticeMessage(noticeType, message, color);
        }

        #region Tabs
        public void OnClickWorldTab()
        {
            SelectTab(ChatTab.World);
        }

        public void OnClickGuildTab()
        {
            SelectTab(ChatTab.Guild);
        }

        public void OnClickNoticeTab()
        {
            SelectTab(ChatTab.Notice);
        }

        void SelectTab(ChatTab chatTab)
        {
            // Set first, because RefreshSendButton at the end reads it.
            m_currentTab = chatTab;

            // Each box is shown only when its own tab matches the chosen one.
            foreach (IChatTabContentUI content in TabContents)
                content.SetActive(content.OwnChatTab == chatTab);

            // The toggles are set from code, so the tab row matches even when the switch comes
            // from Initialize rather than a click.
            m_worldTabToggle.isOn = chatTab == ChatTab.World;
            m_guildTabToggle.isOn = chatTab == ChatTab.Guild;
            m_noticeTabToggle.isOn = chatTab == ChatTab.Notice;

            // Notices are read only.
            m_inputGroupObject.SetActive(chatTab != ChatTab.Notice);
            RefreshSendButton();
        }

        void RefreshSendButton()
        {
            ChatManager chatManager = Singleton<ChatManager>.Instance;
            // The guild tab uses the guild permission and every other tab the general one. The
            // button is refreshed again when the channel changes or the guild channel is entered.
            m_sendButton.interactable = m_currentTab == ChatTab.Guild ? chatManager.IsCanGuildChat : chatManager.IsCanChat;
        }

        void RefreshChannelText(int channelID)
        {
            // The number is also the channel field's placeholder, so the field shows the current
            // channel once MoveChannel empties it.
            m_channelText.text = channelID.ToString();
            m_channelInputFieldUI.SetPlaceholderText(channelID.ToString());
        }
        #endregion

        #region Input
        public void OnClickSendButton()
        {
            SendChatMessage(m_chatInputFieldUI.InputText);
        }

        /// <summary>
        /// Empty text is ignored, banned words are refused with a dialog, and the input is cleared
        /// once the line is sent.
        /// </summary>
        void SendChatMessage(string message)
        {
            // The tab check also stops text submitted through the keyboard's done action while the
            // notice tab is shown.
            if (string.IsNullOrEmpty(message) || m_currentTab == ChatTab.Notice)
                return;

            string validMessage;
            // The filtered text is what gets sent. On refusal the input is not cleared, so the
            // player can edit it.
            if (!BanWordFilter.TryGetFilterdValidText(message, out validMessage))
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupNotUseWord), null, UILayer.ChattingLayer);
                return;
            }

            // Only Guild maps to guild chat; the notice tab has already returned above, so this
            // leaves World.
            ChatProtocol.ChatType chatType = m_currentTab == ChatTab.Guild ? ChatProtocol.ChatType.Guild : ChatProtocol.ChatType.World;
            Singleton<ChatManager>.Instance.ReqChatMessage(chatType, validMessage);
            m_chatInputFieldUI.ClearText();
        }

        /// <summary>
        /// A channel outside 1..MaxChannelID is not asked for; the field shows the current channel
        /// again.
        /// </summary>
        void MoveChannel(string channelText)
        {
            int channelID;
            // For example, "abc", "0" or "-3" are not sent, while "5" is sent only if MaxChannelID
            // is at least 5. The label changes only later, through OnEventChangedChannel.
            if (int.TryParse(channelText, out channelID) && channelID > 0 && channelID <= ChatManager.MaxChannelID)
                Singleton<ChatManager>.Instance.ReqMoveChannel(channelID);

            m_channelInputFieldUI.ClearText();
        }

        void OnEventInputDone(TouchInputType touchInputType, string text)
        {
            // Both input fields share this handler, and the input type each was given in
            // Initialize tells them apart.
            switch (touchInputType)
            {
                case TouchInputType.ChatMessage:
                    SendChatMessage(text);
                    break;
                case TouchInputType.ChannelSelect:
                    MoveChannel(text);
                    break;
            }
        }
        #endregion

        #region Clicks in the lists
        /// <summary>
        /// Asks for the sender's profile; the own nickname is not asked for.
        /// </summary>
        void OnEventClickSender(string sender)
        {
            if (string.IsNullOrEmpty(sender) || sender == Singleton<PlayerInfo>.Instance.Nickname)
                return;

            // The name is kept only when the request was made, and a new click replaces any
            // pending name.
            if (Singleton<FriendManager>.Instance.ReqFindFriend(sender))
                m_reqFindSender = sender;
        }

        void OnEventFindFriend(FindFriendInfo findFriendInfo)
        {
            // An answer arriving with no pending request, or a null answer, is ignored.
            if (m_reqFindSender == null || findFriendInfo == null)
                return;

            // Cleared before the profile loads, so a second answer does not open a second profile.
            m_reqFindSender = null;

            var userInfoUI = UIManager.Instance.LoadUI<CommonUserInfoUI>(UILayer.ChattingLayer);
            if (userInfoUI != null)
                userInfoUI.SetupUI(CommonUserInfoUI.UiType.ChatUser, findFriendInfo);
        }

        /// <summary>
        /// Shows the hero or the item a game message names, from the same parameters the row was
        /// built from.
        /// </summary>
        void OnEventClickGameMessageInfo(string nickname, List<int> paramList)
        {
            // The list starts with the message type and an ID, and each case below checks for any
            // further items it reads.
            if (paramList == null || paramList.Count < 2)
                return;

            // Message types not listed here open nothing.
            switch ((ChatProtocol.GameMessageType)paramList[0])
            {
                case ChatProtocol.GameMessageType.Summon:
                case ChatProtocol.GameMessageType.Evolution:
                case ChatProtocol.GameMessageType.Synthesis:
                {
                    CharacterData chrData = Singleton<GameData>.Instance.GetCharacterData((ChrID)paramList[1]);
                    // An unknown character ID, or a list of fewer than three items, opens nothing.
                    if (chrData == null || paramList.Count < 3)
                        return;

                    var characterInfoUI = UIManager.Instance.LoadUI<CommonCharacterInfoUI>(UILayer.ChattingLayer);
                    if (characterInfoUI != null)
                        characterInfoUI.Setup(chrData, paramList[2], 1, 0, GameData.IsAwaken(chrData), null);
                    break;
                }
                case ChatProtocol.GameMessageType.SecretDungeon:
                {
                    // Only the dungeon ID is needed; the hero shown is the one GameData gives for
                    // that dungeon.
                    ChrID chrID = Singleton<GameData>.Instance.GetHeroChrID((SecretDungeonID)paramList[1]);
                    var characterInfoUI = UIManager.Instance.LoadUI<CommonCharacterInfoUI>(UILayer.ChattingLayer);
                    if (characterInfoUI != null)
                        characterInfoUI.Setup(chrID);
                    break;
                }
                case ChatProtocol.GameMessageType.Equipment:
                {
                    EquipmentID equipID = (EquipmentID)paramList[1];
                    EquipmentData equipData = Singleton<GameData>.Instance.GetEquipmentData(equipID);
                    // Five items are needed: the type, the equipment ID and the three values read
                    // below.
                    if (equipData == null || paramList.Count < 5)
                        return;

                    // Rank and rarity come from the calculator, using the equipment ID together
                    // with the raw values from the list.
                    int rank = GameLogic.CharacterAttributeCalculator.GetRank(equipID, paramList[3]);
                    RarityType rarity = GameLogic.CharacterAttributeCalculator.GetRarityType(equipID, (RarityType)paramList[4]);
                    var equipInfoUI = UIManager.Instance.LoadUI<CommonEquipInfoUI>(UILayer.ChattingLayer);
                    if (equipInfoUI != null)
                        equipInfoUI.SetEquipmentInfo(new EquipmentInfo(equipData, rank, rarity, paramList[2]), null, false);
                    break;
                }
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// The send button is refreshed as well, because the chat permissions are read again after
        /// a move.
        /// </summary>
        void OnEventChangedChannel(int channelID)
        {
            RefreshChannelText(channelID);
            RefreshSendButton();
        }

        void OnEventEnterGuildChannel(bool isEnter)
        {
            RefreshSendButton();
        }

        /// <summary>
        /// Every handler added here has a matching removal in OnUnchainActions, since the managers
        /// outlive this window.
        /// </summary>
        protected override void OnChainActions()
        {
            base.OnChainActions();

            ChatManager chatManager = Singleton<ChatManager>.Instance;
            chatManager.OnActionChangedChannel += OnEventChangedChannel;
            chatManager.OnActionEnterGuildChannel += OnEventEnterGuildChannel;
            Singleton<FriendManager>.Instance.OnFindFriend += OnEventFindFriend;

            m_chatInputFieldUI.OnActionDone += OnEventInputDone;
            m_channelInputFieldUI.OnActionDone += OnEventInputDone;

            // The notice box is included too, so clicks on its rows reach the same handlers.
            foreach (ChatBoxUI chatBoxUI in new[] { m_worldChatBoxUI, m_guildChatBoxUI, m_noticeChatBoxUI })
            {
                chatBoxUI.OnActionClickSender += OnEventClickSender;
                chatBoxUI.OnActionClickGameMessageInfo += OnEventClickGameMessageInfo;
            }
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            // The window's own widgets are unhooked without any guard; only the singleton events
            // below are guarded.
            m_chatInputFieldUI.OnActionDone -= OnEventInputDone;
            m_channelInputFieldUI.OnActionDone -= OnEventInputDone;

            foreach (ChatBoxUI chatBoxUI in new[] { m_worldChatBoxUI, m_guildChatBoxUI, m_noticeChatBoxUI })
            {
                chatBoxUI.OnActionClickSender -= OnEventClickSender;
                chatBoxUI.OnActionClickGameMessageInfo -= OnEventClickGameMessageInfo;
            }

            // While the app quits the singletons may be gone; touching them would bring them back.
            if (false == Singleton<ChatManager>.IsApplicationIsQuitting)
            {
                ChatManager chatManager = Singleton<ChatManager>.Instance;
                chatManager.OnActionChangedChannel -= OnEventChangedChannel;
                chatManager.OnActionEnterGuildChannel -= OnEventEnterGuildChannel;
            }
            if (false == Singleton<FriendManager>.IsApplicationIsQuitting)
                Singleton<FriendManager>.Instance.OnFindFriend -= OnEventFindFriend;
        }
        #endregion

        public void OnClickCloseButton()
        {
            DestroyUI();
        }

        protected override void OnEventBackButton()
        {
            DestroyUI();
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            // A pending profile request is dropped, so an answer arriving during closing opens
            // nothing.
            m_reqFindSender = null;

            m_worldChatBoxUI.CloseUI();
            m_guildChatBoxUI.CloseUI();
            m_noticeChatBoxUI.CloseUI();
            m_chatInputFieldUI.CloseUI();
            m_channelInputFieldUI.CloseUI();

            // The check keeps an older window that closes after a newer one's Initialize from
            // clearing the newer window's instance.
            if (s_instance == this)
                s_instance = null;
        }
    }
}
