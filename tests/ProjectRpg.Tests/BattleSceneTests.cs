using System;
using System.Linq;
using GameLogic;
using Protocol;
using GameServer;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace ProjectRpg.Tests
{
    /// <summary>A dungeon battle as the game plays it: entered through the server stand-in, loaded into BattleScene, reported back.</summary>
    [Collection("GameServer")]
    public sealed class BattleSceneTests : IDisposable
    {
        const int FrameCap = 20000;

        public BattleSceneTests(GameServerFixture server)
        {
            EngineLoop.Reset();
            EngineLoop.FixedStep = 0.1f;
            // The scenes the battle loads: the battle scene's root and the dungeon maps, each a BattleResource.
            for (int i = 0; i <= (int)SceneName.PrologueScene; i++)
                SceneTable.Add(((SceneName)i).ToString(), (SceneName)i == SceneName.BattleScene ? typeof(BattleScene) : null);
            SceneTable.Add("Map_W01", typeof(BattleResource));
            SceneTable.Add("Mon_SlimeBoss", typeof(BattleResource));
        }

        public void Dispose()
        {
            EngineLoop.FixedStep = 0f;
            EngineLoop.Reset();
        }

        /// <summary>Game data, the managers InitScene starts, a new player logged in, and the dungeon entered as the village does.</summary>
        static PkResEnterDungeon LogInAndEnter(string account, DungeonID dungeonID)
        {
            TableDataTests.InitializedGameData();
            ResourceLoader.InstantiatePrefab(typeof(UIManager).Name);
            Singleton<TimeScaleManager>.Instance.Initialize();
            Singleton<NetEventErrorHandler>.Instance.Initialize();
            Singleton<Indicator>.Instance.Initialize();
            Singleton<GameOptionInfo>.Instance.Initialize();
            Singleton<LocalizationFontManager>.Instance.Initialize();
            Singleton<TooltipManager>.Instance.Initialize();
            Singleton<PlatformManager>.Instance.Init();
            Singleton<PlayerInfo>.Instance.Initialzie();
            Singleton<VillageInfoManager>.Instance.Initialize();
            Singleton<ScenarioManager>.Instance.InitializeAsync();

            var request = Singleton<GameRequest>.Instance;
            var accounts = new AccountController();
            PkResCreateAccount created = null;
            PkResLogin login = null;
            PkResRegisterPlayer registered = null;
            PkResPlayerInfo info = null;
            PkResEnterDungeon entered = null;
            request.OnResCreateAccount += r => created = r;
            request.OnResLogin += r => login = r;
            request.OnResRegisterPlayer += r => registered = r;
            request.OnResEnterDungeon += r => entered = r;

            request.CreateAccountTest(new PkReqCreateAccount { AccountId = account, AccountKey = account + "-key" });
            GameServerTests.Await(() => created);
            request.Login(new PkReqLogin { Id = account, AccountKey = account + "-key" });
            Assert.Equal(PacketResultCode.Success, GameServerTests.Await(() => login).Result);
            request.RegisterPlayer(new PkReqRegisterPlayer { Nickname = account }, false);
            Assert.Equal(PacketResultCode.Success, GameServerTests.Await(() => registered).Result);
            // The new player's heroes go into the scenario deck, then the game takes in the player info.
            PkResPlayerInfo first = null;
            PkResUpdateDeck deckUpdated = null;
            Action<PkResPlayerInfo> onFirst = r => first = r;
            request.OnResPlayerInfo += onFirst;
            request.GetPlayerInfo(new PkReqPlayerInfo());
            GameServerTests.Await(() => first);
            request.OnResPlayerInfo -= onFirst;
            request.OnResUpdateDeck += r => deckUpdated = r;
            request.UpdateDeck(new PkReqUpdateDeck { DeckInfo = new PkDeckInfo { Type = (int)DeckType.Scenario, Slot1 = first.CharacterList[0].Uid, Slot2 = first.CharacterList[1].Uid } });
            Assert.Equal(PacketResultCode.Success, GameServerTests.Await(() => deckUpdated).Result);
            Action<PkResPlayerInfo> onInfo = r => { accounts.OnResPlayerInfo(r); info = r; };
            request.OnResPlayerInfo += onInfo;
            request.GetPlayerInfo(new PkReqPlayerInfo());
            Assert.Equal(PacketResultCode.Success, GameServerTests.Await(() => info).Result);
            request.OnResPlayerInfo -= onInfo;

            // The replies the login sets off come first, as they do before the player reaches a dungeon.
            int idle = 0;
            RunUntil(() => (idle = request.IsWait ? 0 : idle + 1) >= 5 ? request : null);

            DungeonData dungeonData = Singleton<GameData>.Instance.GetDungeonData(dungeonID);
            Singleton<BattleInfo>.Instance.SelectNormalBattle(dungeonData);
            BattleStarter.ReqBattleStart(dungeonID);
            Assert.Equal(PacketResultCode.Success, GameServerTests.Await(() => entered).Result);
            return entered;
        }

        /// <summary>What the village does with the entry: the battle info, then the battle scene's loading.</summary>
        static BattleScene LoadBattle(PkResEnterDungeon entered)
        {
            Singleton<BattleInfo>.Instance.SetDungeonInfo(entered);
            Singleton<LoadingManager>.Instance.StartBattleSceneLoading(Singleton<BattleInfo>.Instance.GetDungeonResourceName());
            BattleScene scene = RunUntil(() => UnityEngine.Object.FindObjectOfType<BattleScene>());
            RunUntil(() => Singleton<BattleInfo>.Instance.IsActiveBattle ? scene : null);
            return scene;
        }

        static T RunUntil<T>(Func<T> done) where T : class
        {
            for (int frame = 0; frame < FrameCap; frame++)
            {
                T result = done();
                if (result != null)
                    return result;
                EngineLoop.RunFrame();
                System.Threading.Thread.Sleep(0);
            }
            throw new Xunit.Sdk.XunitException("not done after " + FrameCap + " frames");
        }

        static T Active<T>(Func<T, bool> which = null) where T : Component
        {
            return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy && (which == null || which(c)));
        }

        static bool Mark(Component ui, string name)
        {
            return ui.GetComponentsInChildren<Transform>(true).Single(t => t.name == name).gameObject.activeInHierarchy;
        }

        /// <summary>A player's turn played by hand: the skill pressed on the skill bar, then an enemy tapped.</summary>
        static SkillID PlayTurnByHand(int slotIndex)
        {
            BattleSkillSlotUI slot = RunUntil(() => Active<BattleSkillSlotUI>(s => s.SlotIndex >= 0 && s.IsSelectable));
            slot = Active<BattleSkillSlotUI>(s => s.SlotIndex == slotIndex && s.IsSelectable) ?? slot;
            slot.OnPointerDown(new PointerEventData(EventSystem.current));
            slot.OnPointerUp(new PointerEventData(EventSystem.current));
            Active<BattleObjectComponent>(o => o.IsEnemy && !o.IsDead).OnTapped(null, EventArgs.Empty);
            return slot.SkillID;
        }

        [Fact]
        public void ADungeonBattleIsWonAndTheServersRewardsAreShown()
        {
            PkResEnterDungeon entered = LogInAndEnter("winner" + Guid.NewGuid().ToString("N"), DungeonID.DungeonW01L01D01);
            PkResLeaveDungeon left = null;
            Singleton<GameRequest>.Instance.OnResLeaveDungeon += r => left = r;
            BattleScene scene = LoadBattle(entered);
            Assert.Equal("Map_W01", SceneManager.GetActiveScene().name);
            Assert.False(scene.IsAIAuto);

            // The first hero's second skill by hand; it is cooling down when that hero's turn comes again.
            SkillID chosen = PlayTurnByHand(1);
            Assert.Contains(chosen, new[] { SkillID.KnightCrossCut, SkillID.MageMeteor });
            BattleSkillSlotUI cooling = null;
            for (int turn = 0; turn < 10 && cooling == null; turn++)
            {
                RunUntil(() => Active<BattleSkillSlotUI>(s => s.SlotIndex >= 0 && s.IsSelectable));
                cooling = Active<BattleSkillSlotUI>(s => s.SkillID == chosen);
                PlayTurnByHand(0);
            }
            Assert.NotNull(cooling);
            Assert.False(cooling.IsSelectable);
            Assert.True(cooling.CoolTime > 0);

            // The rest plays itself.
            Active<BattleOptionMenuUI>().OnClickAutoBattleButton();
            Assert.True(scene.IsAIAuto);
            RunUntil(() => left);

            Assert.Equal(PacketResultCode.Success, left.Result);
            Assert.Equal(BattleInfo.BattleResultType.Win, Singleton<BattleInfo>.Instance.Result);
            Assert.Equal(4, Singleton<BattleInfo>.Instance.KillCount);
            Assert.Equal(100 + 10 * 4, left.RewardGold);
            BattleResultUI result = RunUntil(() => Active<BattleResultUI>());
            Assert.True(Mark(result, "victoryMark"));
            Assert.Equal(GameState.StartGold + left.RewardGold, Singleton<PlayerInfo>.Instance.Gold);
        }

        [Fact]
        public void AGivenUpBattleIsReportedLostAndTheDefeatResultLeadsBack()
        {
            PkResEnterDungeon entered = LogInAndEnter("loser" + Guid.NewGuid().ToString("N"), DungeonID.DungeonW01L01D02);
            PkResLeaveDungeon left = null;
            Singleton<GameRequest>.Instance.OnResLeaveDungeon += r => left = r;
            LoadBattle(entered);
            RunUntil(() => Active<BattleSkillSlotUI>(s => s.SlotIndex >= 0 && s.IsSelectable));

            // Option button, give up, and the confirmation's OK.
            Active<BattleOptionMenuUI>().OnClickOptionButton();
            RunUntil(() => Active<BattleOptionPopupUI>()).OnClickGiveUpButton();
            RunUntil(() => Active<SystemDialog>()).OnClickOkButton();
            RunUntil(() => left);

            Assert.Equal(PacketResultCode.Success, left.Result);
            Assert.Equal(BattleInfo.BattleResultType.Defeat, Singleton<BattleInfo>.Instance.Result);
            Assert.Equal(0, left.RewardGold);
            // The server counted no clear: no gold, no cleared dungeon.
            PkResPlayerInfo info = null;
            Singleton<GameRequest>.Instance.OnResPlayerInfo += r => info = r;
            RunUntil(() => Singleton<GameRequest>.Instance.GetPlayerInfo(new PkReqPlayerInfo()) ? "" : null);
            GameServerTests.Await(() => info);
            Assert.Equal(0, info.LastClearDungeon);
            Assert.Equal(GameState.StartGold, info.PlayerInfo.Gold);
            // The defeat result; a player still in the basic tutorial is taken back to the village from it.
            BattleResultUI result = RunUntil(() => Active<BattleResultUI>());
            Assert.True(Mark(result, "defeatMark"));
            Assert.False(Mark(result, "victoryMark"));
            Assert.True(Singleton<ScenarioManager>.Instance.IsCurrentBasicTutorial);
            RunUntil(() =>
            {
                if (!Singleton<LoadingManager>.Instance.IsWorking) result.OnClickUI();
                return SceneManager.GetActiveScene().name == SceneName.VillageScene.ToString() ? "" : null;
            });
            Assert.Null(UnityEngine.Object.FindObjectOfType<BattleScene>());
        }
    }
}
