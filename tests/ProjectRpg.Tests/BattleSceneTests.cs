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
            global::Program.FillSceneTable();
        }

        public void Dispose()
        {
            EngineLoop.FixedStep = 0f;
            EngineLoop.Reset();
        }

        /// <summary>A new player logged in as the start does, and the dungeon entered as the village does.</summary>
        static PkResEnterDungeon LogInAndEnter(string nickname, DungeonID dungeonID, out Player player)
        {
            ResourceLoader.InstantiatePrefab(typeof(UIManager).Name);
            player = PlayerSession.Start(nickname);

            PkResEnterDungeon entered = null;
            Action<PkResEnterDungeon> onEntered = r => entered = r;
            Singleton<GameRequest>.Instance.OnResEnterDungeon += onEntered;
            Singleton<BattleInfo>.Instance.SelectNormalBattle(Singleton<GameData>.Instance.GetDungeonData(dungeonID));
            BattleStarter.ReqBattleStart(dungeonID);
            Assert.Equal(PacketResultCode.Success, PlayerSession.Await(() => entered).Result);
            Singleton<GameRequest>.Instance.OnResEnterDungeon -= onEntered;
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
            Player player;
            PkResEnterDungeon entered = LogInAndEnter("Winner", DungeonID.DungeonW01L01D02, out player);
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

            // The rest plays itself, the boss stage on the boss's own map.
            Active<BattleOptionMenuUI>().OnClickAutoBattleButton();
            Assert.True(scene.IsAIAuto);
            RunUntil(() => left);
            Assert.Equal("Mon_SlimeBoss", SceneManager.GetActiveScene().name);

            Assert.Equal(PacketResultCode.Success, left.Result);
            Assert.Equal(BattleInfo.BattleResultType.Win, Singleton<BattleInfo>.Instance.Result);
            // The boss is the boss stage's clear condition: the slime beside it may be left standing.
            int kills = Singleton<BattleInfo>.Instance.KillCount;
            Assert.InRange(kills, 3, 4);
            Assert.Equal(100 + 10 * kills, left.RewardGold);
            lock (GameServerHost.State)
                Assert.Equal((int)DungeonID.DungeonW01L01D02, player.LastClearDungeon);
            BattleResultUI result = RunUntil(() => Active<BattleResultUI>());
            Assert.True(Mark(result, "victoryMark"));
            Assert.True(Singleton<PlayerInfo>.Instance.WorldClearRewardMgr.IsReceiveReward(DungeonID.DungeonW01L01D02));
            Assert.Equal(left.RewardGold.ToString(), result.GetComponentsInChildren<UnityEngine.UI.Text>(true).Single(t => t.name == "rewardGold").text);
            lock (GameServerHost.State)
            {
                Assert.True(player.Info.Gold >= GameState.StartGold + left.RewardGold);
                Assert.Equal(player.Info.Gold, Singleton<PlayerInfo>.Instance.Gold);
            }
        }

        [Fact]
        public void AGivenUpBattleIsReportedLostAndTheDefeatResultLeadsBack()
        {
            Player player;
            PkResEnterDungeon entered = LogInAndEnter("Loser", DungeonID.DungeonW01L01D02, out player);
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
            lock (GameServerHost.State)
            {
                Assert.Null(player.DungeonKey);
                Assert.Equal(0, player.LastClearDungeon);
                Assert.Equal(GameState.StartGold, player.Info.Gold);
            }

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
