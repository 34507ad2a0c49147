using System;
using System.Linq;
using GameServer;
using Protocol;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static ProjectRpg.Tests.BattleSceneTests;

namespace ProjectRpg.Tests
{
    /// <summary>An arena battle and its replay played in BattleScene; from the start, a lost dungeon battle's fail guide, the result screen's retry, next and village buttons, and the dimension gate's day-of-week, event and secret dungeons.</summary>
    [Collection("GameServer")]
    public sealed class BattleSceneMoreTests : IDisposable
    {
        readonly BattleSceneTests m_scene;

        public BattleSceneMoreTests(GameServerFixture server)
        {
            m_scene = new BattleSceneTests(server);
        }

        public void Dispose()
        {
            m_scene.Dispose();
        }

        /// <summary>What the village does with an arena start or a replay: the battle scene's loading, played on auto.</summary>
        static BattleScene LoadArena()
        {
            Singleton<LoadingManager>.Instance.StartBattleSceneLoading(Singleton<BattleInfo>.Instance.GetDungeonResourceName());
            BattleScene scene = RunUntil(() => UnityEngine.Object.FindObjectOfType<BattleScene>());
            RunUntil(() => Singleton<BattleInfo>.Instance.IsActiveBattle ? scene : null);
            if (!scene.IsAIAuto)
                RunUntil(() => Active<BattleOptionMenuUI>()).OnClickAutoBattleButton();
            return scene;
        }

        [Fact]
        public void AnArenaBattleIsFoughtOnAutoAndItsReplayIsWatchedFromTheDefenceList()
        {
            string defender = SocialTests.Unique("sd");
            new SocialTests(null);
            global::Program.FillSceneTable();
            long defenderUid = SocialMoreTests.SaveDeck(defender, DeckType.ArenaDefence).PlayerUid;
            ResourceLoader.InstantiatePrefab(typeof(UIManager).Name);
            PlayerSession.Start("Duelist");
            var request = Singleton<GameRequest>.Instance;
            var battleInfo = Singleton<BattleInfo>.Instance;

            // The arena attack deck made from the first deck's heroes, as the deck screen does.
            var characters = Singleton<GameCharacterManager>.Instance;
            var attack = characters.GetDeckInfo(DeckType.ArenaAttack);
            foreach (long uid in characters.GetDeckInfo(DeckType.Scenario).GetEnumerator().Where(uid => uid != 0))
                attack.InsertCharacter(uid);

            // The enemy list, the enemy's deck, and the start as the arena screen asks for them.
            var arena = Singleton<ArenaInfoManager>.Instance;
            bool listed = false, deckShown = false;
            arena.OnActionResArenaEnemyList += () => listed = true;
            request.GetArenaEnemyList();
            PlayerSession.Until(() => listed);
            Assert.Contains(arena.GetArenaEnemyInfoList(), e => e.PlayerUid == defenderUid);
            battleInfo.OnActionResArenaEnemyDeckInfo += () => deckShown = true;
            battleInfo.SelectArenaBattle(ArenaMatchType.Normal, defenderUid, 0, 0);
            PlayerSession.Until(() => deckShown);
            PkResStartArenaMatch started = null;
            PkResEndArenaMatch ended = null;
            request.OnResStartArenaMatch += r => started = r;
            request.OnResEndArenaMatch += r => ended = r;
            BattleStarter.ReqBattleStart(DungeonID.DungeonArena);
            Assert.Equal(PacketResultCode.Success, PlayerSession.Await(() => started).Result);
            battleInfo.SetArenaInfo(started);

            BattleScene scene = LoadArena();
            Assert.True(scene.IsAIAuto);
            RunUntil(() => ended);
            BattleInfo.BattleResultType result = battleInfo.Result;
            Assert.Equal(defenderUid, ended.EnemyUid);
            Assert.Equal(result == BattleInfo.BattleResultType.Win, ended.MyChangedScore > 0);
            // The kill order sent names each fallen enemy once by position; a win names the whole enemy deck.
            var killOrder = battleInfo.GetArenaBattleInfo().KillOrderList.ToList();
            Assert.Equal(battleInfo.KillCount, killOrder.Distinct().Count());
            Assert.Equal(result == BattleInfo.BattleResultType.Win, killOrder.Count == battleInfo.GetArenaBattleInfo().GetEnemyGameCharacterInfoList().Count);
            // The arena's result panel comes when the result screen is tapped through.
            BattleResultUI shown = RunUntil(() => Active<BattleResultUI>());
            RunUntil(() => { shown.OnClickUI(); return Active<ArenaResultUI>(); });

            // The arena's result leads back to the village; there the defender's list holds the attack with the replay the scene sent,
            // which the village loads and plays back without asking the server for an end.
            RunUntil(() => SceneManager.GetActiveScene().name == SceneName.VillageScene.ToString() && !Singleton<LoadingManager>.Instance.IsWorking ? "" : null);
            PlayerSession.Settle();
            SocialTests.SignIn(defender);
            bool defences = false, replaying = false;
            arena.OnActionResArenaDefenceList += () => defences = true;
            arena.OnActionPlayArenaReplay += () => replaying = true;
            request.GetArenaDefenceList();
            PlayerSession.Until(() => defences);
            var record = arena.GetArenaDefenceInfoList().Single();
            Assert.Equal(result != BattleInfo.BattleResultType.Win, record.IsSuccessDefence);
            var row = ResourceLoader.InstantiatePrefab(typeof(ArenaDefenseListBoxtUI).Name).GetComponent<ArenaDefenseListBoxtUI>();
            row.SetUpArenaDefenceInfo(record);
            row.OnClickReplayBtn();
            PlayerSession.Until(() => replaying);
            Assert.True(battleInfo.IsReplayMode);
            Assert.NotEmpty(battleInfo.ReplayData);

            ended = null;
            RunUntil(() => Active<BattleResultArenaReplayUI>());
            Assert.Null(ended);
            Assert.Equal(result, battleInfo.Result);
        }

