using System;
using System.Collections.Generic;
using System.Linq;
using ChatProtocol;
using ProjectRpg;
using Protocol;
using UnityEngine;
using Xunit;

namespace ProjectRpg.Tests
{
    /// <summary>Chat, friends, guild, mail and arena, each through the game's managers against the server stand-in.</summary>
    [Collection("GameServer")]
    public sealed class SocialTests : IDisposable
    {
        public SocialTests(GameServerFixture server)
        {
            LanguageInfo.LanguageType = LanguageInfo.GetCurrentLanguageType();
            EngineLoop.Reset();
            // What the start scene sets up before the login.
            ResourceLoader.InstantiatePrefab(typeof(UIManager).Name);
            Singleton<NetEventErrorHandler>.Instance.Initialize();
            Singleton<PlatformManager>.Instance.Init();
            Singleton<PlayerInfo>.Instance.Initialzie();
            TableDataTests.InitializedGameData();
            Singleton<VillageInfoManager>.Instance.Initialize();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        static T Await<T>(Func<T> reply) where T : class { return GameServerTests.Await(reply); }

        static void AwaitTrue(Func<bool> condition) { Await(() => condition() ? "done" : null); }

        /// <summary>Logs in to (creating if need be) the account of that name and hands its player info to the game as the login does.</summary>
        static PkResPlayerInfo SignIn(string name)
        {
            var request = Singleton<GameRequest>.Instance;
            PkResCreateAccount created = null;
            PkResLogin login = null;
            PkResRegisterPlayer registered = null;
            PkResPlayerInfo info = null;
            Action<PkResCreateAccount> onCreated = r => created = r;
            Action<PkResLogin> onLogin = r => login = r;
            Action<PkResRegisterPlayer> onRegistered = r => registered = r;
            Action<PkResPlayerInfo> onInfo = r => info = r;
            request.OnResCreateAccount += onCreated;
            request.OnResLogin += onLogin;
            request.OnResRegisterPlayer += onRegistered;
            request.OnResPlayerInfo += onInfo;
            try
            {
                request.CreateAccountTest(new PkReqCreateAccount { AccountId = name, AccountKey = name + "-key" });
                Await(() => created);
                request.Login(new PkReqLogin { Id = name, AccountKey = name + "-key" });
                Assert.Equal(PacketResultCode.Success, Await(() => login).Result);
                request.GetPlayerInfo(new PkReqPlayerInfo());
                if (Await(() => info).Result == PacketResultCode.NoData)
                {
                    info = null;
                    request.RegisterPlayer(new PkReqRegisterPlayer { Nickname = name }, false);
                    Assert.Equal(PacketResultCode.Success, Await(() => registered).Result);
                    request.GetPlayerInfo(new PkReqPlayerInfo());
                    Await(() => info);
                }
                Assert.Equal(PacketResultCode.Success, info.Result);
                // The part of the login's hand-over (AccountController.OnResPlayerInfo) that the social managers rest on.
                Singleton<PlayerInfo>.Instance.SetPlayerInfo(info.Nickname, info.PlayerInfo, info.UserClass, info.CreateTime, info.ServerTime, info.BaseUtcOffset, info.ReviewState, info.NoticeSeq, info.CommunityType, info.PlayerUid);
                Singleton<GameCharacterManager>.Instance.Initialize(info.CharacterList, info.DeckList, info.CharacterSlotNum, info.RepresentativeCharacterUid, info.GuildRepresentativeCharacterUid, info.StorageCharacterList, info.CharacterStorageSlotNum);
                Singleton<MailController>.Instance.Initialize(info.MailNum);
                Singleton<FriendManager>.Instance.Initialize(info.FriendRequestNum);
                Singleton<GuildManager>.Instance.Initialize(info.GuildKey, info.GuildNotice, info.GuildUid, info.GuildRejoinRemainTime, info.GuildCreateRemainTime, info.GuildJoinRequestNum, info.CompleteGuildMissionNum, info.GuildDungeonWeeklyResultInfo);
                Singleton<ArenaInfoManager>.Instance.Initialize(info.ArenaRewardInfo, info.LastArenaDefenceUid, info.ArenaDataIndex);
                return info;
            }
            finally
            {
                request.OnResCreateAccount -= onCreated;
                request.OnResLogin -= onLogin;
                request.OnResRegisterPlayer -= onRegistered;
                request.OnResPlayerInfo -= onInfo;
            }
        }

        static string Unique(string name) { return name + Guid.NewGuid().ToString("N").Substring(0, 6); }

        /// <summary>A row of a list screen, made from its prefab by name and filled as the list fills it.</summary>
        static T Row<T>(FriendInfo info) where T : ItemFriendBase
        {
            var row = ResourceLoader.InstantiatePrefab(typeof(T).Name).GetComponent<T>();
            row.Initialize();
            row.SetData(info);
            return row;
        }

        static ChatMessageInfo AwaitChatLine(ChatManager chat, string message)
        {
            ChatMessageInfo found = null;
            return Await(() =>
            {
                ChatMessageInfo info;
                while (found == null && (info = chat.PopTempChatMessageInfo()) != null)
                    if (info.Type == ChatMessageInfo.InfoType.Chat && info.Message == message) found = info;
                return found;
            });
        }

        [Fact]
        public void ChatChannelsAndGuildChannelCarryMessages()
        {
            string name = Unique("talk");
            SignIn(name);
            var guilds = Singleton<GuildManager>.Instance;
            guilds.ReqCreateGuild(Unique("Chatters"), "talk", 1, 1, 0, 0);
            AwaitTrue(() => guilds.IsJoinedGuild && guilds.GuildMemberNum == 1);

            var chat = Singleton<ChatManager>.Instance;
            chat.Initialize();
            chat.CheckConnectAndReqServerList();
            AwaitTrue(() => chat.IsCanChat && chat.IsCanGuildChat);
            Assert.Equal(1, chat.ChannelID);

            chat.ReqMoveChannel(7);
            AwaitTrue(() => chat.ChannelID == 7);
            chat.ReqChatMessage(ChatType.World, "hello seven");
            var line = AwaitChatLine(chat, "hello seven");
            Assert.Equal(name, line.Sender);
            Assert.Equal(ChatType.World, line.ChatType);

            chat.ReqChatMessage(ChatType.Guild, "hello guild");
            Assert.Equal(ChatType.Guild, AwaitChatLine(chat, "hello guild").ChatType);

            // Out of the channel, a world line is not sent at all.
            Singleton<ChatRequest>.Instance.LeaveChannel();
            AwaitTrue(() => chat.ChannelID == 0);
            Assert.False(chat.IsCanChat);
            Assert.True(chat.IsCanGuildChat);
        }

        [Fact]
        public void FriendsRequestAcceptGiftFindAndDelete()
        {
            string a = Unique("fa"), b = Unique("fb"), c = Unique("fc");
            long aUid = SignIn(a).PlayerUid;
            long cUid = SignIn(c).PlayerUid;
            long bUid = SignIn(b).PlayerUid;
            var friends = Singleton<FriendManager>.Instance;
            var request = Singleton<GameRequest>.Instance;

            // a asks b, picked from the recommended players.
            SignIn(a);
            friends.ReqFriendList();
            AwaitTrue(() => friends.IsResFriendList);
            Assert.Contains(friends.GetRecommendFriendList(), f => f.FriendUid == bUid);
            bool refreshed = false;
            friends.OnRefreshRecommendFreind += () => refreshed = true;
            request.GetRecommendFriendList();
            AwaitTrue(() => refreshed);
            Assert.True(friends.RequestFriend(bUid));
            AwaitTrue(() => friends.GetSendFriendList().Any(f => f.FriendUid == bUid));
            Assert.DoesNotContain(friends.GetRecommendFriendList(), f => f.FriendUid == bUid);

            FindFriendInfo found = null;
            friends.OnFindFriend += info => found = info;
            Assert.True(friends.ReqFindFriend(c));
            Await(() => found);
            Assert.Equal(cUid, found.FriendInfo.FriendUid);

            // b sees the request and takes it from its row.
            SignIn(b);
            friends.ReqFriendList();
            AwaitTrue(() => friends.IsResFriendList);
            Assert.Equal(1, friends.FriendRecvNum);
            Row<FriendRequestBoxUI>(friends.GetRecvFriendInfo(aUid)).OnClickAccept();
            AwaitTrue(() => friends.GetFriendInfo(aUid) != null);
            Assert.Equal(0, friends.FriendRecvNum);

            // A gift earns friendship points and waits a day; the second is not sent.
            long gifted = 0;
            friends.OnResSendGift += uid => gifted = uid;
            var row = Row<FriendListBoxUI>(friends.GetFriendInfo(aUid));
            row.OnClickBtnSendPresent();
            AwaitTrue(() => gifted == aUid);
            Assert.Equal(10, Singleton<PlayerInfo>.Instance.FriendshipPoint);
            Assert.True(friends.GetFriendInfo(aUid).GiftRemainTime > TimeSpan.FromHours(23));
            gifted = 0;
            row.OnClickBtnSendPresent();
            for (int frame = 0; frame < 50; frame++) EngineLoop.RunFrame();
            Assert.Equal(0L, gifted);

            request.DeleteFriend(new PkReqDeleteFriend { FriendUid = aUid });
            AwaitTrue(() => friends.GetFriendInfo(aUid) == null);
            Assert.Equal(0, friends.FriendNum);
        }
    }
}
