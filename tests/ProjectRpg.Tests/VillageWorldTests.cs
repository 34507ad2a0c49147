/*
 * Plays the village and world features end to end. Each test signs a player in through
 * PlayerSession, drives the UI by object name with Run commands, and waits with Until or Await
 * while the engine loop and GameServerHost handle the requests. Server-side state is edited
 * directly, under a lock on GameServerHost.State, to skip time or set levels. The results are then
 * read back from the client's manager singletons, such as VillageInfoManager, WorldInfoManager and
 * PlayerInfo. ScenarioDeck and ClearDungeon are internal helpers that fill the deck and complete a
 * dungeon through GameRequest.
 */
using System;
using System.Linq;
using GameServer;
using ProjectRpg;
using Protocol;
using UnityEngine;
using Xunit;
using static ProjectRpg.Tests.PlayerSession;

namespace ProjectRpg.Tests
{
    /// <summary>The village and world jobs, each through the game's managers and the server stand-in.</summary>
    [Collection("GameServer")]
    public sealed class VillageWorldTests : IDisposable
    {
        /// <summary>
        /// Taking GameServerFixture makes xUnit supply the collection's shared fixture; the
        /// argument itself goes unused, and only the engine loop is reset here.
        /// </summary>
        public VillageWorldTests(GameServerFixture server)
        {
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        /// <summary>
        /// Shorthands for singletons read throughout the tests; each access looks the singleton up
        /// again rather than keeping a copy.
        /// </summary>
        static PlayerInfo Me { get { return Singleton<PlayerInfo>.Instance; } }
        static VillageInfoManager Village { get { return Singleton<VillageInfoManager>.Instance; } }

        [Fact]
        public void TheRubySpringAndTheTownHallTaxAreCollectedByTappingThemOnceTheirTimeIsUp()
        {
            PlayerSession.StartGame("villagecollector", "Collector");
            // Too early: the empty spring's tap opens its screen, and the hall's too with less than the minimum tax.
            PlayerSession.Run("press VillageRubySpring Select");
            Assert.True(PlayerSession.Found("RubyFountainUI"));
            PlayerSession.Run("press RubyFountainUI DestroyUI");
            PlayerSession.Run("press VillageTownHall Select");
            Assert.True(PlayerSession.Found("TownHallUI"));
            PlayerSession.Run("press TownHallUI DestroyUI");

            // The spring's charge time (the table's) and two hours of tax pass, on the server's clock and the game's.
            // The table gives the spring's time in hours; the village reads minutes from it.
            int minutes = Village.GetRubySpringProduceTime();
            // So a one-hour charge time in the table comes back as 60.
            Assert.Equal(60, minutes);
            // Moving the server's start times back makes the server count the spring as charged
            // and two hours of tax as owed; the lock keeps this edit from overlapping the server's
            // request handling.
            lock (GameServerHost.State)
            {
                var village = GameServerHost.State.FindById("villagecollector").Player.Village;
                village.CashStart -= TimeSpan.FromMinutes(minutes);
                village.GoldStart -= TimeSpan.FromHours(2);
            }
            // The client clock moves forward by the larger of the two spans, 120 minutes here, so
            // the client's own timing checks agree with the server.
            Singleton<ServerTime>.Instance.RefreshServerTime(Singleton<ServerTime>.Instance.CurServerTime.AddMinutes(Math.Max(minutes, 120)));
            // A non-zero fixed step lets each frame advance the village timers until the spring
            // shows one free ruby and the tax passes its minimum. It is set back to zero so later
            // waits do not move time.
            EngineLoop.FixedStep = 60f;
            Until(() => Village.FreeChargeCashNum == 1 && !Village.IsTownHallTaxMinimum());
            EngineLoop.FixedStep = 0f;

            // Now each tap collects: one ruby, and the hall's two hours of tax.
            int cash = Me.Cash, gold = Me.Gold, recvCash = -1, recvGold = -1;
            Village.OnActionRecvFreeChargeCash += n => recvCash = n;
            Village.OnActionRecvFreeChargeGold += n => recvGold = n;
            // Settle lets pending requests and UI work finish before the next tap, so the tap is
            // not lost to a screen that is still changing.
            PlayerSession.Settle();
            PlayerSession.Run("press VillageRubySpring Select");
            Until(() => recvCash >= 0);
            Assert.Equal((1, cash + 1), (recvCash, Me.Cash));
            Assert.Equal(0, Village.FreeChargeCashNum);
            PlayerSession.Settle();
            PlayerSession.Run("press VillageTownHall Select");
            Until(() => recvGold >= 0);
            // The expected tax is two hours times the hall's hourly rate; for example, a rate of
            // 50 gives 100 gold, shown as "+100".
            int tax = 2 * Village.TownHallInfo.GoldCollectionPerHour;
            Assert.Equal((tax, gold + tax), (recvGold, Me.Gold));
            // The hall's mark over the village shows what was collected.
            Assert.Contains(UnityEngine.Object.FindObjectOfType<VillageTownHallTaxUI>().GetComponentsInChildren<UnityEngine.UI.Text>(true), text => text.text == "+" + tax && text.gameObject.activeSelf);
        }

        /// <summary>Presses the upgrade button of the shown slot of that technique, and says yes to its question.</summary>
        static void PressTechSlot(TechniqueID id)
        {
            // Reads each slot's private m_weakTechniqueData by reflection to find the active
            // TechItemSlotUI showing that technique. Its index in the FindObjectsOfType list
            // becomes the #n suffix of the press command. If no slot shows the technique, the
            // index is -1.
            var field = typeof(TechItemSlotUI).GetField("m_weakTechniqueData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            Until(() => PlayerSession.Found("TechItemSlotUI"));
            var slots = UnityEngine.Object.FindObjectsOfType<Component>().Where(c => c.gameObject.activeInHierarchy && c is TechItemSlotUI).ToList();
            PlayerSession.Run("press TechItemSlotUI#" + slots.FindIndex(c => ((global::WeakReference<TechniqueData>)field.GetValue(c)).Target.ID == id) + " OnClickUpgrade");
            // The upgrade button opens a question, and ButtonYes answers it.
            PlayerSession.Run("click ButtonYes");
        }

        [Fact]
        public void TownHallAndAcademyUpgradeAndTeachTheirTechniques()
        {
            PlayerSession.StartGame("villagescholar", "Scholar");
            // Level 3 and 100 honor points are set on the server before the upgrades. The academy
            // upgrade later uses up all 100 points, as the check for 0 shows.
            lock (GameServerHost.State) { var player = GameServerHost.State.FindById("villagescholar").Player; player.Info.Lv = 3; player.Info.HonorPoint = 100; }
            int gold = Me.Gold, cash = Me.Cash;

            // The hall's upgrade costs 1000 gold and opens its skill, learned from the hall's list.
            PlayerSession.Run("press VillageTownHall Select");
            PlayerSession.Run("press TownHallInfoUI OnClickUpgrade");
            PlayerSession.Run("click ButtonYes");
            Until(() => Village.GetBuildingLv(BuildingID.VillageTownHall) == 2);
            Assert.Equal((2, gold - 1000), (Village.TownHallInfo.Level, Me.Gold));
            PlayerSession.Settle();
            PlayerSession.Run("press TownHallUI OnToggleTechSection true");
            PressTechSlot(TechniqueID.TownHallGoldAdd);
            Until(() => Village.GetTechniqueLv(TechniqueID.TownHallGoldAdd) == 1);
            PlayerSession.Settle();
            // An active text reading "Lv. 1" shows that the open list now displays the learned
            // technique's level.
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>(), text => text.gameObject.activeInHierarchy && text.text == "Lv. 1");
            PlayerSession.Run("press TownHallUI DestroyUI");

            // The academy is paid for in honor points; each level lets a technique rise one level higher.
            PlayerSession.Run("press VillageAcademy Select");
            PlayerSession.Run("press AcademyInfoUI OnClickUpgrade");
            // The academy's confirmation uses ButtonOk, unlike the hall's ButtonYes.
            PlayerSession.Run("click ButtonOk");
            Until(() => Village.GetBuildingLv(BuildingID.VillageAcademy) == 2);
            Assert.Equal(0, Me.HonorPoint);
            PlayerSession.Settle();
            PlayerSession.Run("press AcademyUI OnToggleTechSection true");
            // Each upgrade spends one academy skill point. Starting from 3, the first press leaves
            // 2 and the second leaves 1, and each count is awaited before the next press.
            foreach (int sp in new[] { 2, 1 })
            {
                PressTechSlot(TechniqueID.AttackPowerRateUp);
                Until(() => Me.AcademySp == sp);
                PlayerSession.Settle();
            }
            Assert.Equal(2, Village.GetTechniqueLv(TechniqueID.AttackPowerRateUp));

            // Level 3 would need the academy at level 3: refused, nothing changes.
            PressTechSlot(TechniqueID.AttackPowerRateUp);
            PlayerSession.Settle();
            Assert.Equal((2, 1), (Village.GetTechniqueLv(TechniqueID.AttackPowerRateUp), Me.AcademySp));
            while (PlayerSession.Found("ButtonOk")) PlayerSession.Run("click ButtonOk");

            // The refusal may leave several ButtonOk messages, which are closed just before. The
            // reset then costs GameHandlers.SpResetCash rubies, drops the technique to level 0 and
            // gives back all 3 points.
            PlayerSession.Run("press AcademyTechListUI OnClickRefreshSp");
            PlayerSession.Run("click ButtonOk");
            Until(() => Village.GetTechniqueLv(TechniqueID.AttackPowerRateUp) == 0);
            Assert.Equal((3, cash - GameHandlers.SpResetCash), (Me.AcademySp, Me.Cash));
        }

        [Fact]
        public void WishSpringGrantsAFreeWishFromItsRouletteAndCountsItDown()
        {
            PlayerSession.StartGame("villagewisher", "Wisher");
            var wishes = Singleton<WishSpringManager>.Instance;
            // A new player has three free general wishes; waiting for that count also shows that
            // the spring's info has arrived.
            Until(() => wishes.GeneralFreeWishRemainAmount == 3);
            int gold = Me.Gold, cash = Me.Cash, friendship = Me.FriendshipPoint;
            PkItemInfo got = null;
            // result starts as NoData, so only the handler's code can make it Success.
            PacketResultCode result = PacketResultCode.NoData;
            wishes.OnActionResUseWishSpring += (id, menu, item, reward, code) => { got = item; result = code; };

            // The general panel's wish: the spring asks first, the wish goes out when the player says yes.
            PlayerSession.Run("press VillageWishSpring Select");
            PlayerSession.Run("press WishRouletteScroll#0 OnClickWish");
            PlayerSession.Run("click ButtonYes");
            Await(() => got);
            Assert.Equal(PacketResultCode.Success, result);
            Assert.Equal(2, wishes.GeneralFreeWishRemainAmount);
            // A stop tapped again while the roulette eases onto the item won leaves it easing.
            var panel = (RectTransform)UnityEngine.Object.FindObjectsOfType<WishRouletteScroll>().First(r => r.gameObject.activeInHierarchy).transform.Find("Panel");
            Until(() => panel.anchoredPosition.x != 0f);
            PlayerSession.Run("press WishRouletteScroll#0 OnClickRouletteStop");
            // The roulette stops on the item won and shows it.
            Until(() => PlayerSession.Found("CommonItemInfoUI"));
            // The prize is added to the balance that matches its item type; any type other than
            // gold or rubies is checked against friendship points.
            switch ((ItemType)got.ItemType)
            {
                case ItemType.Gold: Assert.Equal(gold + got.Amount, Me.Gold); break;
                case ItemType.Cash: Assert.Equal(cash + got.Amount, Me.Cash); break;
                default: Assert.Equal(friendship + got.Amount, Me.FriendshipPoint); break;
            }
        }

        /// <summary>Presses the golden cart's list item of that slot, as the player taps it.</summary>
        static void PressCartSlot(int slot)
        {
            // Finds the active list item whose SlotNum matches and uses its index as the #n suffix
            // of the press command; if none matches, the index is -1.
            var items = UnityEngine.Object.FindObjectsOfType<Component>().Where(c => c.gameObject.activeInHierarchy && c is GoldenCartListBoxUI).ToList();
            PlayerSession.Run("press GoldenCartListBoxUI#" + items.FindIndex(c => ((GoldenCartListBoxUI)c).SlotNum == slot) + " OnClickItem true");
        }

        [Fact]
        public void GoldenCartSellsASlotsProductAndOpensALockedSlotForRubies()
        {
            PlayerSession.StartGame("villagetrader", "Trader");
            var cart = Singleton<GoldenCartManager>.Instance;
            PlayerSession.Run("press VillageGoldenCart Select");
            // The purchase waits until slot 0's product has arrived from the server and is open.
            Until(() => cart.GetCartProductInfo(0) != null && cart.GetCartProductInfo(0).ProductState == GoldenCartProductInfo.GoldenCartProductState.Open);
            PlayerSession.Settle();

            var product = cart.GetCartProductInfo(0);
            int gold = Me.Gold, characters = Singleton<GameCharacterManager>.Instance.InventoryCharacterCount;
            PressCartSlot(0);
            PlayerSession.Run("press GoldenCartUI OnClickBuyCartProduct");
            Until(() => product.ProductState == GoldenCartProductInfo.GoldenCartProductState.SlodOut);
            PlayerSession.Settle();
            Assert.Equal(gold - product.Price, Me.Gold);
            // Slot 0 sells a character, so the inventory gains exactly one character.
            Assert.Equal(ItemType.Character, product.ItemType);
            Assert.Equal(characters + 1, Singleton<GameCharacterManager>.Instance.InventoryCharacterCount);

            // A locked slot asks for its rubies first, then opens.
            int slot = GoldenCartManager.DefaultGodenCartProductCount;
            Assert.Equal(GoldenCartProductInfo.GoldenCartProductState.Lock, cart.GetCartProductInfo(slot).ProductState);
            PressCartSlot(slot);
            PlayerSession.Run("press CommonPayUI OnClickOkButton");
            Until(() => cart.GetCartProductInfo(slot).ProductState == GoldenCartProductInfo.GoldenCartProductState.Open);
            // Opening the slot costs 20 rubies. The check uses the starting amount because nothing
            // earlier in this test spends rubies.
            Assert.Equal(GameState.StartCash - 20, Me.Cash);
        }

        /// <summary>Fills the scenario deck with the player's characters, as the deck screen does.</summary>
        internal static CharacterDeckInfo ScenarioDeck()
        {
            // Adds every character the server holds for this account that the deck lacks, so
            // calling this again inserts no duplicates; the lock guards the read of server state.
            var deck = Singleton<GameCharacterManager>.Instance.GetDeckInfo(DeckType.Scenario);
            lock (GameServerHost.State)
                foreach (var uid in GameServerHost.State.FindByUid(Singleton<GameRequest>.Instance.AccountUid).Player.Characters.Keys)
                    if (!deck.Contain(uid)) deck.InsertCharacter(uid);
            return deck;
        }

        /// <summary>Enters and clears a dungeon through GameRequest, as a battle does; returns the clear's reply.</summary>
        internal static PkResLeaveDungeon ClearDungeon(DungeonID dungeonId)
        {
            var request = Singleton<GameRequest>.Instance;
            PkResEnterDungeon entered = null;
            PkResLeaveDungeon left = null;
            // Handlers are added on every call and kept. A handler from an earlier call writes
            // only that call's locals, so each call still reads its own replies.
            request.OnResEnterDungeon += r => entered = r;
            request.OnResLeaveDungeon += r => left = r;
            // The enter reply carries the DungeonKey, which the leave request must send back.
            Assert.True(request.EnterDungeon(new PkReqEnterDungeon { DungeonId = (int)dungeonId, DeckInfo = ScenarioDeck().ExportPkDeckInfo() }));
            Assert.Equal(PacketResultCode.Success, Await(() => entered).Result);
            Settle();
            // IsClear with one kill reports a cleared run; the leave reply holds the reward result
            // that callers check.
            Assert.True(request.LeaveDungeon(new PkReqLeaveDungeon { DungeonId = (int)dungeonId, DungeonKey = entered.DungeonKey, IsClear = true, KillCount = 1 }));
            Await(() => left);
            Settle();
            return left;
        }

        [Fact]
        public void WorldMapListsWorldsAndItsDungeonLeadsToEnterDungeon()
        {
            Start("Explorer");
            var scenario = Singleton<WorldInfoManager>.Instance.ScenarioWorld;
            var worlds = scenario.GetScenarioWorldInfoList();
            // For a new player only the first scenario world is open, and its first Easy dungeon
            // is ready to fight.
            Assert.Equal(new[] { WorldID.BattleWorld01, WorldID.BattleWorld02 }, new[] { worlds[0].WorldID, worlds[1].WorldID });
            Assert.True(worlds[0].IsOpen());
            Assert.False(worlds[1].IsOpen());
            var dungeon = worlds[0].GetDungeonStateInfo((int)DungeonLevel.Easy, 0);
            Assert.Equal(DungeonID.DungeonW01L01D01, dungeon.DungeonID);
            Assert.Equal(DungeonStateInfo.DungeonState.Battle, dungeon.State);

            // Choosing the dungeon on the map sets the battle up; the character screen then starts it.
            var deck = ScenarioDeck().ExportPkDeckInfo();
            // SelectNormalBattle stores the chosen dungeon before ReqBattleStart sends the enter
            // request.
            Singleton<BattleInfo>.Instance.SelectNormalBattle(dungeon.DungeonData);
            PkResEnterDungeon entered = null;
            Singleton<GameRequest>.Instance.OnResEnterDungeon += r => entered = r;
            BattleStarter.ReqBattleStart(dungeon.DungeonID);
            Await(() => entered);
            Assert.Equal(PacketResultCode.Success, entered.Result);
            Assert.Equal((int)DungeonID.DungeonW01L01D01, entered.DungeonId);
            Assert.Equal(new[] { deck.Slot1, deck.Slot2, deck.Slot3, deck.Slot4, deck.Slot5, deck.Slot6 }.Where(uid => uid != 0), entered.DeckCharacterInfoList.Select(c => c.Uid));
        }

        [Fact]
        public void DungeonsUnlockInOrderAndTheWorldEndOpensTheNextWorld()
        {
            Start("Climber");
            var scenario = Singleton<WorldInfoManager>.Instance.ScenarioWorld;
            var first = scenario.GetDungeonStateInfo(DungeonID.DungeonW01L01D01);
            var second = scenario.GetDungeonStateInfo(DungeonID.DungeonW01L01D02);
            var nextWorld = scenario.GetDungeonStateInfo(DungeonID.DungeonW02L01D01);
            Assert.Equal(DungeonStateInfo.DungeonState.Battle, first.State);
            Assert.Equal(DungeonStateInfo.DungeonState.Lock, second.State);
            Assert.Equal(DungeonStateInfo.DungeonState.Lock, nextWorld.State);

            // Clearing a dungeon makes the next dungeon of the same world playable. The next world
            // stays locked until the world's last dungeon, D02 here, is cleared.
            scenario.SetDungeonClear(DungeonID.DungeonW01L01D01, TimeSpan.FromSeconds(30), 0);
            Assert.Equal(DungeonStateInfo.DungeonState.Battle, second.State);
            Assert.Equal(DungeonStateInfo.DungeonState.Lock, nextWorld.State);

            scenario.SetDungeonClear(DungeonID.DungeonW01L01D02, TimeSpan.FromSeconds(30), 0);
            Assert.Equal(DungeonStateInfo.DungeonState.Battle, nextWorld.State);
            Assert.True(scenario.GetScenarioWorldInfo(WorldID.BattleWorld02).IsOpen());
        }

        [Fact]
        public void BuildingOpensByDungeonAndPlayerLevel()
        {
            Player player = Start("Gladiator");
            // Not yet opened by the server: closed whatever the level.
            Assert.Equal(0, Village.GetBuildingLv(BuildingID.VillageArena));
            Assert.False(Village.IsBuildingOpen(BuildingID.VillageArena));

            // Clearing its dungeon opens it (the server's notify), but the player is below its open level.
            ClearDungeon(DungeonID.DungeonW01L01D01);
            Assert.False(Village.IsExistNewOpenBuilding);
            ClearDungeon(DungeonID.DungeonW01L01D02);
            Assert.True(Village.IsExistNewOpenBuilding);
            Assert.Equal(BuildingID.VillageArena, Village.PopNewOpenBuildingID());
            Assert.Equal(1, Village.GetBuildingLv(BuildingID.VillageArena));
            // The arena now has level 1 but stays closed while the player is below level 5.
            Assert.True(Me.Level < 5);
            Assert.False(Village.IsBuildingOpen(BuildingID.VillageArena));

            // At its open level it is open.
            lock (GameServerHost.State) player.Info.Lv = 5;
            Me.SetRewardResult(new PkRewardResultInfo { UpdatePlayerInfo = new PkPlayerInfo { Lv = 5, Gold = Me.Gold, Cash = Me.Cash } });
            Assert.True(Village.IsBuildingOpen(BuildingID.VillageArena));
        }

        [Fact]
        public void WorldClearRewardIsGivenOnceForTheWorldsLastDungeon()
        {
            Start("Finisher");
            var rewards = Me.WorldClearRewardMgr;
            Assert.False(rewards.IsReceiveReward(DungeonID.DungeonW01L01D02));
            Assert.False(rewards.IsReceiveReward(DungeonID.DungeonW01L01D01));
            int cash = Me.Cash;

            ClearDungeon(DungeonID.DungeonW01L01D01);
            var left = ClearDungeon(DungeonID.DungeonW01L01D02);
            // After both clears, cash is 30 above the starting amount.
            Assert.Equal(cash + 30, left.RewardResultInfo.UpdatePlayerInfo.Cash);
            // The client records the reward only when CheckAndRefreshWorldClearReward runs;
            // afterwards it reports the reward by dungeon and by reward set.
            Me.CheckAndRefreshWorldClearReward(DungeonID.DungeonW01L01D02, null);
            Assert.True(rewards.IsReceiveReward(DungeonID.DungeonW01L01D02));
            Assert.True(rewards.IsReceiveReward(WorldClearRewardID.WorldClearRewardSet1));

            // A second clear gives nothing more, and the next login still knows it was received.
            left = ClearDungeon(DungeonID.DungeonW01L01D02);
            Assert.Equal(cash + 30, left.RewardResultInfo.UpdatePlayerInfo.Cash);
            PkResPlayerInfo info = null;
            Singleton<GameRequest>.Instance.OnResPlayerInfo += r => info = r;
            Singleton<GameRequest>.Instance.GetPlayerInfo(new PkReqPlayerInfo());
            Await(() => info);
            // The received reward ids come back in the player info, so rebuilding from them keeps
            // the reward marked.
            rewards.SetupReceivedRewardIds(info.WorldClearRewardIdList);
            Assert.True(rewards.IsReceiveReward(DungeonID.DungeonW01L01D02));
        }

        [Fact]
        public void TrialDungeonFloorsProgressAndRankers()
        {
            Start("Challenger");
            var worlds = Singleton<WorldInfoManager>.Instance;
            var trial = worlds.TrialWorld;
            PacketResultCode? infoResult = null;
            worlds.OnActionResTrialDungeonInfo += r => infoResult = r;
            // Trial info is requested through a queue, and the handler's result code shows that
            // the reply arrived.
            trial.EnqueueReqTrialDungeonInfo();
            Until(() => infoResult.HasValue);
            Settle();
            Assert.Equal(PacketResultCode.Success, infoResult);
            Assert.True(trial.IsExistTrialWorldInfo(0));
            Assert.False(trial.IsExistTrialWorldInfo(1));
            Assert.Equal(WorldID.TrialWorld01, trial.GetTrialWorldInfoList(0)[0].WorldID);
            Assert.False(trial.GetDungeonStateInfo(DungeonID.DungeonTrialL01F01S01).IsClear);

            ClearDungeon(DungeonID.DungeonTrialL01F01S01);
            infoResult = null;
            trial.EnqueueReqTrialDungeonInfo();
            Until(() => infoResult.HasValue);
            Settle();
            Assert.True(trial.GetDungeonStateInfo(DungeonID.DungeonTrialL01F01S01).IsClear);
            Assert.False(trial.GetDungeonStateInfo(DungeonID.DungeonTrialL01F01S02).IsClear);

            // ranked and floorLevel start at None and -1, so the arrival of each handler's value
            // can be seen.
            DungeonID ranked = DungeonID.None;
            int floorLevel = -1;
            worlds.OnActionTrialDungeonRankerList += id => ranked = id;
            worlds.OnActionTrialWorldTopRankerList += lv => floorLevel = lv;
            trial.ReqTrialDungeonRankerList(DungeonID.DungeonTrialL01F01S01);
            Until(() => ranked != DungeonID.None);
            Settle();
            // This player is the only one to clear S01 and is ranked first; S02 was never cleared
            // and has no top ranker.
            var ranker = Assert.Single(trial.GetTrialDungeonBestRankerList(DungeonID.DungeonTrialL01F01S01));
            Assert.Equal(Me.Nickname, ranker.Nickname);
            Assert.Equal(1, ranker.Ranking);

            trial.EnqueueReqTrialDungeonFloorRankerList(0);
            Until(() => floorLevel == 0);
            Settle();
            Assert.True(trial.IsRecvFoorRankList(0));
            Assert.Equal(Me.Nickname, trial.GetDungeonStateInfo(DungeonID.DungeonTrialL01F01S01).TopRankerInfo.Nickname);
            Assert.Null(trial.GetDungeonStateInfo(DungeonID.DungeonTrialL01F01S02).TopRankerInfo);
        }

        [Fact]
        public void SpecialDungeonsOpenTodaysWorldAndTheSecretDungeons()
        {
            Player player = Start("Seeker");
            lock (GameServerHost.State)
                player.World.SecretDungeons.Add(new SecretDungeon { SecretDungeonId = (int)SecretDungeonID.SecretDungeonTwingkleFire, OwnerUid = 7, Nickname = "Finder", EndTime = DateTime.UtcNow.AddHours(1) });
            var dimension = Singleton<WorldInfoManager>.Instance.DimensionWorld;
            Singleton<WorldInfoManager>.Instance.ReqGetSpecialDungeon();
            Until(() => dimension.GetSecretDungeonStateInfoList().Count > 0);

            var secret = Assert.Single(dimension.GetSecretDungeonStateInfoList());
            Assert.Equal(DungeonStateInfo.DungeonState.Battle, secret.State);
            Assert.Equal("Finder", secret.Spawner);
            Assert.Equal(SecretDungeonID.SecretDungeonTwingkleFire, secret.SecretDungonId);
            Assert.Equal(DungeonID.DungeonDaySecret, secret.DungeonID);
            // The remaining time has to be above zero and no more than the hour that was set.
            Assert.True(secret.RemainTime > TimeSpan.Zero && secret.RemainTime <= TimeSpan.FromHours(1));
            Assert.Contains(WorldID.AlldayWorld, dimension.ActivatedDayOfWeekWorldIDs);
        }
    }
}