        /// <summary>A player past the basic tutorial who has cleared the first world (and had its reward), as the server
        /// keeps it; the game started again takes it in.</summary>
        static Player StartPastTheFirstWorld(string account, DungeonID lastClear = DungeonID.DungeonW01L01D02)
        {
            PlayerSession.StartGame(account, account);
            Player player;
            lock (GameServerHost.State)
            {
                player = GameServerHost.State.FindById(account).Player;
                player.ScenarioId = (int)ScenarioID.Scenario01_1001;
                player.LastClearDungeon = (int)lastClear;
                player.World.ClearRewardIds.Add((int)WorldClearRewardID.WorldClearRewardSet1);
            }
            EngineLoop.Reset();
            PlayerSession.StartGame(account, account);
            Assert.False(Singleton<ScenarioManager>.Instance.IsCurrentBasicTutorial);
            return player;
        }

        /// <summary>A dungeon of the dimension gate reached from the village by the commands given (its tab, its list's battle
        /// button, the heroes put in its deck), started from the deck screen and won on auto, with the dungeon's gold.</summary>
        static void WinAtTheGate(DungeonID dungeon, params string[] commands)
        {
            PkResLeaveDungeon left = null;
            Singleton<GameRequest>.Instance.OnResLeaveDungeon += r => left = r;
            PlayerSession.Run("press VillageUI OnClickBattleStartButton");
            PlayerSession.Run("press TotalWorldMapUI OnClickDimentionGateButton");
            // Each tab's list fills from the server's answer: the next command waits for it, not only for an item of the name.
            foreach (string command in commands)
            {
                PlayerSession.Settle();
                PlayerSession.Run(command);
            }
            PlayerSession.Run("press SelectBattleCharacterUI OnClickStartButton");
            BattleScene scene = RunUntil(() => Singleton<BattleInfo>.Instance.IsActiveBattle ? UnityEngine.Object.FindObjectOfType<BattleScene>() : null);
            Assert.Equal(dungeon, Singleton<BattleInfo>.Instance.DungeonID);
            AutoOn(scene);
            RunUntil(() => left);
            Assert.Equal(BattleInfo.BattleResultType.Win, Singleton<BattleInfo>.Instance.Result);
            Assert.Equal(Singleton<GameData>.Instance.GetDungeonData(dungeon).DropMoney, left.RewardGold);
            Assert.True(Mark(RunUntil(() => Active<BattleResultUI>()), "victoryMark"));
        }

