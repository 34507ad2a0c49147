using System;
using ChatProtocol;
using GameServer;
using Protocol;
using UnityEngine;
using Xunit;

namespace ProjectRpg.Tests
{
    /// <summary>The server stand-in, in this process on free ports, for the whole collection; the game's setting points at it.</summary>
    public sealed class GameServerFixture : IDisposable
    {
        /// <summary>
        /// Ports of 0 leave the choice to the system, so HttpPort is read only after Start; the
        /// game's server setting is then pointed at it so requests reach this server.
        /// </summary>
        public GameServerFixture()
        {
            GameServerHost.Start(0, 0);
            BuildConfig.inst.ipConfig = "127.0.0.1:" + GameServerHost.HttpPort;
        }

        /// <summary>
        /// Stops the server once, after the last test in the collection.
        /// </summary>
        public void Dispose()
        {
            GameServerHost.Stop();
        }
    }

    [CollectionDefinition("GameServer")]
    public sealed class GameServerCollection : ICollectionFixture<GameServerFixture> { }

    [Collection("GameServer")]
    public sealed class GameServerTests : IDisposable
    {
        /// <summary>
        /// The fixture is unused in the body; asking for it ties each test to the collection
        /// fixture, so the server is already running.
        /// </summary>
        public GameServerTests(GameServerFixture server)
        {
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        /// <summary>Runs frames until the reply has come (see PlayerSession.Await).</summary>
        internal static T Await<T>(Func<T> reply) where T : class
        {
            // Returns the reply itself, so a call can be asserted on directly.
            return PlayerSession.Await(reply);
        }

        [Fact]
        public void CreateLoginRegisterAndPlayerInfo()
        {
            var request = Singleton<GameRequest>.Instance;
            // Each reply local starts null and is set only by its handler, which is what lets
            // Await tell that the reply has arrived.
            PkResCreateAccount created = null;
            PkResLogin login = null;
            PkResRegisterPlayer registered = null;
            PkResPlayerInfo info = null;
            request.OnResCreateAccount += r => created = r;
            request.OnResLogin += r => login = r;
            request.OnResRegisterPlayer += r => registered = r;
            request.OnResPlayerInfo += r => info = r;

            // No id or key is passed; the assertions below show the server hands back a generated,
            // non-empty pair.
            Assert.True(request.CreateAccount());
            Await(() => created);
            Assert.Equal(PacketResultCode.Success, created.Result);
            Assert.False(string.IsNullOrEmpty(created.AccountId));
            Assert.False(string.IsNullOrEmpty(created.AccountKey));

            Assert.True(request.Login(new PkReqLogin { Id = created.AccountId, AccountKey = created.AccountKey }));
            Await(() => login);
            Assert.Equal(PacketResultCode.Success, login.Result);
            Assert.NotEqual(0L, login.Uid);
            // The client keeps the uid from the login reply; later requests that need the account
            // depend on it.
            Assert.Equal(login.Uid, request.AccountUid);

            // No player on the account yet: the client's cue to register one.
            Assert.True(request.GetPlayerInfo(new PkReqPlayerInfo()));
            Assert.Equal(PacketResultCode.NoData, Await(() => info).Result);
            // Cleared so the next Await waits for the new reply and does not return this NoData
            // one at once.
            info = null;

            Assert.True(request.RegisterPlayer(new PkReqRegisterPlayer { Nickname = "Tester" }, false));
            Await(() => registered);
            Assert.Equal(PacketResultCode.Success, registered.Result);
            Assert.NotEqual(0L, registered.PlayerUid);

            Assert.True(request.GetPlayerInfo(new PkReqPlayerInfo()));
            Await(() => info);
            Assert.Equal(PacketResultCode.Success, info.Result);
            Assert.Equal("Tester", info.Nickname);
            Assert.Equal(registered.PlayerUid, info.PlayerUid);
            // A new player starts at level 1 with StartGold, three characters and one deck whose
            // first slot holds one of those characters.
            Assert.Equal(1, info.PlayerInfo.Lv);
            Assert.Equal(GameState.StartGold, info.PlayerInfo.Gold);
            Assert.Equal(3, info.CharacterList.Count);
            Assert.Single(info.DeckList);
            Assert.Contains(info.CharacterList, c => c.Uid == info.DeckList[0].Slot1);
        }

        [Fact]
        public void LoginOfUnknownAccountFails()
        {
            var request = Singleton<GameRequest>.Instance;
            PkResLogin login = null;
            request.OnResLogin += r => login = r;

            Assert.True(request.Login(new PkReqLogin { Id = "nobody", AccountKey = "no-key" }));
            Await(() => login);

            Assert.Equal(PacketResultCode.NoData, login.Result);
            // The client's failure path forgets the account, so nothing that needs the account is sent.
            Assert.True(string.IsNullOrEmpty(request.AccountKey));
            // With the key forgotten, the request returns false and nothing is sent.
            Assert.False(request.GetPlayerInfo(new PkReqPlayerInfo()));
        }

        [Fact]
        public void DeckAndDungeonRewardsChangeThePlayer()
        {
            var request = Singleton<GameRequest>.Instance;
            PkResCreateAccount created = null;
            PkResLogin login = null;
            PkResRegisterPlayer registered = null;
            PkResPlayerInfo info = null;
            PkResUpdateDeck deckUpdated = null;
            PkResEnterDungeon entered = null;
            PkResLeaveDungeon left = null;
            PkNotifyInfo notify = null;
            request.OnResCreateAccount += r => created = r;
            request.OnResLogin += r => login = r;
            request.OnResRegisterPlayer += r => registered = r;
            request.OnResPlayerInfo += r => info = r;
            request.OnResUpdateDeck += r => deckUpdated = r;
            request.OnResEnterDungeon += r => entered = r;
            request.OnResLeaveDungeon += r => left = r;
            request.OnNotifyInfo += r => notify = r;

            // Fixed credentials are used so the login below can name them.
            request.CreateAccountTest(new PkReqCreateAccount { AccountId = "runner", AccountKey = "runner-key" });
            Assert.Equal("runner", Await(() => created).AccountId);
            request.Login(new PkReqLogin { Id = "runner", AccountKey = "runner-key" });
            Assert.Equal(PacketResultCode.Success, Await(() => login).Result);
            request.RegisterPlayer(new PkReqRegisterPlayer { Nickname = "Runner" }, false);
            Assert.Equal(PacketResultCode.Success, Await(() => registered).Result);
            request.GetPlayerInfo(new PkReqPlayerInfo());
            // The third character is chosen; the deck below puts it in slot 1 and the rewards are
            // checked against it.
            long uid = Await(() => info).CharacterList[2].Uid;
            info = null;

            var deck = new PkDeckInfo { Type = 1, Slot1 = uid };
            request.UpdateDeck(new PkReqUpdateDeck { DeckInfo = deck });
            Assert.Equal(PacketResultCode.Success, Await(() => deckUpdated).Result);

            const int dungeon = (int)DungeonID.DungeonW01L01D01;
            request.EnterDungeon(new PkReqEnterDungeon { DungeonId = dungeon, DeckInfo = deck });
            Await(() => entered);
            Assert.Equal(PacketResultCode.Success, entered.Result);
            Assert.Equal(uid, Assert.Single(entered.DeckCharacterInfoList).Uid);

            request.LeaveDungeon(new PkReqLeaveDungeon { DungeonId = dungeon, DungeonKey = entered.DungeonKey, IsClear = true, KillCount = 3 });
            Await(() => left);
            Assert.Equal(PacketResultCode.Success, left.Result);
            // The clear pays 100 gold, and the notify carries the new total of StartGold + 100.
            Assert.Equal(100, left.RewardGold);
            Assert.Equal(GameState.StartGold + 100, Await(() => notify).MoneyInfo.Gold);

            request.GetPlayerInfo(new PkReqPlayerInfo());
            Await(() => info);
            Assert.Equal(GameState.StartGold + 100, info.PlayerInfo.Gold);
            Assert.Equal((2, 0), (info.PlayerInfo.Lv, info.PlayerInfo.Exp)); // the clear's 10 exp are level 1's 10
            Assert.Equal(dungeon, info.LastClearDungeon);
            Assert.Equal(uid, info.DeckList.Find(d => d.Type == deck.Type).Slot1);
            // This equality holds only if the character had no exp before the clear.
            Assert.Equal(left.RewardCharacterExp, info.CharacterList.Find(c => c.Uid == uid).Exp);
        }

        /// <summary>The entry is refused for a dungeon the tables lack, a story dungeon not yet open and too few action
        /// points, and otherwise charged; a clear keeps the best time and raises the level by the level table.</summary>
        [Fact]
        public void DungeonEntryRulesBestTimeAndLevel()
        {
            var request = Singleton<GameRequest>.Instance;
            long accountUid;
            // LogIn returns the player info, and the first deck is used for every entry.
            var deck = PlayerSession.LogIn("ruler", "ruler-key", uid => "Ruler", out accountUid).DeckList[0];
            Player player;
            // The server-side Player is read and written only under the lock on State, which the
            // server's own threads share.
            lock (GameServerHost.State) player = GameServerHost.State.FindByUid(accountUid).Player;
            // Each call subscribes a fresh handler and removes it once the reply has come, so a
            // later call never writes into an earlier call's local.
            Func<DungeonID, PkResEnterDungeon> enter = id =>
            {
                PkResEnterDungeon res = null;
                Action<PkResEnterDungeon> on = r => res = r;
                request.OnResEnterDungeon += on;
                request.EnterDungeon(new PkReqEnterDungeon { DungeonId = (int)id, DeckInfo = deck });
                Await(() => res);
                request.OnResEnterDungeon -= on;
                return res;
            };
            Func<PkResEnterDungeon, TimeSpan, PkResLeaveDungeon> clear = (entered, took) =>
            {
                PkResLeaveDungeon res = null;
                Action<PkResLeaveDungeon> on = r => res = r;
                request.OnResLeaveDungeon += on;
                // EnterTime is moved back by took, so the server measures the clear as taking
                // about that long.
                lock (GameServerHost.State) player.World.EnterTime = DateTime.UtcNow - took;
                request.LeaveDungeon(new PkReqLeaveDungeon { DungeonId = entered.DungeonId, DungeonKey = entered.DungeonKey, IsClear = true });
                Await(() => res);
                request.OnResLeaveDungeon -= on;
                return res;
            };

            // 101 is not a dungeon in the tables.
            Assert.Equal(PacketResultCode.PACKET_RESULT_INVALID_DUNGEON, enter((DungeonID)101).Result);
            // D02 is refused while D01 has not been cleared.
            Assert.Equal(PacketResultCode.PACKET_RESULT_INVALID_DUNGEON_ENTRANCE, enter(DungeonID.DungeonW01L01D02).Result);
            // With 2 action points the entry is refused and nothing is charged.
            lock (GameServerHost.State) player.Info.Ap = 2;
            Assert.Equal(PacketResultCode.NotEnoughAbilityPoint, enter(DungeonID.DungeonW01L01D01).Result);
            lock (GameServerHost.State) { player.Info.Ap = 30; player.Info.Exp = 5; }
            var first = enter(DungeonID.DungeonW01L01D01);
            // 30 action points less the entry's cost leave 27, so the charge is 3.
            Assert.Equal(27, first.Ap);

            // 10 exp over 5 passes level 1's 10; the second clear, slower, leaves the first's time the best.
            var left = clear(first, TimeSpan.FromMinutes(1));
            // The first clear has no earlier time to beat, so it is the best.
            Assert.True(left.IsBestClearTime);
            Assert.Equal(2, left.RewardResultInfo.UpdatePlayerInfo.Lv);
            Assert.Equal(5, left.RewardResultInfo.UpdatePlayerInfo.Exp);
            left = clear(enter(DungeonID.DungeonW01L01D01), TimeSpan.FromMinutes(2));
            Assert.False(left.IsBestClearTime);
            // The range allows for the time that passes between setting EnterTime and the server
            // reading the clock, which makes the first clear a little longer than one minute.
            Assert.InRange(left.BestClearTime, TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1.5));

            // The first clear opened the next story dungeon; the table's last level is as high as the level goes.
            lock (GameServerHost.State) { player.Info.Lv = 10; player.Info.Exp = 90; }
            // The clear gives 20 exp here: 90 + 20 = 110, and the level stays at 10, the table's
            // last level.
            left = clear(enter(DungeonID.DungeonW01L01D02), TimeSpan.FromMinutes(1));
            Assert.Equal(PacketResultCode.Success, left.Result);
            Assert.Equal(10, left.RewardResultInfo.UpdatePlayerInfo.Lv);
            Assert.Equal(110, left.RewardResultInfo.UpdatePlayerInfo.Exp);
        }

