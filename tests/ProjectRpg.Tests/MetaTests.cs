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
            EngineLoop.FixedStep = 0f;
            EngineLoop.Reset();
        }

        /// <summary>Await for an answer that is a value (a result code, an id).</summary>
        internal static T AwaitValue<T>(Func<T?> reply) where T : struct
        {
            return (T)Await(() => (object)reply());
        }

        /// <summary>A new account with a registered player, its info handed to the managers as the login flow does.</summary>
        internal static PkResPlayerInfo SignIn(string nickname)
        {
            TableDataTests.InitializedGameData();
            string id = "meta" + (++s_accounts) + "-" + Guid.NewGuid().ToString("N");
            var info = PlayerSession.LogIn(id, id + "-key", accountUid => nickname, out _);

            // The managers the start scene sets up before the login.
            PlayerSession.OpenUiRoot();
            Singleton<NetEventErrorHandler>.Instance.Initialize();
            var player = Singleton<PlayerInfo>.Instance;
            player.Initialzie();
            Singleton<VillageInfoManager>.Instance.Initialize();
            // The parts of the player's info these jobs read, handed over as the login flow does.
            player.SetPlayerInfo(info.Nickname, info.PlayerInfo, info.UserClass, info.CreateTime, info.ServerTime, info.BaseUtcOffset, info.ReviewState, info.NoticeSeq, info.CommunityType, info.PlayerUid);
            Singleton<ItemInventory>.Instance.Initialize(info.ItemList);
            player.SetPlayerAttendanceInfo(info.AttendanceDay, info.IsRecvAttendanceReward, info.NewUserAttendanceDay, info.IsRecvNewUserAttendanceReward, info.IsUseNewUserAttendance);
            Singleton<QuestController>.Instance.Initialize(info.QuestList, info.EventMissionList, info.ActivationDay, info.ActivationWeekIndex);
            return info;
        }

        /// <summary>Enters the dungeon (the first by default) with the first deck and clears it; gives the clear's answer.</summary>
        internal static PkResLeaveDungeon ClearDungeon(DungeonID dungeon = DungeonID.DungeonW01L01D01)
        {
            var request = Singleton<GameRequest>.Instance;
            PkResEnterDungeon entered = null;
            PkResLeaveDungeon left = null;
            Action<PkResEnterDungeon> onEnter = r => entered = r;
            Action<PkResLeaveDungeon> onLeave = r => left = r;
            request.OnResEnterDungeon += onEnter;
            request.OnResLeaveDungeon += onLeave;
            request.EnterDungeon(new PkReqEnterDungeon { DungeonId = (int)dungeon });
            Assert.Equal(PacketResultCode.Success, Await(() => entered).Result);
            request.LeaveDungeon(new PkReqLeaveDungeon { DungeonId = (int)dungeon, DungeonKey = entered.DungeonKey, IsClear = true });
            Assert.Equal(PacketResultCode.Success, Await(() => left).Result);
            request.OnResEnterDungeon -= onEnter;
            request.OnResLeaveDungeon -= onLeave;
            return left;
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
            PlayerSession.StartGame("leaver" + Guid.NewGuid().ToString("N"), "Leaver");
            var request = Singleton<GameRequest>.Instance;
            bool deleted = false;
            request.OnResDeleteAccount += r => deleted = true;
            // The option screen's info tab, its reset data button, then the key the popup shows typed and its reset button.
            PlayerSession.Run("press VillageUI OnClickGameOption");
            PlayerSession.Run("click InfoTabToggle");
            PlayerSession.Run("press InfoTabUI OnClickResetGameData");
            foreach (string typed in new[] { "999999", "112048" })
            {
                PlayerSession.Run("click InputButton");
                PlayerSession.Run("keys " + typed);
                PlayerSession.Run("click ResetButton");
                PlayerSession.Settle();
                // A wrong key leaves the button disabled: nothing is deleted.
                Assert.Equal(typed == "112048", deleted);
            }
            // The deletion restarts the game, with a request manager of its own; its next start is refused as withdrawn.
            PlayerSession.Until(() => PlayerSession.Found("TouchArea"));
            PkResLogin login = null;
            Singleton<GameRequest>.Instance.OnResLogin += r => login = r;
            PlayerSession.Run("click TouchArea");
            Assert.Equal(PacketResultCode.WithdrawalAccount, Await(() => login).Result);
        }

        static bool Under(Transform t, Transform root)
        {
            return t != null && (t == root || Under(t.parent, root));
        }

        /// <summary>Presses the state button of the shown list item of that mission in the tab's list of that field, and waits for
        /// the mission to close (its reward claimed).</summary>
        internal static void ClaimMission(IMissionInfo mission, string list)
        {
            var tab = (Component)typeof(ChallengeMissionUI).GetField(list, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .GetValue(UnityEngine.Object.FindObjectOfType<ChallengeMissionUI>());
            Func<Component, bool> isItem = c => c.gameObject.activeInHierarchy && c is MissionListItemUI && ((MissionListItemUI)c).MissionID == mission.QuestID
                && Under(c.transform, tab.transform);
            PlayerSession.Until(() => UnityEngine.Object.FindObjectsOfType<Component>().Any(isItem));
            var items = UnityEngine.Object.FindObjectsOfType<Component>().Where(c => c.gameObject.activeInHierarchy && c is MissionListItemUI).ToList();
            PlayerSession.Run("press MissionListItemUI#" + items.FindIndex(c => isItem(c)) + " OnClickMissionStateButton");
            PlayerSession.Until(() => mission.State == ClientQuestState.Close);
            // The claimed row hides its claim button, and the button's text with it.
            PlayerSession.Settle();
            string claim = Singleton<GameData>.Instance.GetString(StringID.UiAchievementButtonReward);
            Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Component>().Where(isItem).SelectMany(c => c.GetComponentsInChildren<UnityEngine.UI.Text>()), t => t.text == claim);
        }

        /// <summary>The first world's dungeon of that spot (the first by default) played on auto to its win, and back to the village from its result.</summary>
        internal static void WinDungeon(int spot = 0)
        {
            BattleSceneTests.AutoOn(BattleSceneTests.EnterFromTheVillage("World01", spot));
            BattleSceneTests.RunUntil(() => BattleSceneTests.Active<BattleResultUI>());
            PlayerSession.Run("press BattleResultUI OnClickGoToVillageButton");
            BattleSceneTests.RunUntil(() => PlayerSession.Found("VillageUI") && !Singleton<LoadingManager>.Instance.IsWorking ? "" : null);
            PlayerSession.Settle();
        }

        [Fact]
        public void AQuestADailyMissionAndAnAchievementAreCompletedByPlayAndPaid()
        {
            EngineLoop.FixedStep = 0.1f;
            PlayerSession.StartGame("metaplayer", "Rewarded");
            var quests = Singleton<QuestController>.Instance;
            var player = Singleton<PlayerInfo>.Instance;
            var quest = quests.GetQuestInfo((int)QuestID.Quest1001_01);
            var daily = quests.GetMissionInfo(QuestType.DailyMission, (int)DailyMissionID.DailyMissionID01);
            var achievement = quests.GetMissionInfo(QuestType.Achievement, (int)AchievementID.DungeonClear01);
            PlayerSession.Run("press VillageUI OnClickQuestButton");
            PlayerSession.Run("press QuestListBoxUI OnClickItem");
            PlayerSession.Run("press QuestUI OnClickAccept");
            PlayerSession.Until(() => quest.State == ClientQuestState.Accept);
            PlayerSession.Run("press QuestUI DestroyUI");
            // The season event's random box wants its goods, which none has yet.
            PkResSeasonEventRandomBox box = null;
            Singleton<GameRequest>.Instance.OnResSeasonEventRandomBox += r => box = r;
            MetaMoreTests.RefreshEvents();
            MetaMoreTests.PressEventIcon(ShopEventDataID.HalloweenEventGoodsShop);
            PlayerSession.Run("press SeasonEventPopupUI OnClickGetEventRandomBox");
            Assert.Equal(PacketResultCode.NOT_ENOUGH_ITEM, Await(() => box).Result);
            // The refusal's dialog closes the popup.
            PlayerSession.Run("click ButtonOk");

            // Two dungeons won from the world map count for all three.
            WinDungeon();
            WinDungeon();
            Assert.Equal(new[] { ClientQuestState.Complete, ClientQuestState.Complete, ClientQuestState.Complete }, new[] { quest.State, daily.State, achievement.State });

            // Each screen's button pays as its table says: the quest 100 gold, the daily mission 5 rubies, the achievement 10.
            int gold = player.Gold, cash = player.Cash;
            PlayerSession.Run("press VillageUI OnClickQuestButton");
            PlayerSession.Run("press QuestListBoxUI OnClickItem");
            PlayerSession.Run("press QuestUI OnClickCompleteReward");
            PlayerSession.Until(() => quest.State == ClientQuestState.Close);
            Assert.Equal(gold + 100, player.Gold);
            PlayerSession.Run("press CommonItemInfoUI DestroyUI");
            PlayerSession.Run("press QuestUI DestroyUI");
            // The next quest of the chain opens; taken and given up, it is open again.
            var second = quests.GetQuestInfo((int)QuestID.Quest1001_02);
            Assert.Equal(ClientQuestState.Open, second.State);
            PlayerSession.Run("press VillageUI OnClickQuestButton");
            PlayerSession.Run("press QuestListBoxUI OnClickItem");
            PlayerSession.Run("press QuestUI OnClickAccept");
            PlayerSession.Until(() => second.State == ClientQuestState.Accept);
            PlayerSession.Settle();
            PlayerSession.Run("press QuestUI OnClickGiveup");
            PlayerSession.Until(() => second.State == ClientQuestState.Open);
            PlayerSession.Run("press QuestUI DestroyUI");
            // The quest paid ten season goods: the box takes them for its prize.
            Assert.Equal(10, Singleton<ItemInventory>.Instance.SeasonEventInventory.GetAmount(SeasonEventGoodsID.HalloweenGoods));
            gold = player.Gold;
            box = null;
            MetaMoreTests.PressEventIcon(ShopEventDataID.HalloweenEventGoodsShop);
            PlayerSession.Run("press SeasonEventPopupUI OnClickGetEventRandomBox");
            Assert.Equal(PacketResultCode.Success, Await(() => box).Result);
            Assert.Equal(0, Singleton<ItemInventory>.Instance.SeasonEventInventory.GetAmount(SeasonEventGoodsID.HalloweenGoods));
            Assert.Equal(gold + box.RewardInfo.Amount, player.Gold);
            PlayerSession.Run("press SeasonEventPopupUI DestroyUI");
            PlayerSession.Run("press VillageUI OnClickChallengeMissionButton");
            ClaimMission(daily, "m_dailyMissionListBoxUI");
            Assert.Equal(cash + 5, player.Cash);
            PlayerSession.Run("click AchievementToggle");
            // The tabs are one group: the daily tab went off with it, and its list is hidden.
            var screen = UnityEngine.Object.FindObjectOfType<ChallengeMissionUI>();
            Assert.False(screen.GetComponentsInChildren<UnityEngine.UI.Toggle>().Single(t => t.name == "DailyMissionToggle").isOn);
            Assert.False(((Component)typeof(ChallengeMissionUI).GetField("m_dailyMissionListBoxUI", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(screen)).gameObject.activeSelf);
            ClaimMission(achievement, "m_customAchievementListBoxUI");
            Assert.Equal(cash + 15, player.Cash);

            // A closed mission is not paid twice, however often it is asked for.
            PacketResultCode? completed = null;
            quests.OnActionResultCompleteQuest += (code, type, id) => completed = code;
            Singleton<GameRequest>.Instance.CompleteQuest(new PkReqCompleteQuest { QuestType = QuestType.DailyMission, QuestId = daily.QuestID });
            Assert.Equal(PacketResultCode.AlreadyAction, AwaitValue(() => completed));
            Assert.Equal(cash + 15, player.Cash);
            PlayerSession.Run("press ChallengeMissionUI OnClickBackButton");

            // The achievement's next step opened with the claim, having kept counting: the two wins complete it. A third
            // completes the every-week mission, which pays 300 gold from its tab.
            var nextStep = quests.GetMissionInfo(QuestType.Achievement, (int)AchievementID.DungeonClear02);
            var weekly = quests.GetMissionInfo(QuestType.Weekly, (int)WeeklyMissionID.WeekelyMissionID01);
            Assert.Equal((ClientQuestState.Complete, 2, ClientQuestState.Accept, 2), (nextStep.State, nextStep.Condition.CurrentValue, weekly.State, weekly.Condition.CurrentValue));
            // The every-week mission and this week's one of the month's set; the other weeks' are not held.
            Assert.Equal(new[] { 1, (DateTime.UtcNow.Day - 1) / 7 + 2 }, quests.GetMissionEnumerable(QuestType.Weekly).Select(m => m.QuestID).OrderBy(id => id));
            WinDungeon();
            Assert.Equal(ClientQuestState.Complete, weekly.State);
            gold = player.Gold;
            PlayerSession.Run("press VillageUI OnClickChallengeMissionButton");
            PlayerSession.Run("click WeeklyMissionToggle");
            ClaimMission(weekly, "m_weeklyMissionListBoxUI");
            Assert.Equal(gold + 300, player.Gold);
            PlayerSession.Run("press ChallengeMissionUI OnClickBackButton");
        }

        [Fact]
        public void TheDailyMissionTabTellsWhenItsMissionsReset()
        {
            PlayerSession.StartGame("metaresetter" + Guid.NewGuid().ToString("N"), "Resetter");
            // The mission screen opens on the daily tab; its line tells of the daily reset.
            PlayerSession.Run("press VillageUI OnClickChallengeMissionButton");
            var screen = UnityEngine.Object.FindObjectOfType<ChallengeMissionUI>();
            var resetTime = (UnityEngine.UI.Text)typeof(ChallengeMissionUI).GetField("m_resetTimeText", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(screen);
            Assert.Equal(Singleton<GameData>.Instance.GetString(StringID.UiPopupQuestResetGuide), resetTime.text);
            PlayerSession.Run("press ChallengeMissionUI OnClickBackButton");
        }

        [Fact]
        public void ChargeTimerGivesOnePointPerIntervalUpToTheCap()
        {
            var gameData = TableDataTests.InitializedGameData();
            int interval = (int)gameData.GetConstantValue(FloatConstantID.ArenaTicketChargeTime) * 60;
            Assert.True(interval > 0);
            var clock = Singleton<ServerTime>.Instance;
            var start = new DateTime(2026, 1, 1, 12, 0, 0);
            clock.RefreshServerTime(start);

            var updater = new ArenaTicketChargeUpdater();
            int charged = 0;
            updater.OnActionChargePoint += () => charged++;
            updater.SetMaxArenaTicket(10);
            updater.OnChangePoint(8);
            Assert.False(updater.IsActive);
            updater.SetFreeChargeTime(TimeSpan.FromSeconds(30));
            Assert.True(updater.IsActive);
            Assert.InRange(updater.FreeChargeRemainTime.TotalSeconds, 29, 30);
            Assert.InRange(updater.GetMaxChargeRemainSeconds(), interval + 29, interval + 30);

            updater.Update();
            Assert.Equal(0, charged);

            // Past the due time one point comes, and the next is due a whole interval later.
            clock.RefreshServerTime(start.AddSeconds(31));
            updater.Update();
            updater.Update();
            Assert.Equal(1, charged);
            Assert.InRange(updater.FreeChargeRemainTime.TotalSeconds, interval - 1, interval);

            // Full: no more points and no time left, however late it gets.
            updater.OnChangePoint(10);
            clock.RefreshServerTime(start.AddSeconds(31 + 3 * interval));
            updater.Update();
            Assert.Equal(1, charged);
            Assert.Equal(TimeSpan.Zero, updater.FreeChargeRemainTime);
            Assert.Equal(0, updater.GetMaxChargeRemainSeconds());
        }

        /// <summary>Presses the buy button of the shown shop item of that entry, then the buy popup's own.</summary>
        internal static void BuyShopItem(ShopDataID id)
        {
            PlayerSession.Until(() => PlayerSession.Found("ShopItemListBoxUI"));
            var items = UnityEngine.Object.FindObjectsOfType<Component>().Where(c => c.gameObject.activeInHierarchy && c is ShopItemListBoxUI).ToList();
            PlayerSession.Run("press ShopItemListBoxUI#" + items.FindIndex(c => ((ShopItemListBoxUI)c).ShopID == (int)id) + " OnClickBtnBuy");
            PlayerSession.Run("press ShopBuyItemInfoUI OnClickBtnBuy");
        }

        [Fact]
        public void ShopSellsForRubiesWithinTheBuyLimitAndForMoneyOnlyWhenPaid()
        {
            PlayerSession.StartGame("metashopper", "Shopper");
            var shop = Singleton<ShopManager>.Instance;
            var player = Singleton<PlayerInfo>.Instance;
            int bought = 0;
            shop.OnResBuyCashShop += () => bought++;
            int cash = player.Cash, gold = player.Gold, ap = player.ActionPoint;

            PlayerSession.Run("press WealthInfoUI OnClickChargetGold");
            BuyShopItem(ShopDataID.StoreGoldSet1);
            Await(() => bought == 1 ? "bought" : null);
            Assert.Equal((gold + 1000, cash - 20), (player.Gold, player.Cash));

            // Action points: two a day, then the entry is sold out and nothing more is sent.
            foreach (int count in new[] { 2, 3 })
            {
                BuyShopItem(ShopDataID.StoreActionPoint);
                Await(() => bought == count ? "bought" : null);
            }
            Assert.Equal((ap + 120, cash - 40), (player.ActionPoint, player.Cash));
            Assert.True(shop.GetShopItem((int)ShopDataID.StoreActionPoint).IsSoldOut);
            shop.ReqBuyShopItem((int)ShopDataID.StoreActionPoint);
            for (int frame = 0; frame < 20; frame++) EngineLoop.RunFrame();
            Assert.Equal((3, cash - 40), (bought, player.Cash));
            // The counts come back from the server with the shop's purchase numbers.
            string counted = null;
            shop.OnInitShopData += () => counted = "yes";
            Singleton<GameRequest>.Instance.GetPurchaseNumber();
            Await(() => counted);
            Assert.Equal((2, 0), (shop.GetShopItem((int)ShopDataID.StoreActionPoint).PurchaseCount, shop.GetShopItem((int)ShopDataID.StoreActionPoint).RemainCount));

            // The charge shop's rubies: the store answers unpaid, the order is dropped and nothing is given.
            cash = player.Cash;
            PkResStartPelrilioBilling order = null;
            PkResRecvBillingItem claimed = null;
            string syncFailed = null;
            Singleton<GameRequest>.Instance.OnResStartPelrilioBilling += r => order = r;
            Singleton<GameRequest>.Instance.OnResRecvBillingItem += r => claimed = r;
            shop.OnActionBillingSyncFail += () => syncFailed = "yes";
            PlayerSession.Run("press ShopUI OnClickChargeShopToggle");
            PlayerSession.Run("press ShopItemListBoxUI OnClickBtnBuy");
            PlayerSession.Run("press ShopBuyItemInfoUI OnClickBtnBuy");
            Assert.Equal(PacketResultCode.Success, Await(() => order).Result);
            for (int frame = 0; frame < 20; frame++) EngineLoop.RunFrame();
            Assert.Null(claimed);
            // Claimed anyway, the unpaid order is refused by the server.
            shop.ReqBillingItem(order.OrderId);
            Assert.NotEqual(PacketResultCode.Success, Await(() => claimed).Result);
            Assert.Equal(("yes", cash), (syncFailed, player.Cash));
            while (PlayerSession.Found("ButtonOk")) PlayerSession.Run("click ButtonOk");

            // Paid for this one order: the rubies come once the game claims them, and only once.
            claimed = null;
            Egls.EglsPayment.ApproveNextPayment();
            PlayerSession.Run("press ShopItemListBoxUI OnClickBtnBuy");
            PlayerSession.Run("press ShopBuyItemInfoUI OnClickBtnBuy");
            Assert.Equal(PacketResultCode.Success, Await(() => claimed).Result);
            int product = Singleton<GameData>.Instance.ShopProductDatas.GetData(ShopProductID.ProductCashSet1).ProductSet01itemNum;
            Assert.Equal(cash + product, player.Cash);
            claimed = null;
            shop.ReqBillingItem(order.OrderId);
            Assert.NotEqual(PacketResultCode.Success, Await(() => claimed).Result);
            Assert.Equal(cash + product, player.Cash);
            while (PlayerSession.Found("ButtonOk")) PlayerSession.Run("click ButtonOk");
            PlayerSession.Run("press ShopUI OnClickBtnBack");
        }

        [Fact]
        public void LoginRewardIsGivenOnceADayAndMailsTheDaysReward()
        {
            PlayerSession.StartGame("metaattender", "Attender");
            var player = Singleton<PlayerInfo>.Instance;
            Assert.True(player.IsRecvableAttendanceReward);
            int day = player.AttendanceDay;
            PkResAttendanceReward reward = null;
            Singleton<GameRequest>.Instance.OnResAttendanceReward += r => reward = r;

            PlayerSession.Run("press VillageUI OnClickLoginReward");
            Assert.True(Await(() => reward).IsRecvAttendanceReward);
            Assert.Equal(day + 1, player.AttendanceDay);
            Assert.False(player.IsRecvableAttendanceReward);
            Assert.True(PlayerSession.Found("LoginRewardUI"));
            // Its calendar holds a cell a day of the table, each with its reward's count.
            var rows = Singleton<GameData>.Instance.DailyRewardDataList;
            PlayerSession.Until(() => UnityEngine.Object.FindObjectsOfType<LoginRewardIconUI>().Length == rows.Length);
            var first = UnityEngine.Object.FindObjectsOfType<LoginRewardIconUI>().First().GetComponentsInChildren<UnityEngine.UI.Text>();
            Assert.Contains(first, t => t.text == Singleton<GameData>.Instance.GetItemCountString(rows[0].NewDailyRewardType, rows[0].NewDailyRewardID, rows[0].NewDailyRewardNum));
            // The day's reward, as the calendar shows it (its row of the table), comes by mail.
            var row = rows[day];
            lock (GameServer.GameServerHost.State)
            {
                var mail = GameServer.GameServerHost.State.Social.MailsOf(player.PlayerUid).Last();
                Assert.Equal((int)MailType.AttendanceReward, mail.Type);
                Assert.Equal(((int)row.NewDailyRewardType, row.NewDailyRewardNum), (mail.GiftType, mail.GiftCount));
            }

            // The same day again: nothing more.
            reward = null;
            PlayerSession.Run("press LoginRewardUI DestroyUI");
            PlayerSession.Run("press VillageUI OnClickLoginReward");
            Assert.False(Await(() => reward).IsRecvAttendanceReward);
            Assert.Equal(day + 1, player.AttendanceDay);
        }

        [Fact]
        public void ReviewAnswerIsKeptByTheServer()
        {
            SignIn("Reviewer");
            var player = Singleton<PlayerInfo>.Instance;
            var request = Singleton<GameRequest>.Instance;
            Assert.Equal(ReviewState.None, player.ReviewState);
            PkResUpdateReviewState answered = null;
            request.OnResUpdateReviewState += r => answered = r;

            player.ReqUpdateReviewState(true);
            Assert.Equal(PacketResultCode.Success, Await(() => answered).Result);
            Assert.Equal(ReviewState.ReviewStateOk, player.ReviewState);

            PkResPlayerInfo info = null;
            request.OnResPlayerInfo += r => info = r;
            request.GetPlayerInfo(new PkReqPlayerInfo());
            Assert.Equal(ReviewState.ReviewStateOk, Await(() => info).ReviewState);
        }

        [Fact]
        public void SyncChargeBringsTheServersActionPoints()
        {
            var info = SignIn("Syncer");
            var request = Singleton<GameRequest>.Instance;
            var player = Singleton<PlayerInfo>.Instance;
            PkResSyncCharge synced = null;
            request.OnResSyncCharge += r => synced = r;

            // A new player holds more than the first level's free cap: nothing is charging.
            Assert.True(request.SyncCharge());
            Assert.Equal(PacketResultCode.Success, Await(() => synced).Result);
            Assert.Equal(info.PlayerInfo.Ap, player.ActionPoint);
            Assert.True(player.ActionPoint >= Singleton<GameData>.Instance.GetMaxFreeAp(player.Level));
            Assert.Equal(TimeSpan.Zero, player.ApFreeChargeRemainTime);
        }
    }
}