        [Fact]
        public void TheDimensionGateOpensAfterTheFirstWorldAndItsAlldayDungeonIsPlayed()
        {
            Player player = StartPastTheFirstWorld("gatekeeper");
            // The day-of-week deck starts empty: two heroes are put in from the list.
            WinAtTheGate(DungeonID.DungeonAllday01, "press AlldayToggle OnToggleValueChanged true", "press DimensionDungeonListItemUI OnClickBattleButton",
                "press SelectBattleCharacterListItemUI#0 OnClickItem", "press SelectBattleCharacterListItemUI#1 OnClickItem");
            // Today's worlds came from the server: the all-day world and the day's own.
            Assert.Equal(2, Singleton<WorldInfoManager>.Instance.DimensionWorld.ActivatedDayOfWeekWorldIDs.Length);
            Assert.Equal(WorldID.AlldayWorld, Singleton<WorldInfoManager>.Instance.DimensionWorld.ActivatedDayOfWeekWorldIDs[0]);
            lock (GameServerHost.State) Assert.Equal((int)DungeonID.DungeonAllday01, player.World.LastClears[(int)WorldID.AlldayWorld]);
        }

        [Fact]
        public void TheServersEventDungeonIsPlayedFromTheDimensionGatesEventTab()
        {
            Player player = StartPastTheFirstWorld("eventgoer");
            // The event world the server runs lists its dungeon; its deck starts empty.
            WinAtTheGate(DungeonID.DungeonEvent0101, "click EventToggle", "press DimensionDungeonListItemUI OnClickBattleButton",
                "press SelectBattleCharacterListItemUI#0 OnClickItem");
            lock (GameServerHost.State) Assert.Equal((int)DungeonID.DungeonEvent0101, player.World.LastClears[(int)WorldID.EventWorld01]);
        }

        [Fact]
        public void AfterTheLastStoryDungeonTheHellgateIsPlayedFromItsWorldButton()
        {
            // The story is cleared to the last world's hell level: the hell gate is open, on the map's hell level.
            StartPastTheFirstWorld("hellwalker", DungeonID.DungeonW08L03D01);
            Assert.True(Singleton<WorldInfoManager>.Instance.HellGateWorld.IsOpend);
            PlayerSession.Run("press VillageUI OnClickBattleStartButton");
            PlayerSession.Run("press TotalWorldMapUI OnSelectDungeonLevelHell");
            PlayerSession.Run("press hellgateWorldUI OnClickWorld");
            PlayerSession.Run("press DungeonSpot(Clone)#0 OnSelectDungeon");
            PlayerSession.Run("press WorldMapSelectDungeonInfoUI OnSelectBattle");
            WinOnAuto(StartFromTheDeckScreen());
            Assert.Equal(DungeonID.DungeonHellGate01, Singleton<BattleInfo>.Instance.DungeonID);
            Assert.True(Singleton<WorldInfoManager>.Instance.HellGateWorld.GetDungeonStateInfo(DungeonID.DungeonHellGate01).IsClear);
            PlayerSession.Run("press BattleResultUI OnClickGoToVillageButton");
            RunUntil(() => SceneManager.GetActiveScene().name == SceneName.VillageScene.ToString() && PlayerSession.Found("VillageUI") ? "" : null);
        }

        /// <summary>The scenario playing now (a cut scene) tapped through, as the player does, until it has ended.</summary>
        static void TapThroughTheScenario()
        {
            Assert.True(ScenarioManager.IsScenarioActivated);
            PlayerSession.Until(() =>
            {
                if (PlayerSession.Found("ScenarioCutSceneDialogue")) PlayerSession.Run("press ScenarioCutSceneDialogue OnClickNext");
                return !ScenarioManager.IsScenarioActivated;
            });
        }