        [Fact]
        public void ChatLoginChannelAndMessage()
        {
            var request = Singleton<GameRequest>.Instance;
            PkResChatServerList servers = null;
            request.OnResChatServerList += r => servers = r;
            // The chat server's address comes from the game server's list, which holds one entry.
            Assert.True(request.GetChatServerList());
            Await(() => servers);
            Assert.Single(servers.ServerList);

            var chat = Singleton<ChatRequest>.Instance;
            string connected = null;
            ChatPkResLogin chatLogin = null;
            ChatPkResEnterChannel entered = null;
            ChatPkNotifyMessage message = null;
            // Any non-null string works, since Await needs a reference type it can watch turn
            // non-null.
            chat.OnConnectedAction += () => connected = "yes";
            chat.OnChatPkResLogin += r => chatLogin = r;
            chat.OnChatPkResEnterChannel += r => entered = r;
            chat.OnChatPkNotifyMessage += r => message = r;
            try
            {
                Assert.True(chat.Connect(servers.ServerList[0].Ip, servers.ServerList[0].Port));
                Await(() => connected);

                chat.Login(new ChatPkReqLogin { Nickname = "Talker", Uid = 7, AccountKey = "key" });
                Assert.Equal(ChatPacketResultCode.Success, Await(() => chatLogin).Result);
                Assert.True(chat.IsLogin);

                chat.EnterChannel(new ChatPkReqEnterChannel { ChannelId = 0 });
                Await(() => entered);
                Assert.Equal(ChatPacketResultCode.Success, entered.Result);
                // Channel 0 is asked for, and the reply assigns channel 1.
                Assert.Equal(1, entered.ChannelId);

                // The sender receives its own world message back as a notify, with its login
                // nickname as the sender.
                chat.SendChatMessage(new ChatPkReqMessage { Type = ChatType.World, Message = "hello" });
                Await(() => message);
                Assert.Equal(ChatType.World, message.Type);
                Assert.Equal("Talker", message.Sender);
                Assert.Equal("hello", message.Message);
            }
            finally
            {
                // Disconnects in finally, so the connection does not stay open after a failed
                // assertion.
                chat.Disconnect();
            }
        }
    }
}
