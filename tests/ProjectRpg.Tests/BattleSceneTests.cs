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
    /// <summary>A dungeon battle as the game plays it from the start: the world map, the deck screen, BattleScene, the server stand-in's result.</summary>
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

        /// <summary>The game started for the account (see PlayerSession.StartGame), then from the village to a battle as the
        /// user goes: the battle button, the world, the dungeon's spot, its info's start and the deck screen's start.</summary>
        internal static BattleScene EnterFromTheVillage(string world, int spot)
        {
            PlayerSession.Run("press VillageUI OnClickBattleStartButton");
            PlayerSession.Run("press " + world + " OnClickWorld");
            // Once the first world's first level is cleared, the world map plays the set drop tutorial: its message tapped away.
            if (Singleton<ScenarioManager>.Instance.ActiveContentTutorialID == ContentTutorialID.EquipmentSetDropStage)
            {
                PlayerSession.Until(() => PlayerSession.Found("ScenarioMessageBoxUI"));
                PlayerSession.Run("press ScenarioTouchGuideUI OnClickButton");
                PlayerSession.Until(() => Singleton<ScenarioManager>.Instance.ActiveContentTutorialID == ContentTutorialID.None);
            }
            PlayerSession.Run("press DungeonSpot(Clone)#" + spot + " OnSelectDungeon");
            PlayerSession.Run("press WorldMapSelectDungeonInfoUI OnSelectBattle");
            PlayerSession.Run("press SelectBattleCharacterUI OnClickStartButton");
            BattleScene scene = RunUntil(() => UnityEngine.Object.FindObjectOfType<BattleScene>());
            return RunUntil(() => Singleton<BattleInfo>.Instance.IsActiveBattle ? scene : null);
        }

        /// <summary>The option menu's auto button, pressed until the battle plays itself (the game keeps the choice).</summary>
        internal static void AutoOn(BattleScene scene)
        {
            for (int press = 0; press < 2 && !scene.IsAIAuto; press++)
                PlayerSession.Run("press BattleOptionMenuUI OnClickAutoBattleButton");
            Assert.True(scene.IsAIAuto);
        }

        /// <summary>The start's name for an active object: NAME#N, the Nth of that name as the start counts them.</summary>
        internal static string Named(Component c)
        {
            var named = UnityEngine.Object.FindObjectsOfType<Component>().Where(o => o.gameObject.activeInHierarchy && o.gameObject.name == c.gameObject.name);
            return c.gameObject.name + "#" + named.Select(o => o.gameObject).Distinct().ToList().IndexOf(c.gameObject);
        }

        internal static T RunUntil<T>(Func<T> done) where T : class
        {
            // a battle is counted in frames, a server's answer in time: a loaded machine answers late (see PlayerSession.RunFrame)
            var clock = System.Diagnostics.Stopwatch.StartNew();
            for (int frame = 0; frame < FrameCap || clock.Elapsed < TimeSpan.FromSeconds(30); frame++)
            {
                T result = done();
                if (result != null)
                    return result;
                PlayerSession.RunFrame();
                System.Threading.Thread.Sleep(0);
            }
            throw new Xunit.Sdk.XunitException("not done after " + FrameCap + " frames and 30 s" + PlayerSession.OnScreen());
        }

        internal static T Active<T>(Func<T, bool> which = null) where T : Component
        {
            return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy && (which == null || which(c)));
        }

        internal static bool Mark(Component ui, string name)
        {
            return ui.GetComponentsInChildren<Transform>(true).Single(t => t.name == name).gameObject.activeInHierarchy;
        }

        /// <summary>A player's turn played by hand: a skill of the skill bar pointed at, then a living enemy tapped.</summary>
        static SkillID PlayTurnByHand(int slotIndex)
        {
            RunUntil(() => Active<BattleSkillSlotUI>(s => s.SlotIndex >= 0 && s.IsSelectable));
            BattleSkillSlotUI slot = Active<BattleSkillSlotUI>(s => s.SlotIndex == slotIndex && s.IsSelectable) ?? Active<BattleSkillSlotUI>(s => s.SlotIndex == 0);
            PlayerSession.Run("pointer " + Named(slot));
            PlayerSession.Run("tap " + Named(Active<TouchScript.Gestures.TapGesture>(g => g.GetComponent<BattleObjectComponent>().IsEnemy && !g.GetComponent<BattleObjectComponent>().IsDead)));
            return slot.SkillID;
        }

        [Fact]
        public void ADungeonOfTheWorldMapIsPlayedByHandThenOnAutoToTheTablesRewards()
        {
            PlayerSession.StartGame("battler", "Battler");
            int ap = Singleton<PlayerInfo>.Instance.ActionPoint;
            BattleScene scene = EnterFromTheVillage("World01", 0);
            Assert.Equal(DungeonID.DungeonW01L01D01, Singleton<BattleInfo>.Instance.DungeonID);
            Assert.Equal("Map_W01", SceneManager.GetActiveScene().name);
            Assert.Equal(ap - 3, Singleton<PlayerInfo>.Instance.ActionPoint);
            Assert.False(scene.IsAIAuto);
            PkResLeaveDungeon left = null;
            Singleton<GameRequest>.Instance.OnResLeaveDungeon += r => left = r;

            // The first hero's second skill by hand; it is cooling down when that hero's turn comes again.
            SkillID chosen = PlayTurnByHand(1);
            Assert.Contains(chosen, new[] { SkillID.KnightCrossCut, SkillID.MageMeteor });
            // The hit shows its damage number on the HUD layer.
            BattleLabelUI damage = RunUntil(() => Active<BattleLabelUI>(l => l.GetType() == typeof(BattleLabelUI)));
            Assert.Equal("HudLayer", damage.transform.parent.name);
            Assert.True(int.Parse(damage.GetComponentsInChildren<UnityEngine.UI.Text>().Single(t => t.name == "Text").text) > 0);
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

            // The rest plays itself; the server pays the dungeon's row.
            PlayerSession.Run("press BattleOptionMenuUI OnClickAutoBattleButton");
            Assert.True(scene.IsAIAuto);
            RunUntil(() => left);
            Assert.Equal(PacketResultCode.Success, left.Result);
            Assert.Equal(BattleInfo.BattleResultType.Win, Singleton<BattleInfo>.Instance.Result);
            Assert.Equal(100, left.RewardGold);
            Assert.Equal(10, left.RewardPlayerExp);
            Assert.Equal(20, left.RewardCharacterExp);
            Assert.True(left.IsBestClearTime);
            BattleResultUI result = RunUntil(() => Active<BattleResultUI>());
            Assert.True(Mark(result, "victoryMark"));
            Assert.Equal("100", result.GetComponentsInChildren<UnityEngine.UI.Text>(true).Single(t => t.name == "rewardGold").text);
            Assert.Equal(GameState.StartGold + 100, Singleton<PlayerInfo>.Instance.Gold);
        }

        [Fact]
        public void AGivenUpBattleIsReportedLostAndTheDefeatResultLeadsBack()
        {
            PlayerSession.StartGame("quitter", "Quitter");
            PkResLeaveDungeon left = null;
            Singleton<GameRequest>.Instance.OnResLeaveDungeon += r => left = r;
            EnterFromTheVillage("World01", 0);
            RunUntil(() => Active<BattleSkillSlotUI>(s => s.SlotIndex >= 0 && s.IsSelectable));

            // Option button, give up, and the confirmation's OK.
            PlayerSession.Run("press BattleOptionMenuUI OnClickOptionButton");
            PlayerSession.Run("press BattleOptionPopupUI OnClickGiveUpButton");
            PlayerSession.Run("press SystemDialog OnClickOkButton");
            RunUntil(() => left);

            Assert.Equal(PacketResultCode.Success, left.Result);
            Assert.Equal(BattleInfo.BattleResultType.Defeat, Singleton<BattleInfo>.Instance.Result);
            Assert.Equal(0, left.RewardGold);
            Assert.Equal(GameState.StartGold, Singleton<PlayerInfo>.Instance.Gold);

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