        /// <summary>A world's last story dungeon won on auto, its result tapped through to the village and the village's popups
        /// closed in turn; returns the texts of the system dialogs it showed.</summary>
        static string[] WinToTheVillage(BattleScene scene)
        {
            AutoOn(scene);
            BattleResultUI result = RunUntil(() => Active<BattleResultUI>());
            RunUntil(() =>
            {
                if (Active<WorldClearRewardNoticeUI>() != null) PlayerSession.Run("press WorldClearRewardNoticeUI OnClickUI");
                else if (Active<BattleResultUI>() != null) result.OnClickUI();
                return SceneManager.GetActiveScene().name == SceneName.VillageScene.ToString() && !Singleton<LoadingManager>.Instance.IsWorking && PlayerSession.Found("VillageUI") ? "" : null;
            });
            // Each popup is closed as soon as it shows (the start's commands, without waiting for anything else).
            var said = new System.Collections.Generic.List<string>();
            int idle = 0;
            PlayerSession.Until(() =>
            {
                string close = null;
                if (Active<SystemDialog>() != null)
                {
                    said.AddRange(Active<SystemDialog>().GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text));
                    close = PlayerSession.Found("ButtonNo") ? "click ButtonNo" : "click ButtonOk";
                }
                else if (Active<VillageBuildingUnlockNoticeUI>() != null) close = "press VillageBuildingUnlockNoticeUI OnClickConfirmButton";
                else if (Active<LoginRewardUI>() != null || Active<EventPopupUI05>() != null) close = "press " + ((Component)Active<LoginRewardUI>() ?? Active<EventPopupUI05>()).GetType().Name + " DestroyUI";
                else if (ScenarioManager.IsScenarioActivated && PlayerSession.Found("ScenarioTouchGuideUI")) close = "press ScenarioTouchGuideUI OnClickButton";
                else return (idle = Singleton<GameRequest>.Instance.IsWait ? 0 : idle + 1) > 30;
                Assert.True(global::Program.Run(close));
                idle = 0;
                return false;
            });
            return said.ToArray();
        }

        [Fact]
        public void AfterTheSkippedTutorialTheStoryShowsItsResultButtonsTheNewWorldsNoticeAndTheLostTreasureDungeonsFailGuide()
        {
            PlayerSession.StartGame("storyteller", "Storyteller");
            PlayerSession.Run("press BasicTutorialSkipUI OnClickSkipButton");
            PlayerSession.Run("click ButtonYes");
            RunUntil(() => Singleton<ScenarioManager>.Instance.CurrentScenarioID == ScenarioID.Scenario01_1001 ? "" : null);
            // The world map's first opening plays the world clear reward tutorial's cut scene; the worlds are chosen once it has ended.
            PlayerSession.Run("press VillageUI OnClickBattleStartButton");
            TapThroughTheScenario();
            WinOnAuto(EnterFromTheVillage("World01", 0));
            PlayerSession.Run("press BattleResultUI OnClickNextStageButton");
            BattleScene scene = StartFromTheDeckScreen();
            TapThroughTheScenario();
            // The first world's end leads to the village, which tells of the second world's opening.
            var data = Singleton<GameData>.Instance;
            string notice = string.Format(data.GetString(StringID.UiWorldmapLevelOpenDesc01), data.GetString(data.GetWorldData(WorldID.BattleWorld02).Name), data.GetDungeonLevelString(0));
            Assert.Contains(notice, WinToTheVillage(scene));
            // The second world's result stays on its buttons.
            WinOnAuto(EnterFromTheVillage("World02", 0));
            Assert.Equal(DungeonID.DungeonW02L01D01, Singleton<BattleInfo>.Instance.DungeonID);

            // The first world's hard-level treasure (bonus) dungeon, open once the dungeon it belongs to is cleared (the rest of the
            // story is seeded), is too hard for the starting heroes.
            lock (GameServerHost.State) GameServerHost.State.FindById("storyteller").Player.LastClearDungeon = (int)DungeonID.DungeonW01L02D03;
            EngineLoop.Reset();
            PlayerSession.StartGame("storyteller", "Storyteller");
            PkResLeaveDungeon left = null;
            Singleton<GameRequest>.Instance.OnResLeaveDungeon += r => left = r;
            PlayerSession.Run("press VillageUI OnClickBattleStartButton");
            PlayerSession.Run("press TotalWorldMapUI OnSelectDungeonLevelHard");
            PlayerSession.Run("press World01 OnClickWorld");
            PlayerSession.Run("press BonusDungeonSpot(Clone) OnSelectDungeon");
            PlayerSession.Run("press WorldMapSelectDungeonInfoUI OnSelectBattle");
            AutoOn(StartFromTheDeckScreen());
            Assert.Equal(DungeonID.DungeonW01L02D13, Singleton<BattleInfo>.Instance.DungeonID);
            // The fallen party is offered a revive first; the player declines it.
            RunUntil(() => Active<BattleResultResurrectionUI>());
            PlayerSession.Run("press BattleResultUI OnClickResurrectionButton false");
            RunUntil(() => left);

            Assert.Equal(BattleInfo.BattleResultType.Defeat, Singleton<BattleInfo>.Instance.Result);
            Assert.Equal(0, left.RewardGold);
            BattleResultUI result = RunUntil(() => Active<BattleResultUI>());
            Assert.True(Mark(result, "defeatMark"));
            // Tapped through, the defeat stays on its buttons with the fail guide.
            RunUntil(() => { result.OnClickUI(); return Active<BattleFailGuideUI>(); });
        }

