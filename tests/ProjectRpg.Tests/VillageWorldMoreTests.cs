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
    /// <summary>More village and world jobs: the dimension gate and its devil dungeon, the hell gate, the dungeon result, the town hall, the notice and signboard.</summary>
    [Collection("GameServer")]
    public sealed class VillageWorldMoreTests : IDisposable
    {
        public VillageWorldMoreTests(GameServerFixture server)
        {
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        static PlayerInfo Me { get { return Singleton<PlayerInfo>.Instance; } }
        static WorldInfoManager Worlds { get { return Singleton<WorldInfoManager>.Instance; } }

        /// <summary>Plays a dungeon to a win as the battle does: the entry sets the battle up, the battle ends won, then the server takes the clear.</summary>
        static PkResLeaveDungeon WinDungeon(DungeonID dungeonId)
        {
            var battle = Singleton<BattleInfo>.Instance;
            Action<PkResEnterDungeon> onEntered = r => { battle.SetDungeonInfo(r); battle.EndBattle(BattleInfo.BattleResultType.Win); };
            Singleton<GameRequest>.Instance.OnResEnterDungeon += onEntered;
            try { return VillageWorldTests.ClearDungeon(dungeonId); }
            finally { Singleton<GameRequest>.Instance.OnResEnterDungeon -= onEntered; }
        }

        /// <summary>Asks the server for the player info again and hands the world progress to the managers, as the login does.</summary>
        static PkResPlayerInfo Relogin()
        {
            PkResPlayerInfo info = null;
            Action<PkResPlayerInfo> onInfo = r => info = r;
            Singleton<GameRequest>.Instance.OnResPlayerInfo += onInfo;
            Singleton<GameRequest>.Instance.GetPlayerInfo(new PkReqPlayerInfo());
            Await(() => info);
            Singleton<GameRequest>.Instance.OnResPlayerInfo -= onInfo;
            return info;
        }

        [Fact]
        public void DimensionGateAsksForTodaysDungeonsAndPicksADevilDungeon()
        {
            Player player = Start("Gatekeeper");
            lock (GameServerHost.State)
                player.World.SecretDungeons.Add(new SecretDungeon { SecretDungeonId = (int)SecretDungeonID.SecretDungeonTwingkleFire, OwnerUid = 7, Nickname = "Finder", EndTime = DateTime.UtcNow.AddHours(1) });
            bool refreshed = false;
            Worlds.OnRefreshEventDungeonInfo += () => refreshed = true;
            var gate = UIManager.Instance.LoadUI<DimensionGateUI>();
            Assert.Same(gate, DimensionGateUI.Instance);
            // Opening the gate asks the server for today's special dungeons; the secret tab's badge shows their number.
            Until(() => refreshed);
            Settle();
            Assert.Contains(WorldID.AlldayWorld, Worlds.DimensionWorld.ActivatedDayOfWeekWorldIDs);
            Assert.True(Worlds.DimensionWorld.DayOfWeekRemainTime > TimeSpan.Zero);
            Assert.Equal(1, Worlds.DimensionWorld.SecretDungeonCount);
            Assert.Contains(gate.GetComponentsInChildren<UnityEngine.UI.Text>(true), text => text.name.StartsWith("secretDungeonCountText") && text.text == "1");

            // The player taps the devil tab and its dungeon's battle button.
            DungeonID picked = DungeonID.None;
            gate.OnActionSelectDungeon += id => picked = id;
            gate.OnChangedDevilToggle(true);
            var item = Assert.Single(UnityEngine.Object.FindObjectsOfType<DimensionDungeonListItemUI>());
            item.OnClickBattleButton();
            Assert.Equal(DungeonID.DugeonDevil0101, picked);

            gate.OnClickClose();
            Assert.Null(DimensionGateUI.Instance);
        }

        [Fact]
        public void DevilDungeonClearIsKeptAndComesBackAtLogin()
        {
            Start("Demonslayer");
            var devilWorld = Assert.Single(Worlds.DimensionWorld.GetDevilWorldInfoList());
            var dungeon = devilWorld.GetDungeonStateInfo(DungeonID.DugeonDevil0101);
            Assert.Equal(DungeonStateInfo.DungeonState.Battle, dungeon.State);
            Assert.False(dungeon.IsClear);

            WinDungeon(DungeonID.DugeonDevil0101);
            Assert.True(dungeon.IsClear);
            Assert.Equal(devilWorld.WorldID, Worlds.DimensionWorld.GetRecentPlayWorldID(WorldType.Devil));

            // The server keeps the clear: a new start learns it from the player info.
            var info = Relogin();
            var fresh = new DimensionWorldManager();
            fresh.Initialize();
            fresh.SetLastClearDevilWorlds(info.DevilDungeonList);
            Assert.True(fresh.GetDungeonStateInfo(devilWorld.WorldID, DungeonID.DugeonDevil0101).IsClear);
            Assert.Equal(DungeonID.DugeonDevil0101, fresh.GetRecentPlayDungeonID(devilWorld.WorldID));
        }

        [Fact]
        public void HellgateOpensOnItsFirstClearAndKeepsIt()
        {
            Start("Hellwalker");
            var hellgate = Worlds.HellGateWorld;
            Assert.False(hellgate.IsOpend);
            var dungeon = hellgate.GetFirstDungeonStateInfo();
            Assert.Equal(DungeonID.DungeonHellGate01, dungeon.DungeonID);
            Assert.Same(dungeon, Assert.Single(hellgate.GetDungeonStateInfoList(WorldID.HellGateWorld01)));

            WinDungeon(DungeonID.DungeonHellGate01);
            Assert.True(dungeon.IsClear);
            Assert.Equal(DungeonID.None, Worlds.GetNextPlayDungeonID(DungeonID.DungeonHellGate01));

            var info = Relogin();
            Assert.Equal((int)DungeonID.DungeonHellGate01, info.LastHellGateDungeonId);
            var fresh = new HellgateWorldManager();
            fresh.Initialize();
            fresh.SetLastClearHellgateDungeon(info.LastHellGateDungeonId);
            Assert.True(fresh.IsOpend);
            Assert.True(fresh.GetDungeonStateInfo(DungeonID.DungeonHellGate01).IsClear);
        }

        static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(owner);
        }

        [Fact]
        public void DungeonResultOffersTheNextStageAfterAStoryWinAndOnlyARetryAtTheGate()
        {
            Start("Veteran");
            var result = UIManager.Instance.LoadUI<DungeonResultUI>();
            var story = Field<DungeonResultUI.ScenarioWorldResultPanel>(result, "m_scenarioWorldResultPanel");
            var gate = Field<DungeonResultUI.DimensionGateResultPanel>(result, "m_dimensionGateResultPanel");

            WinDungeon(DungeonID.DungeonW01L01D01);
            result.SetupUI(false);
            Assert.True(story.IsActive);
            Assert.False(gate.IsActive);
            Assert.True(story.NextStageButton.interactable);
            Assert.True(story.RetryButton.interactable);
            var battle = Singleton<BattleInfo>.Instance;
            Assert.Equal(battle.GetNeedActionPointForBattle(DungeonID.DungeonW01L01D02).ToString(), story.NextStageConsumeApText.text);
            Assert.Equal(battle.GetNeedActionPointForBattle(DungeonID.DungeonW01L01D01).ToString(), story.RetryConsumeApText.text);

            // At the gate there is no next stage; a forced return to the village allows no retry.
            WinDungeon(DungeonID.DugeonDevil0101);
            result.SetupUI(true);
            Assert.False(story.IsActive);
            Assert.True(gate.IsActive);
            Assert.False(gate.RetryButton.interactable);
            Assert.False(gate.StopButton.interactable);
        }

        [Fact]
        public void TownHallTaxShowsTheStoredGoldAndItsCollection()
        {
            Player player = Start("Taxman");
            var village = Singleton<VillageInfoManager>.Instance;
            lock (GameServerHost.State)
            {
                player.Village.GoldStored = 400;
                player.Village.GoldStart = DateTime.UtcNow;
            }
            var tax = UIManager.Instance.LoadUI<VillageTownHallTaxUI>();
            var texts = tax.GetComponentsInChildren<UnityEngine.UI.Text>(true);
            int received = -1;
            village.OnActionRecvFreeChargeGold += n => received = n;
            village.ReqGetFreeChargeGold();
            Until(() => received >= 0);
            Assert.Equal(400, received);
            Assert.Contains(texts, text => text.text == "+400" && text.gameObject.activeSelf);
        }

        [Fact]
        public void TheVillageSignsItsBuildingsAndItsNoticeMenuShowsTheServerTime()
        {
            PlayerSession.StartGame("villageherald", "Herald");
            // The village scene puts a signboard naming it on the HUD for each building.
            var gameData = Singleton<GameData>.Instance;
            var names = UnityEngine.Object.FindObjectsOfType<VillageObjectComponent>().Select(building => gameData.GetString(gameData.GetBuildingData(building.BuildingID).Name));
            var signs = UnityEngine.Object.FindObjectsOfType<VillageSignboardUI>().Select(sign => sign.GetComponentsInChildren<UnityEngine.UI.Text>(true).Single().text);
            Assert.Equal(names.OrderBy(name => name), signs.OrderBy(name => name));
            Assert.DoesNotContain("", signs);

            var menu = UnityEngine.Object.FindObjectOfType<VillageNoticeMenuUI>();
            Assert.False(menu.IsOpenMenuPanel);
            Assert.Contains(menu.GetComponentsInChildren<UnityEngine.UI.Text>(true), text => text.text == string.Format("{0:tt hh:mm}", DateTime.UtcNow.Add(Me.BaseUtcOffset)));
            PlayerSession.Run("press VillageNoticeMenuUI OnClickUI");
            Assert.True(menu.IsOpenMenuPanel);
            // A tap outside the panel closes it.
            PlayerSession.Run("press VillageNoticeMenuUI OnClickPopupPanelUI");
            Assert.False(menu.IsOpenMenuPanel);
        }

        [Fact]
        public void RubySpringChargesHourlyAndTheGateAndCaveOpenAfterAStoryDungeon()
        {
            Start("Keeper");
            // The table gives the spring's time in hours; the village reads minutes from it.
            Assert.Equal(60, Singleton<VillageInfoManager>.Instance.GetRubySpringProduceTime());
            // The unlock constants name the story dungeon whose clear opens each.
            foreach (var unlock in new[] { FloatConstantID.GateOfDimensionUnlockTime, FloatConstantID.TrialCaveUnlockTime })
                Assert.NotNull(Worlds.ScenarioWorld.GetDungeonStateInfo((DungeonID)Singleton<GameData>.Instance.GetConstantValue(unlock)));
        }
    }
}
