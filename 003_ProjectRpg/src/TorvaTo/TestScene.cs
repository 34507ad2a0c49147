/*
 * Drives a manual test screen for the game and chat clients. Button handlers and a typed command
 * box build request packets and pass them to the shared GameRequest and ChatRequest instances, and
 * the response handlers wired up in Start log each outcome. A few values carry from one request to
 * the next through fields. The account id and key are loaded from account.txt at start and
 * rewritten when an account is created, and login then sends them. The dungeon id and key are kept
 * from entering a dungeon until leaving clears them. The chat server list response opens the chat
 * connection, and the five deck input fields are filled by the player info response and read back
 * by the deck and dungeon buttons.
 */
using System.IO;
using ChatProtocol;
using Protocol;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace TorvaTo {

    public class TestScene : MonoBehaviour {

        /// <summary>
        /// Public fields are serialized by Unity, so a value set on the component in the inspector
        /// replaces this default when the scene loads.
        /// </summary>
        public string Address = "localhost:10574";

        /// <summary>
        /// Set by a successful enter-dungeon response, sent back by OnClickLeaveDungeon, and reset
        /// to 0 by a successful leave response.
        /// </summary>
        private int m_dungeonId;
        /// <summary>
        /// Paired with m_dungeonId. It starts null, becomes the server-issued key on entering a
        /// dungeon, and becomes string.Empty after leaving.
        /// </summary>
        private string m_dungeonKey;
        /// <summary>
        /// Filled from the first line of account.txt in Start or from a create-account response,
        /// and sent as the login id by OnClickLogin.
        /// </summary>
        private string m_accountId;
        /// <summary>
        /// Filled from the second line of account.txt or from a create-account response. It is
        /// written back to the file but masked in the log.
        /// </summary>
        private string m_accountKey;
        /// <summary>
        /// Set only by a successful login response.
        /// </summary>
        private long m_uid;
        /// <summary>
        /// Set only by a successful start-arena-match response.
        /// </summary>
        private string m_arenaMatchKey;

        static private System.Collections.Generic.Dictionary<string, int> adb;

        /// <summary>
        /// Loads any saved credentials, then subscribes every handler to the shared request objects
        /// so that later responses reach this component.
        /// </summary>
        void Start() {
            // If account.txt is missing or unreadable, the exception is swallowed and both account
            // fields stay null. If the file has only one line, ReadLine returns null for the key.
            // The relative path resolves against the process working directory.
            try {
                using(var sr = new StreamReader("account.txt")) {
                    this.m_accountId = sr.ReadLine();
                    this.m_accountKey = sr.ReadLine();
                }
            }catch(System.Exception) {
                // file load failed
            }

            // game request event.
            Singleton<GameRequest>.Instance.OnResCreateAccount += this.OnResCreateAccount;
            // Handlers are attached with +=, so only responses raised after Start has run are seen
            // here. Subscribing the same instance twice would make each handler run twice.
            Singleton<GameRequest>.Instance.OnResLogin += this.OnResLogin;
            Singleton<GameRequest>.Instance.OnResChatServerList += this.OnResChatServerList;
            Singleton<GameRequest>.Instance.OnResRegisterPlayer += this.OnResRegisterPlayer;
            Singleton<GameRequest>.Instance.OnResPlayerInfo += this.OnResPlayerInfo;
            Singleton<GameRequest>.Instance.OnResUpdateDeck += this.OnResUpdateDeck;
            Singleton<GameRequest>.Instance.OnResEnterDungeon += this.OnResEnterDungeon;
            Singleton<GameRequest>.Instance.OnResLeaveDungeon += this.OnResLeaveDungeon;
            Singleton<GameRequest>.Instance.OnResLockCharacter += this.OnResLockCharacter;
            Singleton<GameRequest>.Instance.OnResUnlockCharacterSlot += this.OnResUnlockCharacterSlot;
            Singleton<GameRequest>.Instance.OnResFindFriend += this.OnResFindFriend;
            Singleton<GameRequest>.Instance.OnResRequestFriend += this.OnResRequestFriend;
            Singleton<GameRequest>.Instance.OnResFriendList += this.OnResFriendList;
            Singleton<GameRequest>.Instance.OnResAcceptFriend += this.OnResAcceptFriend;
            Singleton<GameRequest>.Instance.OnResDeleteFriend += this.OnResDeleteFriend;
            Singleton<GameRequest>.Instance.OnResSendFriendGift += this.OnResSendFriendGift;
            Singleton<GameRequest>.Instance.OnResRecommendFriendList += this.OnResRecommendFriendList;
            Singleton<GameRequest>.Instance.OnResGacha += this.OnResGacha;
            Singleton<GameRequest>.Instance.OnResStartArenaMatch += this.OnResStartArenaMatch;

            // These three hooks cover request failures in general rather than one packet type, and
            // each of them only logs.
            Singleton<GameRequest>.Instance.OnError += this.OnError;
            Singleton<GameRequest>.Instance.OnRequestTimeout += this.OnRequestTimeout;
            Singleton<GameRequest>.Instance.OnInvalidSession += this.OnInvalidSession;

            // chat request event.
            Singleton<ChatRequest>.Instance.OnConnectedAction += this.OnChatConnected;
            // OnConnectedAction fires once the Connect call issued in OnResChatServerList
            // succeeds. The chat login and channel buttons depend on that connection existing.
            Singleton<ChatRequest>.Instance.OnChatPkResLogin += this.OnChatPkResLogin;
            Singleton<ChatRequest>.Instance.OnChatPkResEnterChannel += this.OnChatPkResEnterChannel;
            Singleton<ChatRequest>.Instance.OnChatPkResLeaveChannel += this.OnChatPkResLeaveChannel;
            Singleton<ChatRequest>.Instance.OnChatPkNotifyMessage += this.OnChatPkNotifyMessage;
            Singleton<ChatRequest>.Instance.OnChatPkNotifyMessageList += this.OnChatPkNotifyMessageList;
        }

        void Update() {
        }

        /// <summary>
        /// On success, stores the new id and key in the fields and persists them, so the next login
        /// and the next run of Start use them. On failure, nothing is kept.
        /// </summary>
        private void OnResCreateAccount(PkResCreateAccount pkResCreateAccount) {
            if(pkResCreateAccount.Result == PacketResultCode.SUCCESS) {
                Debug.Log("success");
                Debug.Log(string.Format("accountKey: {0}", "***"));

                m_accountId = pkResCreateAccount.AccountId;
                m_accountKey = pkResCreateAccount.AccountKey;

                // StreamWriter with a path overwrites the file. The id is written first and the
                // key second, in the same order Start reads them back.
                using(var sw = new StreamWriter("account.txt")) {
                    sw.WriteLine(m_accountId);
                    sw.WriteLine(m_accountKey);
                }
            }else {
                Debug.Log("fail");
            }
        }

        /// <summary>
        /// Only a success updates m_uid. A failure leaves any earlier uid in place.
        /// </summary>
        private void OnResLogin(PkResLogin pkResLogin) {
            if(pkResLogin.Result == PacketResultCode.SUCCESS) {
                m_uid = pkResLogin.Uid;

                Debug.Log("success");
                Debug.Log(string.Format("uid: {0}", pkResLogin.Uid));
            } else {
                Debug.Log("fail");
            }
        }

        /// <summary>
        /// Does not look at a result code. It logs every server, then connects only to the first
        /// entry. With an empty list nothing is logged and no connection is opened.
        /// </summary>
        private void OnResChatServerList(PkResChatServerList pkResChatServerList) {
            if(pkResChatServerList.ServerList.Count > 0) {
                foreach(var info in pkResChatServerList.ServerList) {
                    Debug.Log(string.Format("{0}, {1}", info.Ip, info.Port));
                }

                // Connect is what later raises OnConnectedAction, so OnChatConnected runs only
                // after this line when a list is received.
                Singleton<ChatRequest>.Instance.Connect(pkResChatServerList.ServerList[0].Ip, pkResChatServerList.ServerList[0].Port);
            }
        }

        private void OnResRegisterPlayer(PkResRegisterPlayer pkResRegisterPlayer) {
            if(pkResRegisterPlayer.Result == PacketResultCode.SUCCESS) {
                Debug.Log("success");
            }else {
                Debug.Log("fail");
            }
        }

        /// <summary>
        /// Logs the player's level, exp, gold and cash, then each character. It also copies the
        /// first deck into the UI, so the deck and dungeon buttons start from the server's values.
        /// </summary>
        private void OnResPlayerInfo(PkResPlayerInfo pkResPlayerInfo) {
            if(pkResPlayerInfo.Result == PacketResultCode.SUCCESS) {
                Debug.Log("success");
                Debug.Log(string.Format("lv = {0}, exp = {1}, gold = {2}, cash = {3}", pkResPlayerInfo.PlayerInfo.Lv, 
                        pkResPlayerInfo.PlayerInfo.Exp, pkResPlayerInfo.PlayerInfo.Gold, pkResPlayerInfo.PlayerInfo.Cash));

                if(pkResPlayerInfo.CharacterList != null) {
                    foreach(var characterInfo in pkResPlayerInfo.CharacterList) {
                        Debug.Log(string.Format("uid = {0}, id = {1}, lv = {2}, exp = {3}",
                                characterInfo.Uid, characterInfo.CharacterId, characterInfo.Lv, characterInfo.Exp));
                    }
                }

                // Only DeckList[0] is used. A null or empty deck list leaves whatever text the
                // five fields already hold.
                if(pkResPlayerInfo.DeckList != null && pkResPlayerInfo.DeckList.Count > 0) {
                    GameObject.Find("DeckInputField1").GetComponent<InputField>().text = pkResPlayerInfo.DeckList[0].Slot1.ToString();
                    GameObject.Find("DeckInputField2").GetComponent<InputField>().text = pkResPlayerInfo.DeckList[0].Slot2.ToString();
                    GameObject.Find("DeckInputField3").GetComponent<InputField>().text = pkResPlayerInfo.DeckList[0].Slot3.ToString();
                    GameObject.Find("DeckInputField4").GetComponent<InputField>().text = pkResPlayerInfo.DeckList[0].Slot4.ToString();
                    GameObject.Find("DeckInputField5").GetComponent<InputField>().text = pkResPlayerInfo.DeckList[0].Slot5.ToString();
                }

            }else {
                Debug.Log("fail");
            }
        }

        private void OnResUpdateDeck(PkResUpdateDeck pkResUpdateDeck) {
            if(pkResUpdateDeck.Result == PacketResultCode.SUCCESS) {
                Debug.Log("success");
            }else {
                Debug.Log("fail");
            }
        }

        /// <summary>
        /// Stores the id and key returned by the server so that OnClickLeaveDungeon can send them
        /// back. A failed entry keeps the previous values.
        /// </summary>
        private void OnResEnterDungeon(PkResEnterDungeon pkResEnterDungeon) {
            if(pkResEnterDungeon.Result == PacketResultCode.SUCCESS) {
                Debug.Log("success");
                Debug.Log("dungeon key: " + pkResEnterDungeon.DungeonKey);

                this.m_dungeonId = pkResEnterDungeon.DungeonId;
                this.m_dungeonKey = pkResEnterDungeon.DungeonKey;
            }else {
                Debug.Log("fail");
            }
        }

        /// <summary>
        /// Clears the dungeon state only on success. After a failed leave, the same id and key are
        /// still available to retry.
        /// </summary>
        private void OnResLeaveDungeon(PkResLeaveDungeon pkResLeaveDungeon) {
            if(pkResLeaveDungeon.Result == PacketResultCode.SUCCESS) {
                Debug.Log("success");

                this.m_dungeonId = 0;
                this.m_dungeonKey = string.Empty;
            }else {
                Debug.Log("fail");
            }
        }

        /// <summary>
        /// Reports only the result code and changes no state. The handlers that follow with the
        /// same shape do likewise.
        /// </summary>
        private void OnResCharacterLevelUp(PkResCharacterLevelUp pkResCharacterLevelUp) {
            if(pkResCharacterLevelUp.Result == PacketResultCode.SUCCESS) {
                Debug.Log("success");
            }else {
                Debug.Log("fail");
            }
        }

        private void OnResCharacterStrengthen(PkResCharacterStrengthen pkResCharacterStrengthen) {
            if(pkResCharacterStrengthen.Result == PacketResultCode.SUCCESS) {
                Debug.Log("success");
            }else {
                Debug.Log("fail");
            }
        }

        private void OnResCharacterEvolution(PkResCharacterEvolution pkResCharacterEvolution) {
            if(pkResCharacterEvolution.Result == PacketResultCode.SUCCESS) {
                Debug.Log("success");
            }else {
                Debug.Log("fail");
            }
        }

        private void OnResCharacterAwakening(PkResCharacterAwakening pkResCharacterAwakening) {
            if(pkResCharacterAwakening.Result == PacketResultCode.SUCCESS) {
                Debug.Log("success");
            }else {
                Debug.Log("fail");
            }
        }

        private void OnResLockCharacter(PkResLockCharacter pkResLockCharacter) {
            if(pkResLockCharacter.Result == PacketResultCode.SUCCESS) {
                Debug.Log("success");
            }else {
                Debug.Log("fail");
            }
        }

        private void OnResUnlockCharacterSlot(PkResUnlockCharacterSlot pkResUnlockCharacterSlot) {
            if (pkResUnlockCharacterSlot.Result == PacketResultCode.SUCCESS) {
                Debug.Log("success");
            }else {
                Debug.Log("fail");
            }
        }

        /// <summary>
        /// On success, logs the single FriendInfo entry as "[uid] name lv: level".
        /// </summary>
        private void OnResFindFriend(PkResFindFriend pkResFindFriend) {
            if(pkResFindFriend.Result == PacketResultCode.SUCCESS) {
                Debug.Log("success");
                Debug.Log(string.Format("[{0}] {1} lv: {2}", pkResFindFriend.FriendInfo.FriendUid,
                        pkResFindFriend.FriendInfo.Name, pkResFindFriend.FriendInfo.Lv));
            }else {
                Debug.Log("fail");
            }
        }

        private void OnResRequestFriend(PkResRequestFriend pkResRequestFriend) {
            if(pkResRequestFriend.Result == PacketResultCode.SUCCESS) {
                Debug.Log("success");
            }else {
                Debug.Log("fail");
            }
        }

        /// <summary>
        /// Prints four sections in a fixed order: friends, received requests, sent requests and
        /// recommendations. A header is printed even when its list is null, and that list is simply
        /// skipped. Only friend entries include the remaining gift time, in minutes.
        /// </summary>
        private void OnResFriendList(PkResFriendList pkResFriendList) {
            if(pkResFriendList.Result == PacketResultCode.SUCCESS) {
                Debug.Log("success");
                Debug.Log("---- friend ----");
                if(pkResFriendList.FriendList != null) {
                    foreach(var info in pkResFriendList.FriendList) {
                        Debug.Log(string.Format("[{0}] {1} lv: {2} (gift: {3})", info.FriendUid, info.Name, info.Lv, info.GiftRemainTime.TotalMinutes));
                    }
                }
                Debug.Log("---- recv ----");
                if(pkResFriendList.RecvList != null) {
                    foreach(var info in pkResFriendList.RecvList) {
                        Debug.Log(string.Format("[{0}] {1} lv: {2}", info.FriendUid, info.Name, info.Lv));
                    }
                }
                Debug.Log("---- send ----");
                if(pkResFriendList.SendList != null) {
                    foreach(var info in pkResFriendList.SendList) {
                        Debug.Log(string.Format("[{0}] {1} lv: {2}", info.FriendUid, info.Name, info.Lv));
                    }
                }
                Debug.Log("---- recommend ----");
                if(pkResFriendList.RecommendList != null) {
                    foreach(var info in pkResFriendList.RecommendList) {
                        Debug.Log(string.Format("[{0}] {1} lv: {2}", info.FriendUid, info.Name, info.Lv));
                    }
                }
            }else {
                Debug.Log("fail");
            }
        }

        /// <summary>
        /// Same output as the recommend section of OnResFriendList, but for the dedicated recommend
        /// request.
        /// </summary>
        private void OnResRecommendFriendList(PkResRecommendFriendList pkResRecommendFriendList) {
            if (pkResRecommendFriendList.Result == PacketResultCode.SUCCESS) {
                Debug.Log("success");
                Debug.Log("---- recommend ----");
                if (pkResRecommendFriendList.RecommendList != null) {
                    foreach (var info in pkResRecommendFriendList.RecommendList) {
                        Debug.Log(string.Format("[{0}] {1} lv: {2}", info.FriendUid, info.Name, info.Lv));
                    }
                }
            } else {
                Debug.Log("fail");
            }
        }

        private void OnResAcceptFriend(PkResAcceptFriend pkResAcceptFriend) {
            if(pkResAcceptFriend.Result == PacketResultCode.SUCCESS) {
                Debug.Log("success");
            }else {
                Debug.Log("fail");
            }
        }

        private void OnResDeleteFriend(PkResDeleteFriend pkResDeleteFriend) {
            if(pkResDeleteFriend.Result == PacketResultCode.SUCCESS) {
                Debug.Log("success");
            }else {
                Debug.Log("fail");
            }
        }

        private void OnResSendFriendGift(PkResSendFriendGift pkResSendFriendGift) {
            if(pkResSendFriendGift.Result == PacketResultCode.SUCCESS) {
                Debug.Log("success");
            }else {
                Debug.Log("fail");
            }
        }

        private void OnResGacha(PkResGacha pkResGacha) {
            if(pkResGacha.Result == PacketResultCode.SUCCESS) {
                Debug.Log("success");
            }else {
                Debug.Log("fail");
            }
        }

        /// <summary>
        /// Keeps the match key only on success, and a failure leaves the previous key.
        /// </summary>
        private void OnResStartArenaMatch(PkResStartArenaMatch pkRes) {
            if (pkRes.Result == PacketResultCode.SUCCESS) {
                Debug.Log("success");
                m_arenaMatchKey = pkRes.MatchKey;
            } else {
                Debug.Log("fail");
            }
        }

        /// <summary>
        /// Logs the method name and nothing else. onRequestRepeat is not invoked here, so a
        /// timed-out request is not retried from this screen.
        /// </summary>
        private void OnRequestTimeout(string controller, string method, System.Action onRequestRepeat, string errorMsg) {
            Debug.LogError("request timeout : " + method);
        }

        /// <summary>
        /// Logs a fixed message. The error code is not printed.
        /// </summary>
        private void OnInvalidSession(int errorCode) {
            Debug.LogError("session error");
        }

        /// <summary>
        /// Formats the failing call as "controller.method" with the error text, for example
        /// "[Player.Login] : message", and passes it on with the flag set to true.
        /// </summary>
        private void OnError(int errorCode, string error, string controller, string method, System.Action onRequestRepeat) {
            DalnoTix.LogError(string.Format("http error [{0}.{1}] : {2}", controller, method, error), true);
        }

        /// <summary>
        /// Runs after the socket from OnResChatServerList connects. Chat login can be sent after
        /// this point.
        /// </summary>
        private void OnChatConnected() {
            Debug.Log("chat connected");
        }

        private void OnChatPkResLogin(ChatPkResLogin chatPkResLogin) {
            if (chatPkResLogin.Result == ChatPacketResultCode.SUCCESS) {
                Debug.Log("success");
            } else {
                Debug.Log("fail");
            }
        }

        private void OnChatPkResEnterChannel(ChatPkResEnterChannel chatPkResEnterChannel) {
            if (chatPkResEnterChannel.Result == ChatPacketResultCode.SUCCESS) {
                Debug.Log("success");
            } else {
                Debug.Log("fail");
            }
        }

        private void OnChatPkResLeaveChannel(ChatPkResLeaveChannel chatPkResLeaveChannel) {
            if (chatPkResLeaveChannel.Result == ChatPacketResultCode.SUCCESS) {
                Debug.Log("success");
            } else {
                Debug.Log("fail");
            }
        }

        /// <summary>
        /// Builds "&lt;type&gt;sender:message" by string concatenation, so Type is rendered with
        /// its ToString form.
        /// </summary>
        private void OnChatPkNotifyMessage(ChatPkNotifyMessage chatPkNotifyMessage) {
            Debug.Log("<" + chatPkNotifyMessage.Type + ">" + chatPkNotifyMessage.Sender + ":" +  chatPkNotifyMessage.Message);
        }

        /// <summary>
        /// Unlike single notifications, each listed message is logged with its type and text only,
        /// without a sender.
        /// </summary>
        private void OnChatPkNotifyMessageList(ChatPkNotifyMessageList chatPkNotifyMessageList) {
            foreach(var messageInfo in chatPkNotifyMessageList.MessageList) {
                Debug.Log("<" + messageInfo.Type + ">:" + messageInfo.Message);
            }
        }


//////////////////////////////////////////////////
        public void OnClickCreateAccount() {
            // The account id and key come back through OnResCreateAccount, which both stores and
            // saves them.
            Singleton<GameRequest>.Instance.CreateAccount();
        }

        /// <summary>
        /// Sends whatever credentials Start or OnResCreateAccount left in the fields. If neither
        /// has supplied them, both fields are null.
        /// </summary>
        public void OnClickLogin() {
            PkReqLogin reqLogin = new PkReqLogin();
            reqLogin.Id = m_accountId;
            reqLogin.AccountKey = m_accountKey;

            Singleton<GameRequest>.Instance.Login(reqLogin);
        }

        /// <summary>
        /// The nickname is built from the client's account uid, for example an AccountUid of 42
        /// gives "Nick_42".
        /// </summary>
        public void OnClickRegisterPlayer() {
            PkReqRegisterPlayer reqRegisterPlayer = new PkReqRegisterPlayer();
            reqRegisterPlayer.Nickname = "Nick_" + Singleton<GameRequest>.Instance.AccountUid;

            Singleton<GameRequest>.Instance.RegisterPlayer(reqRegisterPlayer, false);
        }

        public void OnClickPlayerInfo() {
            PkReqPlayerInfo reqPlayerInfo = new PkReqPlayerInfo();
            reqPlayerInfo.UUID = string.Empty;

            Singleton<GameRequest>.Instance.GetPlayerInfo(reqPlayerInfo);
        }

        /// <summary>
        /// Reads the five deck fields as long values. long.Parse throws FormatException on empty or
        /// non-numeric text and OverflowException outside the long range, and then no request is
        /// sent.
        /// </summary>
        public void OnClickDeck() {
            long slot1 = long.Parse(GameObject.Find("DeckInputField1").GetComponent<InputField>().text);
            long slot2 = long.Parse(GameObject.Find("DeckInputField2").GetComponent<InputField>().text);
            long slot3 = long.Parse(GameObject.Find("DeckInputField3").GetComponent<InputField>().text);
            long slot4 = long.Parse(GameObject.Find("DeckInputField4").GetComponent<InputField>().text);
            long slot5 = long.Parse(GameObject.Find("DeckInputField5").GetComponent<InputField>().text);

            PkReqUpdateDeck reqUpdateDeck = new PkReqUpdateDeck();

            reqUpdateDeck.DeckInfo = new PkDeckInfo();
            // The deck type is always sent as the fixed value 1 from this button.
            reqUpdateDeck.DeckInfo.Type = 1;
            reqUpdateDeck.DeckInfo.Slot1 = slot1;
            reqUpdateDeck.DeckInfo.Slot2 = slot2;
            reqUpdateDeck.DeckInfo.Slot3 = slot3;
            reqUpdateDeck.DeckInfo.Slot4 = slot4;
            reqUpdateDeck.DeckInfo.Slot5 = slot5;

            Singleton<GameRequest>.Instance.UpdateDeck(reqUpdateDeck);
        }

        /// <summary>
        /// Sends the same five deck slots as OnClickDeck together with a dungeon id. A successful
        /// response stores the id and key that OnClickLeaveDungeon needs.
        /// </summary>
        public void OnClickEnterDungeon() {
            long slot1 = long.Parse(GameObject.Find("DeckInputField1").GetComponent<InputField>().text);
            long slot2 = long.Parse(GameObject.Find("DeckInputField2").GetComponent<InputField>().text);
            long slot3 = long.Parse(GameObject.Find("DeckInputField3").GetComponent<InputField>().text);
            long slot4 = long.Parse(GameObject.Find("DeckInputField4").GetComponent<InputField>().text);
            long slot5 = long.Parse(GameObject.Find("DeckInputField5").GetComponent<InputField>().text);

            // int.Parse applies the same rules here, so an empty DungeonInputField throws and
            // nothing is sent.
            int dungeonId = int.Parse(GameObject.Find("DungeonInputField").GetComponent<InputField>().text);

            PkReqEnterDungeon reqEnterDungeon = new PkReqEnterDungeon();
            reqEnterDungeon.DungeonId = dungeonId;
            reqEnterDungeon.DeckInfo = new PkDeckInfo();
            reqEnterDungeon.DeckInfo.Type = 1;
            reqEnterDungeon.DeckInfo.Slot1 = slot1;
            reqEnterDungeon.DeckInfo.Slot2 = slot2;
            reqEnterDungeon.DeckInfo.Slot3 = slot3;
            reqEnterDungeon.DeckInfo.Slot4 = slot4;
            reqEnterDungeon.DeckInfo.Slot5 = slot5;

            Singleton<GameRequest>.Instance.EnterDungeon(reqEnterDungeon);
        }

        /// <summary>
        /// Sends back the id and key kept from the last successful enter. Before any enter they are
        /// 0 and null. The clear flag and kill count are fixed values.
        /// </summary>
        public void OnClickLeaveDungeon() {
            PkReqLeaveDungeon reqLeaveDungeon = new PkReqLeaveDungeon();
            reqLeaveDungeon.DungeonId = this.m_dungeonId;
            reqLeaveDungeon.DungeonKey = this.m_dungeonKey;
            reqLeaveDungeon.IsClear = true;
            reqLeaveDungeon.KillCount = 9;

            Singleton<GameRequest>.Instance.LeaveDungeon(reqLeaveDungeon);
        }

        /// <summary>
        /// The response goes to OnResChatServerList, which connects chat to the first server
        /// listed.
        /// </summary>
        public void OnClickChatServerList() {
            Singleton<GameRequest>.Instance.GetChatServerList();
        }

        /// <summary>
        /// Uses a fixed nickname and uid rather than the logged-in m_uid, through the LoginTest
        /// request.
        /// </summary>
        public void OnClickChatLogin() {
            ChatPkReqLoginTest chatPkReqLoginTest = new ChatPkReqLoginTest();
            chatPkReqLoginTest.Nickname = "test_client";
            chatPkReqLoginTest.Uid = 9999999;

            Singleton<ChatRequest>.Instance.LoginTest(chatPkReqLoginTest);
        }

        /// <summary>
        /// Always asks for channel 1. A result arrives in OnChatPkResEnterChannel.
        /// </summary>
        public void OnClickChatEnterChannel() {
            ChatPkReqEnterChannel chatPkReqEnterChannel = new ChatPkReqEnterChannel();
            chatPkReqEnterChannel.ChannelId = 1;

            Singleton<ChatRequest>.Instance.EnterChannel(chatPkReqEnterChannel);
        }

        public void OnClickChatLeaveChannel() {
            Singleton<ChatRequest>.Instance.LeaveChannel();
        }

        /// <summary>
        /// Sends a fixed text to the ALL chat type. Other clients' messages arrive through
        /// OnChatPkNotifyMessage.
        /// </summary>
        public void OnClickChatSendMsg() {
            ChatPkReqMessage chatPkReqMessage = new ChatPkReqMessage();
            chatPkReqMessage.Type = ChatType.ALL;
            chatPkReqMessage.Message = "test message";

            Singleton<ChatRequest>.Instance.SendChatMessage(chatPkReqMessage);
        }

        /// <summary>
        /// Runs one debug command typed as a name followed by space-separated arguments. A null or
        /// empty field does nothing.
        /// </summary>
        public void OnClickCommandExecute() {
            string command = GameObject.Find("CommandField").GetComponent<InputField>().text;
            if(string.IsNullOrEmpty(command)) {
                return;
            }

            // ex)
            // levelupcharacter 123954 856285
            var splitCommand = command.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
            // Splitting drops empty entries, so "levelupcharacter  123954 856285" gives three
            // tokens. Text of only spaces gives an empty array, and indexing [0] throws
            // IndexOutOfRangeException. Matching is exact and case-sensitive, and a missing
            // argument token also throws IndexOutOfRangeException before any request is sent.
            switch(splitCommand[0]) {
            // Takes exactly one victim: "levelupcharacter 123954 856285" levels character 123954
            // using 856285.
            case "levelupcharacter": {
                    Singleton<GameRequest>.Instance.LevelUpCharacter(new PkReqCharacterLevelUp() {
                            CharacterUid = long.Parse(splitCommand[1]),
                            VictimUidList = new System.Collections.Generic.List<long>() { long.Parse(splitCommand[2]) }
                        });
                }
                break;

            case "strengthencharacter": {
                    Singleton<GameRequest>.Instance.StrengthenCharacter(new PkReqCharacterStrengthen() {
                            CharacterUid = long.Parse(splitCommand[1]),
                            VictimUidList = new System.Collections.Generic.List<long>() { long.Parse(splitCommand[2]) }
                        });
                }
                break;

            // Unlike level-up and strengthen, evolution takes a single victim uid rather than a
            // list.
            case "evolutioncharacter": {
                    Singleton<GameRequest>.Instance.EvolutionCharacter(new PkReqCharacterEvolution() {
                            CharacterUid = long.Parse(splitCommand[1]),
                            VictimUid = long.Parse(splitCommand[2])
                        });
                }
                break;

            case "awakecharacter": {
                    Singleton<GameRequest>.Instance.AwakeCharacter(new PkReqCharacterAwakening() {
                            CharacterUid = long.Parse(splitCommand[1])
                        });
                }
                break;

            case "lockcharacter": {
                }
                break;

            case "unlockcharacterslot": {
                    Singleton<GameRequest>.Instance.UnlockCharacterSlot(new PkReqUnlockCharacterSlot() {
                            MoneyType = int.Parse(splitCommand[1])
                        });
                }
                break;

            // Casting an int to an enum does not check that the value is defined, so any number is
            // sent as the quest type.
            case "acceptquest": {
                    Singleton<GameRequest>.Instance.AcceptQuest(new PkReqAcceptQuest() {
                            QuestType = (Protocol.QuestType)int.Parse(splitCommand[1]),
                            QuestId = int.Parse(splitCommand[2])
                        });
                }
                break;

            case "completequest": {
                    Singleton<GameRequest>.Instance.CompleteQuest(new PkReqCompleteQuest() {
                            QuestType = (Protocol.QuestType)int.Parse(splitCommand[1]),
                            QuestId = int.Parse(splitCommand[2])
                        });
                }
                break;

            case "refreshquest": {
                    Singleton<GameRequest>.Instance.RefreshQuest();
                }
                break;

            case "friendlist": {
                    Singleton<GameRequest>.Instance.GetFriendList();
                }
                break;

            case "recommendfriendlist": {
                    Singleton<GameRequest>.Instance.GetRecommendFriendList();
                }
                break;

            // The name is a single token, so a name containing spaces cannot be searched from
            // here.
            case "findfriend": {
                    Singleton<GameRequest>.Instance.FindFriend(new PkReqFindFriend() {
                        name = splitCommand[1]
                    });
                }
                break;

            case "requestfriend": {
                    Singleton<GameRequest>.Instance.RequestFriend(new PkReqRequestFriend() {
                            FriendUid = long.Parse(splitCommand[1])
                        });
                }
                break;

            case "acceptfriend": {
                    Singleton<GameRequest>.Instance.AcceptFriend(new PkReqAcceptFriend() {
                            FriendUid = long.Parse(splitCommand[1])
                        });
                }
                break;

            case "deletefriend": {
                    Singleton<GameRequest>.Instance.DeleteFriend(new PkReqDeleteFriend() {
                            FriendUid = long.Parse(splitCommand[1])
                        });
                }
                break;

            case "sendfriendgift": {
                    Singleton<GameRequest>.Instance.SendFriendGift(new PkReqSendFriendGift() {
                            FriendUid = long.Parse(splitCommand[1])
                        });
                }
                break;

            // The trailing comma in the initializer is allowed by C#, and only ShopDataId is set.
            case "buy": {
                    Singleton<GameRequest>.Instance.BuyShopItem(new PkReqShopBuy() {
                            ShopDataId = int.Parse(splitCommand[1]),
                        });
                }
                break;

            case "purchasenumber": {
                    Singleton<GameRequest>.Instance.GetPurchaseNumber();
                }
                break;

            case "synccharge": {
                    Singleton<GameRequest>.Instance.SyncCharge();
                }
                break;

            // Needs two numeric arguments: the gacha id and the elemental type, in that order.
            case "gacha": {
                    Singleton<GameRequest>.Instance.Gacha(new PkReqGacha() {
                        GachaId = int.Parse(splitCommand[1]),
                        ElementalType = int.Parse(splitCommand[2])
                    });
                }
                break;

            case "getspecialdungeon": {
                    Singleton<GameRequest>.Instance.GetSpecialDungeon();
                }
                break;

            case "enchantequip": {
                    Singleton<GameRequest>.Instance.EnchantEquipment(new PkReqEnchantEquipment() {
                        ItemUid = long.Parse(splitCommand[1])
                    });
                }
                break;

            case "modifyequip": {
                    Singleton<GameRequest>.Instance.ModifyEquipment(new PkReqModificationEquipment() {
                            ItemUid = long.Parse(splitCommand[1])
                        });
                }
                break;

            // Every token after the command becomes an item uid, for example "disassembleequip 5 7
            // 9" sends [5, 7, 9]. With no arguments an empty list is sent.
            case "disassembleequip": {
                    var req = new PkReqDisassembleEquipment() {
                        ItemUidList = new System.Collections.Generic.List<long>()
                    };
                    // Starts at index 1 to skip the command token itself.
                    for(int i = 1; i < splitCommand.Length; ++i) {
                        req.ItemUidList.Add(long.Parse(splitCommand[i]));
                    }

                    Singleton<GameRequest>.Instance.DisassembleEquipment(req);
                }
                break;

            case "getcharactercollection": {
                    Singleton<GameRequest>.Instance.GetCharacterCollection(new PkReqCharacterCollection() {
                        ElementalType = int.Parse(splitCommand[1])
                    });
                }
                break;

            case "getarenaenemylist": {
                    Singleton<GameRequest>.Instance.GetArenaEnemyList();
                }
                break;

            case "refresharenaenemylist": {
                    Singleton<GameRequest>.Instance.RefreshArenaEnemyList(new PkReqRefreshArenaEnemyList());
                }
                break;

            case "getarenaenemydeckinfo": {
                Singleton<GameRequest>.Instance.GetArenaEnemyDeckInfo(new PkReqArenaEnemyDeckInfo() {
                        EnemyUid = long.Parse(splitCommand[1])
                    });
                }
                break;

            case "getarenarankerlist": {
                    Singleton<GameRequest>.Instance.GetArenaRankerList();
                }
                break;

            case "getarenaranking": {
                    Singleton<GameRequest>.Instance.GetArenaRanking();
                }
                break;

            case "getarenadefencelist": {
                    Singleton<GameRequest>.Instance.GetArenaDefenceList();
                }
                break;

            case "getarenafriendlist": {
                    Singleton<GameRequest>.Instance.GetArenaFriendList();
                }
                break;

            // The first argument is passed as the last mail uid.
            case "getmaillist": {
                    Singleton<GameRequest>.Instance.GetMailList(new PkReqMailList() {
                        LastMailUid = long.Parse(splitCommand[1])
                    });
                }
                break;

            case "recvmailgift": {
                    Singleton<GameRequest>.Instance.RecvMailGift(new PkReqRecvMailGift() {
                        MailUid = long.Parse(splitCommand[1])
                    });
                }
                break;

            case "gettrialdungeoninfo": {
                    Singleton<GameRequest>.Instance.GetTrialDungeonInfo();
                }
                break;

            case "gettrialdungeonfloorrankerlist": {
                    Singleton<GameRequest>.Instance.GetTrialDungeonFloorRankerList(new PkReqTrialDungeonFloorRankerList() {
                        TrialWorldId = int.Parse(splitCommand[1]),
                        DungeonLv = int.Parse(splitCommand[2])
                    });
                }
                break;

            case "gettrialdungeonrankerlist": {
                    Singleton<GameRequest>.Instance.GetTrialDungeonRankerList(new PkReqTrialDungeonRankerList()
                    {
                        DungeonId = int.Parse(splitCommand[1]),
                    });
                }
                break;

            case "recvarenawinreward": {
                    Singleton<GameRequest>.Instance.RecvArenaWinReward();
                }
                break;

            // The single argument fills both AccountId and AccountKey, so "createaccount abc"
            // sends "abc" for each. Unlike OnClickCreateAccount, this goes through
            // CreateAccountTest.
            case "createaccount": {
                    Singleton<GameRequest>.Instance.CreateAccountTest(new PkReqCreateAccount()
                    {
                        AccountId = splitCommand[1],
                        AccountKey = splitCommand[1],
                    });
                }
                break;

            case "registerplayer": {
                    Singleton<GameRequest>.Instance.RegisterPlayer(new PkReqRegisterPlayer()
                    {
                        Nickname = splitCommand[1],
                    }, false);
                }
                break;

            // Like the createaccount command, one token is used for both the id and the key, so it
            // matches accounts created that way.
            case "login": {
                    Singleton<GameRequest>.Instance.Login(new PkReqLogin() {
                        Id = splitCommand[1],
                        AccountKey = splitCommand[1]
                    });
                }
                break;

            case "getrefreshinfo": {
                    Singleton<GameRequest>.Instance.GetPlayerRefreshInfo();
                }
                break;

            case "getrepresentativelist": {
                    Singleton<GameRequest>.Instance.GetFriendRepresentativeCharacterList();
                }
                break;

            case "recommendcharacterboard": {
                    Singleton<GameRequest>.Instance.RecommandCharacterBoard(new PkReqCharacterBoardRecommend() {
                        ContentUid = long.Parse(splitCommand[1])
                    });
                }
                break;

            // Needs five tokens. Content is a single token, so it cannot contain spaces, and
            // bool.Parse accepts "true" or "false" in any case.
            case "writecharacterboard": {
                    Singleton<GameRequest>.Instance.WriteCharacterBoard(new PkReqCharacterBoardWrite() {
                        CharacterUid = long.Parse(splitCommand[1]),
                        Type = int.Parse(splitCommand[2]),
                        Content = splitCommand[3],
                        IsOpenCharacter = bool.Parse(splitCommand[4])
                    });
                }
                break;

            // Indexes up to splitCommand[4], so at least five tokens are needed. Enum.Parse
            // accepts either a member name or a numeric string for the list type.
            case "getcharacterboard": {
                    Singleton<GameRequest>.Instance.GetCharacterBoardList(new PkReqCharacterBoardList() {
                        CharacterId = int.Parse(splitCommand[1]),
                        LastContentUid = long.Parse(splitCommand[3]),
                        ListType = (CharacterBoardListType)System.Enum.Parse(typeof(CharacterBoardListType), splitCommand[4]),
                    });
                }
                break;

            case "getcharacterboardcharacterinfo": {
                    Singleton<GameRequest>.Instance.GetCharacterBoardCharacterInfo(new PkReqCharacterBoardCharacterInfo() {
                        ContentUid = long.Parse(splitCommand[1])
                    });
                }
                break;

            // Sends a start and an end mail uid as the range to receive.
            case "recvallmail": {
                    Singleton<GameRequest>.Instance.RecvAllSocialPointMail(new PkReqRecvAllSocialPointMail() {
                        StartMailUid = long.Parse(splitCommand[1]),
                        EndMailUid = long.Parse(splitCommand[2])
                    });
                }
                break;
            // Needs six tokens: a character id followed by exactly four victim uids.
            case "synthesischaracter": {
                    Singleton<GameRequest>.Instance.SynthesisCharacter(new PkReqCharacterSynthesis() {
                        CharacterId = int.Parse(splitCommand[1]),
                        VictimUidList = new System.Collections.Generic.List<long>() {
                            long.Parse(splitCommand[2]),
                            long.Parse(splitCommand[3]),
                            long.Parse(splitCommand[4]),
                            long.Parse(splitCommand[5])
                        }
                    });
                }
                break;

            case "changenickname": {
                    Singleton<GameRequest>.Instance.ChangeNickname(new PkReqChangeNickname() {
                        Nickname = splitCommand[1]
                    });
                }
                break;

            case "getguildmission": {
                }
                break;

            case "evolvesummons": {
                    var uidList = new System.Collections.Generic.List<long>();
                    for(int i=2; i<splitCommand.Length; ++i) {
                        uidList.Add(long.Parse(splitCommand[i]));
                    }

                    Singleton<GameRequest>.Instance.EvolveSummonedCreature(new PkReqEvolutionSummonedCreature() {
                        SummonedCreatureId = int.Parse(splitCommand[1]),
                    });
                }
                break;

            case "geteventlist": {
                    Singleton<GameRequest>.Instance.GetEventList();
                }
                break;

            // Unlike OnClickEnterDungeon, this sends a dungeon owner uid and no deck info, and the
            // response still updates the stored dungeon id and key.
            case "enterdungeon": {
                    Singleton<GameRequest>.Instance.EnterDungeon(new PkReqEnterDungeon() {
                        DungeonId = int.Parse(splitCommand[1]),
                        DungeonOwnerUid = long.Parse(splitCommand[2])
                    });
                }
                break;

            case "getguildlist": {
                    Singleton<GameRequest>.Instance.GetRecommendGuildList();
                }
                break;
            case "joinguild": {
                    Singleton<GameRequest>.Instance.JoinGuild(new PkReqJoinGuild() { GuildUid = long.Parse(splitCommand[1]) });
            }
                break;

            case "visitfriend": {
                    Singleton<GameRequest>.Instance.VisitFriend(new PkReqVisitFriend() {
                        FriendUid = long.Parse(splitCommand[1])
                    });
                }
                break;

            case "getwishspring": {
                    Singleton<GameRequest>.Instance.GetWishSpringInfo();
                }
                break;

            // The second argument must parse as a bool, for example "usewishspring 3 true".
            case "usewishspring": {
                    Singleton<GameRequest>.Instance.UseWishSpring(new PkReqUseWishSpring() {
                        WishSpringId = int.Parse(splitCommand[1]),
                        IsFree = bool.Parse(splitCommand[2])
                    });
            }
                break;

            // Sends an item uid with a count of enchant attempts.
            case "enchantmulti": {
                    Singleton<GameRequest>.Instance.EnchantEquipmentMulti(new PkReqEnchantEquipmentMulti() {
                        ItemUid = long.Parse(splitCommand[1]),
                        Number = int.Parse(splitCommand[2])
                    });
                }
                break;

            case "endscenario": {
                    Singleton<GameRequest>.Instance.EndScenario(new PkReqEndscenario() {
                        IsTutorialSkip = bool.Parse(splitCommand[1])
                    });
                }
                break;

            // The nickname is a single token followed by a numeric equipment uid.
            case "getequipmentinfo": {
                    Singleton<GameRequest>.Instance.GetEquipmentInfo(new PkReqEquipmentInfo() {
                        Nickname = splitCommand[1],
                        EquipmentUid = long.Parse(splitCommand[2])
                    });
                }
                break;

            // An unrecognised command is ignored without logging.
            default: break;
            }
        }
    }
}