        [Fact]
        public void TheFirstStoryScenarioPlaysItsCutSceneOnTheFirstEntryOfTheSecondDungeonAndTheServerGivesTheEpisodesEnd()
        {
            Player player = StartPastTheFirstWorld("listener");
            var scenarios = Singleton<ScenarioManager>.Instance;
            BattleScene scene = EnterFromTheVillage("World01", 1);
            Assert.Equal(ScenarioID.Scenario01_1001, scenarios.CurrentScenarioID);
            TapThroughTheScenario();
            // Its end goes to the server, which has no scenario after it: the table's end of the episode.
            RunUntil(() => scenarios.CurrentScenarioID == ScenarioID.ScenarioEndEpisode1 ? "" : null);
            lock (GameServerHost.State) Assert.Equal((int)ScenarioID.ScenarioEndEpisode1, player.ScenarioId);
            // The next entry plays none.
            WinOnAuto(scene);
            PlayerSession.Run("press BattleResultUI OnClickRetryButton");
            StartFromTheDeckScreen();
            Assert.False(ScenarioManager.IsScenarioActivated);
        }

        [Fact]
        public void AnAchievementsTicketOpensTheSecretDungeonWhichIsPlayedForItsHerosPieces()
        {
            Player player = StartPastTheFirstWorld("seeker");
            // Two wins complete the first win achievement and, once it is claimed, its next step, whose rewards hold the
            // ticket: that claim opens the player's secret dungeon.
            MetaTests.WinDungeon();
            MetaTests.WinDungeon();
            var quests = Singleton<QuestController>.Instance;
            var ticket = quests.GetMissionInfo(QuestType.Achievement, (int)AchievementID.DungeonClear02);
            PlayerSession.Run("press VillageUI OnClickChallengeMissionButton");
            PlayerSession.Run("click AchievementToggle");
            MetaTests.ClaimMission(quests.GetMissionInfo(QuestType.Achievement, (int)AchievementID.DungeonClear01), "m_customAchievementListBoxUI");
            MetaTests.ClaimMission(ticket, "m_customAchievementListBoxUI");
            PlayerSession.Run("press CommonSecretOpenUI DestroyUI");
            PlayerSession.Run("press ChallengeMissionUI OnClickBackButton");

            // Its tab at the dimension gate lists it; its deck starts empty. The clear gives some of its hero's pieces.
            var pieces = Singleton<ItemInventory>.Instance.HeroPieceInventory;
            WinAtTheGate(DungeonID.DungeonDaySecret, "click SecretToggle", "press SecretDungeonListItemUI OnClickBattle",
                "press SelectBattleCharacterListItemUI#0 OnClickItem", "press SelectBattleCharacterListItemUI#1 OnClickItem");
            var info = Singleton<GameData>.Instance.GetSecretDungeonInfoData(SecretDungeonID.SecretDungeonTwingkleLight);
            Assert.InRange(RunUntil(() => pieces.GetHeroPieceInfo(info.HeroPieceID)).Amount, 1, info.HeroPieceMaxNumber);
            PlayerSession.Run("press BattleResultUI OnClickUI");
            PlayerSession.Run("press BattleResultUI OnClickUI");
            PlayerSession.Run("press BattleResultUI OnClickGoToVillageButton");
            RunUntil(() => SceneManager.GetActiveScene().name == SceneName.VillageScene.ToString() && PlayerSession.Found("VillageUI") ? "" : null);

            // Another ticket while it is open is refused with its dialog (no other mission gives one: the server's
            // achievement is seeded complete again).
            lock (GameServerHost.State) player.Quests.Single(q => q.QuestType == QuestType.Achievement && q.QuestId == ticket.QuestID).State = ClientQuestState.Complete;
            PacketResultCode? completed = null;
            quests.OnActionResultCompleteQuest += (code, type, id) => completed = code;
            Singleton<GameRequest>.Instance.CompleteQuest(new PkReqCompleteQuest { QuestType = QuestType.Achievement, QuestId = ticket.QuestID });
            Assert.Equal(PacketResultCode.SecretDungeonOpenFaildAlready, MetaTests.AwaitValue(() => completed));
            string refusal = Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupSecretDungeonAlreadyOpen);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>(), t => t.gameObject.activeInHierarchy && t.text == refusal);
        }

        /// <summary>The deck screen's start, pressed from the result screen's retry or next, and the new battle once it runs.</summary>
        static BattleScene StartFromTheDeckScreen()
        {
            PlayerSession.Run("press SelectBattleCharacterUI OnClickStartButton");
            return RunUntil(() => Singleton<BattleInfo>.Instance.IsActiveBattle ? UnityEngine.Object.FindObjectOfType<BattleScene>() : null);
        }

        /// <summary>A won battle played on auto and its result tapped through to the buttons.</summary>
        static void WinOnAuto(BattleScene scene)
        {
            AutoOn(scene);
            BattleResultUI result = RunUntil(() => Active<BattleResultUI>());
            RunUntil(() => { result.OnClickUI(); return Active<DungeonResultUI>(); });
            Assert.Equal(BattleInfo.BattleResultType.Win, Singleton<BattleInfo>.Instance.Result);
        }

        [Fact]
        public void AfterTheTutorialTheResultScreenRetriesGoesOnToTheNextDungeonAndBackToTheVillage()
        {
            StartPastTheFirstWorld("resulter");
            int leaves = 0;
            Singleton<GameRequest>.Instance.OnResLeaveDungeon += r => leaves++;
            WinOnAuto(EnterFromTheVillage("World01", 0));

            // Retry: the same dungeon again from its deck screen.
            PlayerSession.Run("press BattleResultUI OnClickRetryButton");
            WinOnAuto(StartFromTheDeckScreen());
            Assert.Equal(DungeonID.DungeonW01L01D01, Singleton<BattleInfo>.Instance.DungeonID);

            // Next: the world's next dungeon. Its clear reward comes in a chest, which a touch opens to the item won.
            PkResLeaveDungeon left = null;
            Singleton<GameRequest>.Instance.OnResLeaveDungeon += r => left = r;
            PlayerSession.Run("press BattleResultUI OnClickNextStageButton");
            AutoOn(StartFromTheDeckScreen());
            BattleResultUI result = RunUntil(() => Active<BattleResultUI>());
            RunUntil(() => { result.OnClickUI(); return Active<BattleResultRewardItemUI>(); });
            PlayerSession.Run("press BattleResultRewardItemUI OnTouchUI");
            var item = RunUntil(() => Active<CommonEquipInfoUI>());
            var data = Singleton<GameData>.Instance;
            string name = data.GetString(data.GetEquipmentData((EquipmentID)left.ClearRewardInfo.ItemId).Name);
            Assert.NotEqual("", name);
            Assert.Equal(name + " (" + data.GetString(StringID.UiCommonItemNormal) + ")", item.GetComponentsInChildren<UnityEngine.UI.Text>().First(t => t.name == "itemName").text);
            PlayerSession.Run("press CommonEquipInfoUI OnClickCloseButton");
            RunUntil(() => Active<DungeonResultUI>());
            Assert.Equal(DungeonID.DungeonW01L01D02, Singleton<BattleInfo>.Instance.DungeonID);
            Assert.Equal(3, leaves);

            PlayerSession.Run("press BattleResultUI OnClickGoToVillageButton");
            RunUntil(() => SceneManager.GetActiveScene().name == SceneName.VillageScene.ToString() && PlayerSession.Found("VillageUI") ? "" : null);
            Assert.Null(UnityEngine.Object.FindObjectOfType<BattleScene>());
        }
    }
}
