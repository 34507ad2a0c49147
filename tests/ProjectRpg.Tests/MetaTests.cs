using System;
using System.Linq;
using ProjectRpg;
using Protocol;
using UnityEngine;
using Xunit;
using static ProjectRpg.Tests.GameServerTests;

namespace ProjectRpg.Tests
{
    /// <summary>Account, quest, mission, shop and option jobs, through the game's managers and the server stand-in.</summary>
    [Collection("GameServer")]
    public sealed class MetaTests : IDisposable
    {
        static int s_accounts;

        public MetaTests(GameServerFixture server)
        {
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        /// <summary>Await for an answer that is a value (a result code, an id).</summary>
        static T AwaitValue<T>(Func<T?> reply) where T : struct
        {
            return (T)Await(() => (object)reply());
        }

        /// <summary>A new account with a registered player, its info handed to the managers as the login flow does.</summary>
        static PkResPlayerInfo SignIn(string nickname)
        {
            TableDataTests.InitializedGameData();
            var request = Singleton<GameRequest>.Instance;
            string id = "meta" + (++s_accounts) + "-" + Guid.NewGuid().ToString("N");
            PkResCreateAccount created = null;
            PkResLogin login = null;
            PkResRegisterPlayer registered = null;
            PkResPlayerInfo info = null;
            request.OnResCreateAccount += r => created = r;
            request.OnResLogin += r => login = r;
            request.OnResRegisterPlayer += r => registered = r;
            request.OnResPlayerInfo += r => info = r;
            request.CreateAccountTest(new PkReqCreateAccount { AccountId = id, AccountKey = id + "-key" });
            Await(() => created);
            request.Login(new PkReqLogin { Id = id, AccountKey = id + "-key" });
            Assert.Equal(PacketResultCode.Success, Await(() => login).Result);
            request.RegisterPlayer(new PkReqRegisterPlayer { Nickname = nickname }, false);
            Assert.Equal(PacketResultCode.Success, Await(() => registered).Result);
            request.GetPlayerInfo(new PkReqPlayerInfo());
            Assert.Equal(PacketResultCode.Success, Await(() => info).Result);

            // The managers the start scene sets up before the login.
            Singleton<NetEventErrorHandler>.Instance.Initialize();
            var player = Singleton<PlayerInfo>.Instance;
            player.Initialzie();
            Singleton<VillageInfoManager>.Instance.Initialize();
            player.SetPlayerInfo(info.Nickname, info.PlayerInfo, info.UserClass, info.CreateTime, info.ServerTime, info.BaseUtcOffset, info.ReviewState, info.NoticeSeq, info.CommunityType, info.PlayerUid);
            Singleton<QuestController>.Instance.Initialize(info.QuestList, info.EventMissionList, info.ActivationDay, info.ActivationWeekIndex);
            return info;
        }

        /// <summary>Enters the first dungeon with the first deck and clears it.</summary>
        static void ClearDungeon()
        {
            var request = Singleton<GameRequest>.Instance;
            PkResEnterDungeon entered = null;
            PkResLeaveDungeon left = null;
            Action<PkResEnterDungeon> onEnter = r => entered = r;
            Action<PkResLeaveDungeon> onLeave = r => left = r;
            request.OnResEnterDungeon += onEnter;
            request.OnResLeaveDungeon += onLeave;
            request.EnterDungeon(new PkReqEnterDungeon { DungeonId = 101 });
            Assert.Equal(PacketResultCode.Success, Await(() => entered).Result);
            request.LeaveDungeon(new PkReqLeaveDungeon { DungeonId = 101, DungeonKey = entered.DungeonKey, IsClear = true });
            Assert.Equal(PacketResultCode.Success, Await(() => left).Result);
            request.OnResEnterDungeon -= onEnter;
            request.OnResLeaveDungeon -= onLeave;
        }

        [Fact]
        public void NicknameChangeGoesThroughTheBanWordFilterAndTheServer()
        {
            string taken = "Taken" + Guid.NewGuid().ToString("N").Substring(0, 6);
            SignIn(taken);
            SignIn("Renamer");
            var player = Singleton<PlayerInfo>.Instance;

            // The scene's main camera, which the game's constants read once.
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            // The ban lists as the asset is built from its word lists.
            string loaded = null;
            player.StartCoroutine(BanWordFilter.Initialize(player, () => loaded = "yes"));
            Await(() => loaded);
            var banWords = ResourceLoader.LoadAsset<BanWordData>("BanWordData");
            banWords.CreateDataLists();
            banWords.LoadBanWordData(Resources.Load<TextAsset>("BanWordList"));
            Assert.False(BanWordFilter.IsValidName("admin07"));
            Assert.False(BanWordFilter.IsValidName("Bad Name"));
            Assert.True(BanWordFilter.IsValidName("NewName"));

            PacketResultCode? result = null;
            player.OnActionNickNameChangeResult += code => result = code;
            Assert.True(player.ReqChangeNickName("NewName"));
            Assert.Equal(PacketResultCode.Success, AwaitValue(() => result));
            Assert.Equal("NewName", player.Nickname);

            result = null;
            Assert.True(player.ReqChangeNickName(taken));
            Assert.Equal(PacketResultCode.RESULT_FAIL_CHARACTER_INFO_SQL_UPDATE, AwaitValue(() => result));
            Assert.Equal("NewName", player.Nickname);
        }

        [Fact]
        public void DeletedAccountCannotLogInAgain()
        {
            SignIn("Leaver");
            var request = Singleton<GameRequest>.Instance;
            string id = request.AccountId, key = request.AccountKey;
            // What the option screen's reset popup sends; the login goes out once the deletion is answered.
            Assert.True(request.DeleteAccount());
            PkResLogin login = null;
            request.OnResLogin += r => login = r;
            bool sent = false;
            Await(() =>
            {
                if (!sent) sent = request.Login(new PkReqLogin { Id = id, AccountKey = key });
                return login;
            });
            Assert.Equal(PacketResultCode.WithdrawalAccount, login.Result);
        }

        [Fact]
        public void QuestIsAcceptedCompletedAndGivenUp()
        {
            SignIn("Quester");
            var quests = Singleton<QuestController>.Instance;
            var player = Singleton<PlayerInfo>.Instance;
            var first = quests.GetQuestInfo((int)QuestID.Quest1001_01);
            Assert.Equal(ClientQuestState.Open, first.State);

            PacketResultCode? accepted = null;
            quests.OnActionResultAcceptQuest += (code, id) => accepted = code;
            quests.ReqAcceptQuest(first);
            Assert.Equal(PacketResultCode.Success, AwaitValue(() => accepted));
            Assert.Equal(ClientQuestState.Accept, first.State);

            ClearDungeon();
            Assert.Equal(ClientQuestState.Complete, first.State);

            PacketResultCode? completed = null;
            quests.OnActionResultCompleteQuest += (code, type, id) => completed = code;
            quests.ReqCompleteQuest(first);
            Assert.Equal(PacketResultCode.Success, AwaitValue(() => completed));
            Assert.Equal(ClientQuestState.Close, first.State);
            // The player's money as the server holds it: the dungeon's 100 gold and the quest's 100.
            Assert.Equal(GameServer.GameState.StartGold + 200, player.Gold);

            // The next quest of the chain opens; taken and given up, it is open again.
            var second = quests.GetQuestInfo((int)QuestID.Quest1001_02);
            Assert.Equal(ClientQuestState.Open, second.State);
            accepted = null;
            quests.ReqAcceptQuest(second);
            AwaitValue(() => accepted);
            int? givenUp = null;
            quests.OnActionGiveupQuest += id => givenUp = id;
            quests.ReqGiveUpQuest(second);
            Assert.Equal((int)QuestID.Quest1001_02, AwaitValue(() => givenUp));
            Assert.Equal(ClientQuestState.Open, second.State);

            bool? refreshed = null;
            quests.OnActionRefreshedQuest += (day, week) => refreshed = day;
            quests.ReqRefreshQuest();
            Assert.False(AwaitValue(() => refreshed));
        }

        [Fact]
        public void MissionCountsUpToItsTargetAndPaysOnceComplete()
        {
            SignIn("Missioner");
            var quests = Singleton<QuestController>.Instance;
            var player = Singleton<PlayerInfo>.Instance;
            var mission = quests.GetMissionInfo(QuestType.DailyMission, (int)DailyMissionID.DailyMissionID01);
            Assert.Equal(ClientQuestState.Accept, mission.State);
            Assert.Equal(2, mission.Condition.TargetValue);

            // Not complete yet: the request is not even sent.
            PacketResultCode? completed = null;
            quests.OnActionResultCompleteQuest += (code, type, id) => completed = code;
            quests.ReqCompleteMission(mission);
            ClearDungeon();
            Assert.Null(completed);
            Assert.Equal(1, mission.Condition.CurrentValue);
            Assert.Equal(ClientQuestState.Accept, mission.State);

            ClearDungeon();
            Assert.Equal(2, mission.Condition.CurrentValue);
            Assert.Equal(ClientQuestState.Complete, mission.State);
            Assert.Equal(1, quests.GetCompletedMissionCount(QuestType.DailyMission));

            int cash = player.Cash;
            quests.ReqCompleteMission(mission);
            Assert.Equal(PacketResultCode.Success, AwaitValue(() => completed));
            Assert.Equal(ClientQuestState.Close, mission.State);
            Assert.Equal(cash + 5, player.Cash);

            // A closed mission is not paid twice, however often it is asked for.
            completed = null;
            Singleton<GameRequest>.Instance.CompleteQuest(new PkReqCompleteQuest { QuestType = QuestType.DailyMission, QuestId = mission.QuestID });
            Assert.Equal(PacketResultCode.AlreadyAction, AwaitValue(() => completed));
            Assert.Equal(cash + 5, player.Cash);
        }
    }
}
