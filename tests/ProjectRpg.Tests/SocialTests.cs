/*
 * Drives the game's social features through its own singleton managers and screens against a game
 * server shared by the "GameServer" collection: chat, friend visits, friends, guilds, mail, arena,
 * the word filters, and the chat socket's framing. Each test makes fresh accounts with Unique
 * names, so no test meets accounts or state another has touched. The helpers build on one another:
 * SignIn logs in and hands the reply to the managers, Founder levels an account by clearing
 * dungeons, SignInToGuild loads the guild, Apply sends join requests, and BefriendAndGift links
 * two accounts. Replies arrive asynchronously, so a test first subscribes a handler that stores
 * the reply, then sends the request, then waits with Await or AwaitTrue. A stored reply is set
 * back to null before the same request is sent again, so an earlier answer cannot satisfy the next
 * wait.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Common.Util;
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
        /// <summary>
        /// xUnit builds a new instance for every fact, so this start-scene setup runs before each
        /// test, with the shared server handed in by the collection.
        /// </summary>
        public SocialTests(GameServerFixture server)
        {
            LanguageInfo.LanguageType = LanguageInfo.GetCurrentLanguageType();
            EngineLoop.Reset();
            // What the start scene sets up before the login.
            ResourceLoader.InstantiatePrefab(typeof(UIManager).Name);
            Singleton<NetEventErrorHandler>.Instance.Initialize();
            Singleton<PlatformManager>.Instance.Init();
            Singleton<PlayerInfo>.Instance.Initialzie();
            // Loads the game's tables, which later steps read, for example the guild founding
            // level in Founder and the grades in ArenaGradeFollowsScoreAndRank.
            TableDataTests.InitializedGameData();
            Singleton<VillageInfoManager>.Instance.Initialize();
        }

        /// <summary>
        /// Resets the engine loop and sets FixedStep back to zero, so frames or timing left by one
        /// test do not carry into the next.
        /// </summary>
        public void Dispose()
        {
            EngineLoop.Reset();
            EngineLoop.FixedStep = 0f;
        }

        /// <summary>
        /// Waits through GameServerTests.Await until reply gives a non-null value, and returns that
        /// value; the class constraint is what lets null mean "not yet".
        /// </summary>
        internal static T Await<T>(Func<T> reply) where T : class { return GameServerTests.Await(reply); }

        /// <summary>
        /// Turns a condition into Await's null-or-value form: "done" while it holds and null
        /// otherwise, so it returns the first time the condition is true.
        /// </summary>
        internal static void AwaitTrue(Func<bool> condition) { Await(() => condition() ? "done" : null); }

        /// <summary>Logs in to (creating if need be) the account of that name and hands its player info to the game as the login does.</summary>
        internal static PkResPlayerInfo SignIn(string name)
        {
            // The key is the name plus "-key", so the same name always reaches the same account;
            // the lambda answers every account uid with the name, and the out value is dropped.
            var info = PlayerSession.LogIn(name, name + "-key", accountUid => name, out _);
            // The part of the login's hand-over (AccountController.OnResPlayerInfo) that the social managers rest on.
            Singleton<PlayerInfo>.Instance.SetPlayerInfo(info.Nickname, info.PlayerInfo, info.UserClass, info.CreateTime, info.ServerTime, info.BaseUtcOffset, info.ReviewState, info.NoticeSeq, info.CommunityType, info.PlayerUid);
            // Every manager below is set from the same login reply, so calling SignIn again
            // re-initialises all of them; that is how a test switches the game from one account to
            // another.
            Singleton<EquipmentController>.Instance.Initialize(info.EquipItemList);
            Singleton<GameCharacterManager>.Instance.Initialize(info.CharacterList, info.DeckList, info.CharacterSlotNum, info.RepresentativeCharacterUid, info.GuildRepresentativeCharacterUid, info.StorageCharacterList, info.CharacterStorageSlotNum);
            Singleton<MailController>.Instance.Initialize(info.MailNum);
            Singleton<FriendManager>.Instance.Initialize(info.FriendRequestNum);
            Singleton<GuildManager>.Instance.Initialize(info.GuildKey, info.GuildNotice, info.GuildUid, info.GuildRejoinRemainTime, info.GuildCreateRemainTime, info.GuildJoinRequestNum, info.CompleteGuildMissionNum, info.GuildDungeonWeeklyResultInfo);
            Singleton<ArenaInfoManager>.Instance.Initialize(info.ArenaRewardInfo, info.LastArenaDefenceUid, info.ArenaDataIndex);
            return info;
        }

        /// <summary>Signs in and clears the first world's first dungeon once, then the second, as the battle sends them (with the first deck), until the player
        /// has the guild's founding level (NeedLevelForCreateGuild); its gold pays the founding (GoldCostForCreateGuild).</summary>
        internal static void Founder(string name)
        {
            // The needed level is read on every pass, and an account that already has it clears
            // nothing. Spot 0 clears D01 and every later spot clears D02; for example, if the
            // needed level were 3 and each clear gave one level, a new player would clear D01
            // (level 2) and D02 (level 3), then stop.
            int lv = SignIn(name).PlayerInfo.Lv;
            for (int spot = 0; lv < Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.NeedLevelForCreateGuild); spot++)
                lv = MetaTests.ClearDungeon(spot == 0 ? DungeonID.DungeonW01L01D01 : DungeonID.DungeonW01L01D02).RewardResultInfo.UpdatePlayerInfo.Lv;
        }

        /// <summary>
        /// "N" formats the Guid as 32 hex digits with no hyphens, and the first six are appended,
        /// so Unique("fa") gives "fa" plus six hex digits.
        /// </summary>
        internal static string Unique(string name) { return name + Guid.NewGuid().ToString("N").Substring(0, 6); }

        /// <summary>A row of a list screen, made from its prefab by name and filled as the list fills it.</summary>
        internal static T Row<T>(FriendInfo info) where T : ItemFriendBase
        {
            // The component is taken from the prefab's root and set up in the list's order,
            // Initialize before SetData, so the row can be pressed without any open list screen.
            var row = ResourceLoader.InstantiatePrefab(typeof(T).Name).GetComponent<T>();
            row.Initialize();
            row.SetData(info);
            return row;
        }

        static bool ChatShows(string line)
        {
            // Only rows active in the hierarchy count, and a Text must equal the line exactly:
            // "hello" does not match a row that shows "hello seven".
            return UnityEngine.Object.FindObjectsOfType<ChatListItemChatUI>().Any(i => i.gameObject.activeInHierarchy && i.GetComponentsInChildren<UnityEngine.UI.Text>().Any(t => t.text == line));
        }

        [Fact]
        public void TheChatWindowMovesChannelAndCarriesWorldAndGuildLines()
        {
            // Gives the test a new account and guild, both with unique names.
            SocialMoreTests.FoundOnItsScreen(Unique("talk"), Unique("Chatters"));
            var chat = Singleton<ChatManager>.Instance;
            // The window is used only once both world and guild chat are open.
            PlayerSession.Until(() => chat.IsCanChat && chat.IsCanGuildChat);
            // The player starts in channel 1.
            Assert.Equal(1, chat.ChannelID);
            // Opens the chat from the mini window, then types 7 into the channel field; the
            // manager's ChannelID moving to 7 shows the switch happened.
            PlayerSession.Run("press MiniChattingUI OnClickUI");
            PlayerSession.Run("press channelInputFieldUI OnClickInputButton");
            PlayerSession.Run("keys 7");
            PlayerSession.Until(() => chat.ChannelID == 7);
            PlayerSession.Run("press chatInputFieldUI OnClickInputButton");
            PlayerSession.Run("keys hello seven");
            // A line counts as carried only once an active chat row shows it.
            PlayerSession.Until(() => ChatShows("hello seven"));
            // The guild tab sends through the same input field as the world line above.
            PlayerSession.Run("press ChattingUI OnClickGuildTab");
            PlayerSession.Run("press chatInputFieldUI OnClickInputButton");
            PlayerSession.Run("keys hello guild");
            PlayerSession.Until(() => ChatShows("hello guild"));

            // Out of the channel (no screen leaves it: the chat request's own leave), a world line is not sent at all.
            Singleton<ChatRequest>.Instance.LeaveChannel();
            // After leaving, the channel is 0 and world chat is closed.
            PlayerSession.Until(() => chat.ChannelID == 0);
            Assert.False(chat.IsCanChat);
            // Both lines are sent together, and the missing world line is checked only after the
            // guild line has shown, so the world line had at least as long to arrive.
            chat.ReqChatMessage(ChatType.World, "unheard");
            chat.ReqChatMessage(ChatType.Guild, "still heard");
            PlayerSession.Until(() => ChatShows("still heard"));
            Assert.False(ChatShows("unheard"));
        }

        /// <summary>Starts the game for a new account and skips its basic tutorial, as the game offers.</summary>
        static void StartPastTutorial(string account)
        {
            // The loop is reset before every start, so a second account in the same test starts on
            // a fresh loop.
            EngineLoop.Reset();
            PlayerSession.StartGame(account, account);
            // Skipping the tutorial asks for confirmation, which ButtonYes gives.
            PlayerSession.Run("press BasicTutorialSkipUI OnClickSkipButton");
            PlayerSession.Run("click ButtonYes");
            PlayerSession.Settle();
        }

        [Fact]
        public void AVisitFoundByNameOpensTheHostsHeroesFromItsMenuAndComesHome()
        {
            // The host is started first so that the guest can find it by name.
            string host = Unique("vh"), guest = Unique("vg");
            StartPastTutorial(host);
            // The host's hero count is read while the host's session is current, for comparison
            // with the list the guest sees later.
            int heroes = Singleton<GameCharacterManager>.Instance.InventoryCharacterCount;
            StartPastTutorial(guest);
            // In its own village the visit's menu does nothing.
            PlayerSession.Run("press VillageUI OnClickFriendVillageMenuHero");
            Assert.False(PlayerSession.Found("CharacterBoxUI"));
            PlayerSession.Run("press VillageUI OnClickFriendButton");
            PlayerSession.Run("press FriendUI OnClickFindFriendTab");
            PlayerSession.Run("press findFriendInputFieldUI OnClickInputButton");
            PlayerSession.Run("keys " + host);
            FindFriendInfo found = null;
            // Subscribed before the find button is pressed, so the reply to that search is
            // captured.
            Singleton<FriendManager>.Instance.OnFindFriend += f => found = f;
            PlayerSession.Run("press FriendFindUI OnClickBtnFindFriend");
            // The visit starts from the found player's info card.
            PlayerSession.Run("press CommonUserInfoUI OnClickVisitButton");
            var visit = Singleton<VisitPlayerInfo>.Instance;
            // The village reloads as the host's: its name on the village screen.
            PlayerSession.Until(() => !Singleton<LoadingManager>.Instance.IsWorking && UnityEngine.Object.FindObjectsOfType<VillageUI>().Any(v => v.gameObject.activeInHierarchy
                && v.GetComponentsInChildren<UnityEngine.UI.Text>().Any(t => t.text == host)));
            Assert.True(visit.IsVisiting);
            // The found player showed the arena record of its visit.
            Assert.Equal(new[] { visit.ArenaRank, visit.ArenaPoint, visit.ArenaWin, visit.ArenaLose }, new[] { found.ArenaRank, found.ArenaPoint, found.ArenaWin, found.ArenaLose });
            // A rank other than zero shows the host has an arena record, so the equality above
            // compares real values, not zeros on both sides.
            Assert.NotEqual(0, found.ArenaRank);

            // The hero menu opens the host's heroes in the character box, listed as the box lists them.
            PlayerSession.Run("press VillageUI OnClickFriendVillageMenuHero");
            // The box is checked once its first row exists, then the loop settles so that every
            // row is built.
            PlayerSession.Until(() => PlayerSession.Found("CharacterBoxCharacterListItemUI"));
            PlayerSession.Settle();
            // Unity names instantiated copies with "(Clone)", so this counts only rows the list
            // built and not a template row.
            Assert.Equal(heroes, UnityEngine.Object.FindObjectsOfType<CharacterBoxUI.CharacterBoxCharacterListItemUI>().Count(i => i.gameObject.activeInHierarchy && i.name.EndsWith("(Clone)")));
            PlayerSession.Run("press CharacterBoxUI DestroyUI");
            PlayerSession.Run("press VillageUI OnClickFriendVillageMenuHome");
            // Going home ends the visit and reloads the guest's own village.
            PlayerSession.Until(() => !visit.IsVisiting && PlayerSession.Found("VillageUI") && !Singleton<LoadingManager>.Instance.IsWorking);
            // The session is the guest's again.
            Assert.Equal(guest, Singleton<PlayerInfo>.Instance.Nickname);
        }

        [Fact]
        public void TheChatWindowSendsAPlainLineAndRefusesABannedOne()
        {
            // The chat window is opened on a fresh account after the tutorial.
            StartPastTutorial(Unique("cw"));
            PlayerSession.Run("press MiniChattingUI OnClickUI");
            // Sending an empty line sends nothing.
            PlayerSession.Run("press ChattingUI OnClickSendButton");
            PlayerSession.Run("press chatInputFieldUI OnClickInputButton");
            PlayerSession.Run("keys hello all");
            PlayerSession.Until(() => ChatShows("hello all"));
            // Exactly one active row sits under the chatting window, so the empty send above added
            // no row.
            Assert.Single(UnityEngine.Object.FindObjectsOfType<ChatListItemChatUI>(), i => i.gameObject.activeInHierarchy && i.transform.IsChildOf(ChattingUI.Instance.transform));

            // A line with a word of the ban list (admin*) opens the "not use word" dialog and is not sent.
            PlayerSession.Run("press chatInputFieldUI OnClickInputButton");
            PlayerSession.Run("keys you admin there");
            // The refusal dialog with the "not use word" text must appear.
            SocialMoreTests.Dialog(StringID.UiAlertPopupNotUseWord);
            // Thirty frames give a sent line time to show before the check that it did not.
            for (int frame = 0; frame < 30; frame++) EngineLoop.RunFrame();
            Assert.False(ChatShows("you admin there"));
        }

        [Fact]
        public void AFriendAskedByNameIsAcceptedGiftedOnceADayAndDeleted()
        {
            string a = Unique("fa"), b = Unique("fb");
            // b is started before a so it exists when a searches for it.
            StartPastTutorial(b);
            StartPastTutorial(a);
            // a finds b by name on the friend screen and asks it from the found player's info.
            var friends = Singleton<FriendManager>.Instance;
            PlayerSession.Run("press VillageUI OnClickFriendButton");
            PlayerSession.Run("press FriendUI OnClickFindFriendTab");
            PlayerSession.Run("press findFriendInputFieldUI OnClickInputButton");
            PlayerSession.Run("keys " + b);
            PlayerSession.Run("press FriendFindUI OnClickBtnFindFriend");
            // b has fought no arena match: its card shows no grade but the no-record text.
            PlayerSession.Until(() => PlayerSession.Found("CommonUserInfoUI"));
            // The card's texts include the arena no-info string for a player with no match.
            Assert.Contains(Singleton<GameData>.Instance.GetString(StringID.UiPopupUserInfoArenaNoInfo), UIManager.Instance.GetOpenedUI<CommonUserInfoUI>().GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text));
            PlayerSession.Run("press CommonUserInfoUI OnClickReqFriendButton");
            // The request shows in a's sent list under b's name.
            PlayerSession.Until(() => friends.GetSendFriendList().Any(f => f.Name == b));

            // b takes the request on its received tab, then sends a gift, which earns friendship points; a second the same day is not sent.
            EngineLoop.Reset();
            PlayerSession.StartGame(b, b);
            friends = Singleton<FriendManager>.Instance;
            PlayerSession.Run("press VillageUI OnClickFriendButton");
            PlayerSession.Run("press FriendUI OnClickRecvFriendListTab");
            PlayerSession.Run("press FriendRequestBoxUI OnClickAccept");
            // Accepting moves the request from the received count to the friend count.
            PlayerSession.Until(() => friends.FriendNum == 1 && friends.FriendRecvNum == 0);
            PlayerSession.Run("press FriendUI OnClickFriendListTab");
            PlayerSession.Run("press FriendListBoxUI OnClickBtnSendPresent");
            var player = Singleton<PlayerInfo>.Instance;
            // One gift brings b's friendship points to 10.
            PlayerSession.Until(() => player.FriendshipPoint == 10);
            // A second gift the same day leaves the points at 10.
            PlayerSession.Run("press FriendListBoxUI OnClickBtnSendPresent");
            PlayerSession.Settle();
            Assert.Equal(10, player.FriendshipPoint);

            // Deleting asks first.
            PlayerSession.Run("press FriendListBoxUI OnClickBtnDel");
            // The delete dialog is confirmed with ButtonYes.
            PlayerSession.Run("click ButtonYes");
            PlayerSession.Until(() => friends.FriendNum == 0);
        }

        /// <summary>Signs in and loads the player's own guild as the guild screen does.</summary>
        internal static GuildManager SignInToGuild(string name)
        {
            // Only waits for a reply and does not check its code, so it returns the manager even
            // for a player with no guild.
            SignIn(name);
            var guilds = Singleton<GuildManager>.Instance;
            PacketResultCode? result = null;
            // The handler is attached before the request and removed after the reply, so repeated
            // calls do not pile up handlers on the shared manager.
            Action<PacketResultCode> onInfo = r => result = r;
            guilds.OnActionResMyGuildInfo += onInfo;
            guilds.ReqMyGuildInfo();
            AwaitTrue(() => result.HasValue);
            guilds.OnActionResMyGuildInfo -= onInfo;
            return guilds;
        }

        /// <summary>
        /// Signs in as name and asks to join the guild called guildName, which must already exist
        /// and take requests.
        /// </summary>
        internal static void Apply(string name, string guildName)
        {
            var guilds = SignInToGuild(name);
            guilds.ReqRecommendAndGetJoinRequestGuildList();
            // The recommended list is read only after it includes the guild; First then cannot
            // fail.
            AwaitTrue(() => guilds.GetRecommendGuildList().Any(g => g.Name == guildName));
            var guild = guilds.GetRecommendGuildList().First(g => g.Name == guildName);
            PacketResultCode? joined = null;
            guilds.OnActionResJoinGuild += code => joined = code;
            guilds.ReqJoinGuild(guild);
            AwaitTrue(() => joined.HasValue);
            Assert.Equal(PacketResultCode.Success, joined.Value);
            // A successful request moves the guild from the recommended list to the list of guilds
            // asked.
            Assert.True(guilds.IsContainReqJoinGuild(guild.Uid));
            Assert.False(guilds.IsContainRecommendGuild(guild.Uid));
        }

        [Fact]
        public void GuildNameIsTakenOnceAndAttendanceCountsOnceADayWithItsReward()
        {
            // The guild name is unique as well, so the first name check can succeed.
            string master = Unique("gm"), guildName = Unique("Guild");
            var request = Singleton<GameRequest>.Instance;
            // Founder signs in and levels the master; SignInToGuild then signs in again and loads
            // its guild state.
            Founder(master);
            var guilds = SignInToGuild(master);
            PkResCheckGuildName checkedName = null;
            request.OnResCheckGuildName += res => checkedName = res;
            request.CheckGuildName(new PkReqCheckGuildName { GuildName = guildName });
            // An unused name checks as Success.
            Assert.Equal(PacketResultCode.Success, Await(() => checkedName).Result);
            guilds.ReqCreateGuild(guildName, "all welcome", 1, 1, 0, 0);
            // One member, the master, shows the guild was created.
            AwaitTrue(() => guilds.GuildMemberNum == 1);
            checkedName = null;
            request.CheckGuildName(new PkReqCheckGuildName { GuildName = guildName });
            // Once the guild exists, the same name is answered with GuildName.
            Assert.Equal(PacketResultCode.GuildName, Await(() => checkedName).Result);

            PacketResultCode? attended = null, rewarded = null;
            guilds.OnActionResGuildAttendance += code => attended = code;
            guilds.OnActionResGuildAttendanceReward += code => rewarded = code;
            guilds.ReqGuildAttendance();
            AwaitTrue(() => attended.HasValue);
            Assert.Equal(PacketResultCode.Success, attended.Value);
            // The first attendance of the day counts one.
            Assert.Equal(1, guilds.AttendanceNumNow);
            guilds.ReqGetGuildAttendanceReward();
            AwaitTrue(() => rewarded.HasValue);
            // After the reward request the guild info marks the reward as received.
            Assert.True(guilds.MyGuildInfo.IsRecvAttendanceReward);
            attended = null;
            guilds.ReqGuildAttendance();
            AwaitTrue(() => attended.HasValue);
            // A second attendance the same day answers AlreadyAction.
            Assert.Equal(PacketResultCode.AlreadyAction, attended.Value);
        }

        [Fact]
        public void GuildRightsFollowTheMemberClass()
        {
            string master = Unique("rm"), manager = Unique("rs"), member = Unique("rc"), applicant = Unique("ra"), guildName = Unique("Ranks");
            // The three joiners are signed in first, so their accounts exist and their uids are
            // known before the guild is founded.
            long managerUid = SignIn(manager).PlayerUid, memberUid = SignIn(member).PlayerUid, applicantUid = SignIn(applicant).PlayerUid;
            Founder(master);
            var guilds = SignInToGuild(master);
            long masterUid = Singleton<PlayerInfo>.Instance.PlayerUid;
            guilds.ReqCreateGuild(guildName, "", 1, 1, 0, 0);
            AwaitTrue(() => guilds.GuildMemberNum == 1);
            Apply(manager, guildName);
            Apply(member, guildName);
            Apply(applicant, guildName);
            // The master signs in again, and the fresh guild load sees the three requests.
            guilds = SignInToGuild(master);
            guilds.ReqAcceptJoinGuild(managerUid);
            // Each accept is awaited through the member count before the next one.
            AwaitTrue(() => guilds.GuildMemberNum == 2);
            guilds.ReqAcceptJoinGuild(memberUid);
            AwaitTrue(() => guilds.GuildMemberNum == 3);
            guilds.ReqChangeGuildMemberClass(GuildMemberClass.Manager, managerUid);
            // One sub-master after the change shows the manager was named.
            AwaitTrue(() => guilds.GetGuildSubMasterMembers().Count == 1);
            Assert.True(guilds.IsMasterMemberClass && guilds.IsManagedMemberClass);

            // These raw reply events are subscribed once for the rest of the test; each stored
            // reply is set back to null before its request is sent again.
            var request = Singleton<GameRequest>.Instance;
            PkResBanishGuildMember banished = null;
            PkResAcceptJoinGuild accepted = null;
            PkResChangeGuildMemberClass changed = null;
            request.OnResBanishGuildMember += res => banished = res;
            request.OnResAcceptJoinGuild += res => accepted = res;
            request.OnResChangeGuildMemberClass += res => changed = res;

            // A common member manages nothing: the applicant stays waiting.
            guilds = SignInToGuild(member);
            // A common member has class None and sees no applicants.
            Assert.Equal(GuildMemberClass.None, guilds.GuildMemberClass);
            Assert.False(guilds.IsManagedMemberClass);
            Assert.Equal(0, guilds.ApplicantMemberNum);
            // Sent as a raw request, bypassing the manager, so the server's own refusal is what is
            // tested.
            request.AcceptJoinGuild(new PkReqAcceptJoinGuild { ApplicantUid = applicantUid });
            Assert.Equal(PacketResultCode.Rejected, Await(() => accepted).Result);

            // A manager sees and takes applicants and sends away common members, but not the master, and names nobody.
            guilds = SignInToGuild(manager);
            Assert.True(guilds.IsManagedMemberClass);
            Assert.False(guilds.IsMasterMemberClass);
            // The manager sees the one applicant still waiting.
            Assert.Equal(1, guilds.ApplicantMemberNum);
            accepted = null;
            guilds.ReqAcceptJoinGuild(applicantUid);
            Assert.Equal(PacketResultCode.Success, Await(() => accepted).Result);
            guilds.ReqChangeGuildMemberClass(GuildMemberClass.Manager, memberUid);
            // Naming a manager is refused for a manager.
            Assert.Equal(PacketResultCode.Rejected, Await(() => changed).Result);
            guilds.ReqBanishGuildMember(masterUid);
            Assert.Equal(PacketResultCode.Rejected, Await(() => banished).Result);
            banished = null;
            guilds.ReqBanishGuildMember(memberUid);
            Assert.Equal(PacketResultCode.Success, Await(() => banished).Result);
            // The banished member disappears from the manager's member list.
            AwaitTrue(() => guilds.GetGuildMemberInfo(memberUid) == null);

            // The master cannot leave the guild it leads.
            PkResLeaveGuild left = null;
            request.OnResLeaveGuild += res => left = res;
            guilds = SignInToGuild(master);
            guilds.ReqLeaveGuild();
            Assert.Equal(PacketResultCode.Rejected, Await(() => left).Result);
            // The refused leave leaves the master in the guild.
            Assert.True(guilds.IsJoinedGuild);

            // With both manager places taken, sending a manager away frees one for the next to be named.
            changed = null;
            // The applicant, accepted by the manager above, now takes the second manager place,
            // after which the places are full.
            guilds.ReqChangeGuildMemberClass(GuildMemberClass.Manager, applicantUid);
            Assert.Equal(PacketResultCode.Success, Await(() => changed).Result);
            AwaitTrue(() => guilds.IsSubMasterFull);
            banished = null;
            guilds.ReqBanishGuildMember(managerUid);
            Assert.Equal(PacketResultCode.Success, Await(() => banished).Result);
            AwaitTrue(() => guilds.GetGuildMemberInfo(managerUid) == null);
            // Banishing the first manager frees a place.
            Assert.False(guilds.IsSubMasterFull);
        }

        /// <summary>a and b become friends through the friend manager; b's gift leaves a social point mail for a.</summary>
        internal static void BefriendAndGift(string a, string b, long aUid, long bUid)
        {
            // No engine reset happens between the two sign-ins here, so one reference to the
            // manager serves both accounts.
            var friends = Singleton<FriendManager>.Instance;
            SignIn(a);
            friends.ReqFriendList();
            // Each account's friend list is fetched before it is used.
            AwaitTrue(() => friends.IsResFriendList);
            friends.RequestFriend(bUid);
            AwaitTrue(() => friends.GetSendFriendList().Any(f => f.FriendUid == bUid));
            SignIn(b);
            friends.ReqFriendList();
            AwaitTrue(() => friends.IsResFriendList);
            // Rows are built off-screen with Row and pressed directly, the way the list screens
            // would press them.
            Row<FriendRequestBoxUI>(friends.GetRecvFriendInfo(aUid)).OnClickAccept();
            AwaitTrue(() => friends.GetFriendInfo(aUid) != null);
            Row<FriendListBoxUI>(friends.GetFriendInfo(aUid)).OnClickBtnSendPresent();
            // A running gift timer on a shows that b's gift went out.
            AwaitTrue(() => friends.GetFriendInfo(aUid).GiftRemainTime > TimeSpan.Zero);
        }

        [Fact]
        public void MailGiftAndAllSocialPoints()
        {
            string a = Unique("ma"), b = Unique("mb");
            // Both accounts are signed in once only to learn their uids before befriending.
            long aUid = SignIn(a).PlayerUid, bUid = SignIn(b).PlayerUid;
            BefriendAndGift(a, b, aUid, bUid);

            SignIn(a);
            var mails = Singleton<MailController>.Instance;
            bool listed = false;
            mails.OnActionResMailList += () => listed = true;
            // As the mail box asks once it is open.
            Singleton<GameRequest>.Instance.GetMailList(new PkReqMailList { LastMailUid = mails.LastMailUid });
            AwaitTrue(() => listed);
            // a now has one mail with a gift and one social mail.
            Assert.Equal(1, mails.MailCount);
            Assert.Equal(1, mails.SocialCount);
            var gift = mails.GetMailList()[0];
            Assert.Equal(ItemType.Gold, gift.GiftType);
            var social = mails.GetSocialList()[0];
            // The social mail names b as its sender.
            Assert.Equal(b, social.SenderName);

            // One gift from its row, the social points all at once from their panel.
            int gold = Singleton<PlayerInfo>.Instance.Gold;
            Singleton<GameRequest>.Instance.RecvMailGift(new PkReqRecvMailGift { MailUid = gift.MailUid });
            AwaitTrue(() => mails.MailCount == 0);
            // Receiving the gift adds its count to the gold read just before.
            Assert.Equal(gold + gift.GiftCount, Singleton<PlayerInfo>.Instance.Gold);
            // The social panel is built from its prefab, and its receive-all button is pressed.
            ResourceLoader.InstantiatePrefab(typeof(SocialPanelUI).Name).GetComponent<SocialPanelUI>().OnClickRecvAll();
            AwaitTrue(() => mails.SocialCount == 0);
            // The whole friendship total is compared with the one social mail's count.
            Assert.Equal(social.GiftCount, Singleton<PlayerInfo>.Instance.FriendshipPoint);

            // Nothing new arrives on the next look.
            listed = false;
            // The second request starts from the last mail uid the controller holds.
            Singleton<GameRequest>.Instance.GetMailList(new PkReqMailList { LastMailUid = mails.LastMailUid });
            AwaitTrue(() => listed);
            Assert.Equal(0, mails.MailCount + mails.SocialCount);
        }

        [Fact]
        public void ArenaEnemiesMatchAndRankings()
        {
            string enemy = Unique("ae"), me = Unique("am");
            // SocialMoreTests.SaveDeck gives the enemy account an arena defence deck and returns
            // its player info.
            long enemyUid = SocialMoreTests.SaveDeck(enemy, DeckType.ArenaDefence).PlayerUid;
            var info = SignIn(me);
            var request = Singleton<GameRequest>.Instance;
            var arena = Singleton<ArenaInfoManager>.Instance;

            // The arena attack deck, saved as the deck screen saves it.
            PkResUpdateDeck saved = null;
            request.OnResUpdateDeck += res => saved = res;
            var deck = info.DeckList[0];
            // The attack deck copies the three slots of the player's first deck.
            request.UpdateDeck(new PkReqUpdateDeck { DeckInfo = new PkDeckInfo { Type = (int)DeckType.ArenaAttack, Slot1 = deck.Slot1, Slot2 = deck.Slot2, Slot3 = deck.Slot3 } });
            Assert.Equal(PacketResultCode.Success, Await(() => saved).Result);
            // Signing in again reloads the player and its managers after the deck save.
            SignIn(me);

            bool listed = false, refreshed = false;
            arena.OnActionResArenaEnemyList += () => listed = true;
            arena.OnActionResRefreshArenaEnemyList += () => refreshed = true;
            request.GetArenaEnemyList();
            AwaitTrue(() => listed);
            Assert.Contains(arena.GetArenaEnemyInfoList(), e => e.PlayerUid == enemyUid);
            int cash = Singleton<PlayerInfo>.Instance.Cash;
            arena.ReqRenewalEnemyList(false);
            AwaitTrue(() => refreshed);
            // Refreshing the list with false costs 10 cash.
            Assert.Equal(cash - 10, Singleton<PlayerInfo>.Instance.Cash);
            Assert.NotEmpty(arena.GetArenaEnemyInfoList());

            var battle = Singleton<BattleInfo>.Instance;
            bool deckShown = false;
            battle.OnActionResArenaEnemyDeckInfo += () => deckShown = true;
            // Selecting the enemy fetches its deck; the reply event shows it arrived.
            battle.SelectArenaBattle(ArenaMatchType.Normal, enemyUid, 0, 0);
            AwaitTrue(() => deckShown);
            // The enemy's deck holds three characters.
            Assert.Equal(3, battle.GetArenaBattleInfo().GetEnemyGameCharacterInfoList().Count);

            // The match takes a ticket and names itself; its end moves both scores.
            PkResStartArenaMatch started = null;
            PkResEndArenaMatch ended = null;
            request.OnResStartArenaMatch += res => started = res;
            request.OnResEndArenaMatch += res => ended = res;
            BattleStarter.ReqBattleStart(DungeonID.DungeonArena);
            Assert.Equal(PacketResultCode.Success, Await(() => started).Result);
            Assert.Equal(enemyUid, started.EnemyUid);
            Assert.NotEmpty(started.DeckCharacterInfoList);
            // Every character in the match's deck is one of the player's own.
            Assert.All(started.DeckCharacterInfoList, c => Assert.Contains(info.CharacterList, own => own.Uid == c.Uid));
            // The match takes one ticket from the count at login.
            Assert.Equal(info.PlayerInfo.ArenaTicket - 1, started.ArenaTicket);
            // The battle is given the started match before it ends, the same order the arena
            // battle would follow.
            battle.SetArenaInfo(started);
            request.EndArenaMatch(new PkReqEndArenaMatch { MatchKey = started.MatchKey, BattleResult = (int)BattleInfo.BattleResultType.Win });
            Await(() => ended);
            Assert.Equal(enemyUid, ended.EnemyUid);
            // Both players start at 1000, so each new score is 1000 plus its change; for example,
            // a change of +15 gives 1015.
            Assert.Equal(1000 + ended.MyChangedScore, ended.MyNewScore);
            Assert.Equal(1000 + ended.EnemyChangedScore, ended.EnemyNewScore);
            // The changes go in opposite directions: when the player gains, the enemy loses; if
            // one change is zero, so is the other.
            Assert.Equal(-Math.Sign(ended.MyChangedScore), Math.Sign(ended.EnemyChangedScore));

            bool ranked = false, rankers = false;
            arena.OnActionResArenaRanking += () => ranked = true;
            arena.OnActionResArenaRankerList += () => rankers = true;
            request.GetArenaRanking();
            AwaitTrue(() => ranked);
            // The ranking reply updates the player's arena score to the score after the match.
            Assert.Equal(ended.MyNewScore, Singleton<PlayerInfo>.Instance.ArenaScore);
            // The manager's grade matches the grade computed from that score and rank.
            Assert.Equal(arena.GetArenaGrade(ended.MyNewScore, Singleton<PlayerInfo>.Instance.ArenaRanking), arena.ArenaGrade);
            request.GetArenaRankerList();
            AwaitTrue(() => rankers);
            var list = arena.GetArenaRankerInfoList();
            Assert.Contains(list, r => r.PlayerUid == info.PlayerUid && r.Ranking == Singleton<PlayerInfo>.Instance.ArenaRanking);
            // Zip pairs each ranker with the next one, so the list must not rise in score: scores
            // 1030, 1000, 985 give the pairs (1030, 1000) and (1000, 985), both true.
            Assert.True(list.Zip(list.Skip(1), (x, y) => x.Score >= y.Score).All(ok => ok));
        }

        [Fact]
        public void ArenaGradeFollowsScoreAndRank()
        {
            var arena = Singleton<ArenaInfoManager>.Instance;
            // Set up with no reward info and zeros, so only the grade table matters.
            arena.Initialize(null, 0, 0);
            // A score of 2000 with first place gives grade 1, the top; higher scores and ranks
            // give lower grade numbers.
            Assert.Equal(1, arena.GetArenaGrade(2000, 1));
            // The top grade wants the first place as well as the score.
            Assert.Equal(2, arena.GetArenaGrade(2500, 2));
            Assert.Equal(3, arena.GetArenaGrade(1950, 30));
            Assert.Equal(5, arena.GetArenaGrade(1850, 500));
            // A score of 1000 with rank 0 gives grade 11.
            Assert.Equal(11, arena.GetArenaGrade(1000, 0));
            // Below every grade's score.
            Assert.Equal(13, arena.GetArenaGrade(500, 0));

            var generator = arena.ArenaGradeGenerator;
            // For table 0, row 5 asks for a score of 1600, row 2 asks for rank 10, and row 1 pays
            // 24 for a victory.
            Assert.Equal(1600, generator.GetReqScore(0, 5));
            Assert.Equal(10, generator.GetReqRank(0, 2));
            Assert.Equal(24, generator.VictoryHonorAmount(0, 1));
            // Another season's table with no rows, or an unknown one, asks nothing.
            Assert.Equal(0, generator.GetReqScore(1, 5));
            Assert.Equal(0, generator.GetReqScore(7, 5));
        }

        [Fact]
        public void BanWordAndEmojiFiltersRefuseWhatIsTyped()
        {
            // The ban word asset, built from word lists as the editor builds it, then loaded by the filter.
            var banWords = Resources.Load<BanWordData>("BanWordData");
            // The lists are created before loading, and both loads take newline-separated entries.
            banWords.CreateDataLists();
            // Four kinds of entry: a plain word, a word with a trailing star, a word between
            // stars, and a phrase of two words.
            banWords.LoadBanWordData(new TextAsset("badword\ncurse*\n*spam*\nevil phrase\n"));
            // GM goes to the separate name list.
            banWords.LoadBanWordDataToNameWordList(new TextAsset("GM\n"));
            bool loaded = false;
            // The filter's Initialize runs as a coroutine on ChatManager, and its callback sets
            // loaded once it has finished.
            Singleton<ChatManager>.Instance.StartCoroutine(BanWordFilter.Initialize(null, () => loaded = true));
            AwaitTrue(() => loaded);

            // The scene's camera, which the game's constants read once.
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();

            string valid;
            // Clean text passes and comes back unchanged.
            Assert.True(BanWordFilter.TryGetFilterdValidText("hello there, friend", out valid));
            Assert.Equal("hello there, friend", valid);
            // The plain entry matches the whole word in any case, even with a stop after it, but
            // "badwords" passes: the plain entry does not match inside a longer word.
            Assert.False(BanWordFilter.TryGetFilterdValidText("you BadWord.", out valid));
            Assert.True(BanWordFilter.TryGetFilterdValidText("badwords", out valid));
            // "curse*" refuses "cursed", "*spam*" refuses "spam" inside a word, and the phrase is
            // refused with punctuation after it.
            Assert.False(BanWordFilter.TryGetFilterdValidText("so cursed", out valid));
            Assert.False(BanWordFilter.TryGetFilterdValidText("nospamhere", out valid));
            Assert.False(BanWordFilter.TryGetFilterdValidText("an evil phrase!", out valid));

            Assert.True(BanWordFilter.IsValidName("Hero"));
            // Names refuse spaces and symbols such as %.
            Assert.False(BanWordFilter.IsValidName("Hero One"));
            Assert.False(BanWordFilter.IsValidName("Hero%"));
            // GM is refused at the start or end of a name but allowed inside it, as in "HeGMro".
            Assert.False(BanWordFilter.IsValidName("GMHero"));
            Assert.False(BanWordFilter.IsValidName("HeroGM"));
            Assert.True(BanWordFilter.IsValidName("HeGMro"));
            // The chat ban list applies to names as well: "curse*" refuses "Cursed".
            Assert.False(BanWordFilter.IsValidName("Cursed"));

            // An emoji written as a surrogate pair, a lone Hangul jamo and a no-break space are
            // refused in names, while two complete Hangul syllables pass.
            Assert.True(EmojiFilter.ContainsInvalidCharForName("Hero\uD83D\uDE00"));
            Assert.True(EmojiFilter.ContainsInvalidCharForName("\u3131Hero"));
            Assert.True(EmojiFilter.ContainsInvalidCharForName("Hero\u00A0"));
            Assert.False(EmojiFilter.ContainsInvalidCharForName("\uC601\uC6C5Hero"));
        }

        /// <summary>
        /// Builds one chat frame: a 2-byte length of the whole frame including the 4-byte header, a
        /// 2-byte command, then the serialised packet AES-encoded. The cast keeps only the low 16
        /// bits, so the length is right only for frames up to 65535 bytes; for example, a 20-byte
        /// payload gives a 24-byte frame whose length field is 24.
        /// </summary>
        static byte[] Frame(ChatPacketCommand command, object packet)
        {
            var body = new System.IO.MemoryStream();
            new ProtocolSerializer().Serialize(body, packet);
            // GetBuffer can be longer than the data written, so only body.Length bytes from offset
            // 0 are encoded.
            byte[] payload = AESEncrypt.Encode(body.GetBuffer(), 0, (int)body.Length);
            var frame = new byte[4 + payload.Length];
            BitConverter.GetBytes((ushort)frame.Length).CopyTo(frame, 0);
            BitConverter.GetBytes((ushort)command).CopyTo(frame, 2);
            payload.CopyTo(frame, 4);
            return frame;
        }

        [Fact]
        public void ChatFrameSplitAcrossReadsIsDispatchedWhole()
        {
            // Port 0 lets the system pick a free loopback port, read back from LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var chat = Singleton<ChatRequest>.Instance;
            try
            {
                var entered = new List<int>();
                ChatPkNotifyMessage message = null;
                bool connected = false;
                chat.OnConnectedAction += () => connected = true;
                chat.OnChatPkResEnterChannel += res => entered.Add(res.ChannelId);
                chat.OnChatPkNotifyMessage += res => message = res;
                // Connect is called before AcceptSocket; the listener holds the pending
                // connection, so the accept below finds it.
                Assert.True(chat.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port));
                using (var server = listener.AcceptSocket())
                {
                    AwaitTrue(() => connected);
                    byte[] first = Frame(ChatPacketCommand.ResEnterChannel, new ChatPkResEnterChannel { ChannelId = 5 });
                    byte[] second = Frame(ChatPacketCommand.NotifyMessage, new ChatPkNotifyMessage { Type = ChatType.World, Sender = "far", Message = "joined" });

                    // Three bytes: not even the whole length and command.
                    server.Send(first, 0, 3, SocketFlags.None);
                    // Twenty frames with short sleeps give the client time to read the three
                    // bytes, but a partial header must not be dispatched.
                    for (int frame = 0; frame < 20; frame++) { EngineLoop.RunFrame(); Thread.Sleep(1); }
                    Assert.Empty(entered);

                    // The rest of the first frame and all of the second arrive in one read.
                    var rest = first.Skip(3).Concat(second).ToArray();
                    server.Send(rest, 0, rest.Length, SocketFlags.None);
                    Await(() => message);
                    // Both frames are dispatched whole and in order: the channel entry first, then
                    // the message.
                    Assert.Equal(new[] { 5 }, entered);
                    Assert.Equal("joined", message.Message);
                    // The split reads do not drop the connection.
                    Assert.True(chat.IsConnected);
                }
            }
            finally
            {
                // Runs even if an assertion fails, so the shared chat singleton is disconnected
                // and the port is freed for later tests.
                chat.Disconnect();
                listener.Stop();
            }
        }
    }
}
