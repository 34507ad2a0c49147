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
            EngineLoop.FixedStep = 0f;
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

        /// <summary>Taps the battle result on until its dungeon result panel shows, and returns the result screen.</summary>
        static DungeonResultUI DungeonResult()
        {
            var result = BattleSceneTests.RunUntil(() => BattleSceneTests.Active<BattleResultUI>());
            var panel = Field<DungeonResultUI>(result, "m_dungeonResultUI");
            BattleSceneTests.RunUntil(() =>
            {
                if (!panel.gameObject.activeInHierarchy) PlayerSession.Run("press BattleResultUI OnClickUI");
                return panel.gameObject.activeInHierarchy ? panel : null;
            });
            return panel;
        }

        /// <summary>A battle played on auto (the game keeps the choice) to its result.</summary>
        static void PlayOnAuto()
        {
            var scene = BattleSceneTests.RunUntil(() => Singleton<BattleInfo>.Instance.IsActiveBattle ? UnityEngine.Object.FindObjectOfType<BattleScene>() : null);
            BattleSceneTests.AutoOn(scene);
            BattleSceneTests.RunUntil(() => BattleSceneTests.Active<BattleResultUI>());
        }

        /// <summary>Taps the result and its notices on until the game is back in the village.</summary>
        static void TapUntilTheVillage()
        {
            BattleSceneTests.RunUntil(() =>
            {
                string screen = new[] { "WorldClearRewardNoticeUI", "BattleResultUI" }.FirstOrDefault(PlayerSession.Found);
                if (screen != null) PlayerSession.Run("press " + screen + " OnClickUI");
                return PlayerSession.Found("VillageUI") && !Singleton<LoadingManager>.Instance.IsWorking ? "" : null;
            });
            Settle();
        }

        [Fact]
        public void StoryWinsOpenTheDimensionGateWhoseDevilDungeonIsPlayedAndKept()
        {
            EngineLoop.FixedStep = 0.1f;
            PlayerSession.StartGame("villagegatekeeper", "Gatekeeper");
            // Out of the tutorial (a battle in it goes back to the village), and past the village's first popups.
            PlayerSession.Run("press BasicTutorialSkipUI OnClickSkipButton");
            PlayerSession.Run("click ButtonYes");
            foreach (string popup in new[] { "LoginRewardUI", "EventPopupUI05" })
            {
                Settle();
                if (PlayerSession.Found(popup)) PlayerSession.Run("press " + popup + " DestroyUI");
            }
            // The gate waits for the story dungeon that the constants name.
            var opener = (DungeonID)Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.GateOfDimensionUnlockTime);
            Assert.Equal((DungeonID.DungeonW01L01D02, opener), (opener, (DungeonID)Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.TrialCaveUnlockTime)));
            PlayerSession.Run("press VillageUI OnClickBattleStartButton");
            // Tapped while locked, it tells what opens it.
            PlayerSession.Run("press TotalWorldMapUI OnClickDimentionGateButton");
            Assert.False(PlayerSession.Found("DimensionGateUI"));
            string locked = Singleton<GameData>.Instance.GetString(StringID.AchievementContentText02);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>(), t => t.gameObject.activeInHierarchy && t.text == locked && locked != "");

            // A story win offers the next stage, at its cost, and a retry.
            PlayerSession.Run("press World01 OnClickWorld");
            PlayerSession.Run("press DungeonSpot(Clone)#0 OnSelectDungeon");
            PlayerSession.Run("press WorldMapSelectDungeonInfoUI OnSelectBattle");
            PlayerSession.Run("press SelectBattleCharacterUI OnClickStartButton");
            PlayOnAuto();
            var result = DungeonResult();
            var story = Field<DungeonResultUI.ScenarioWorldResultPanel>(result, "m_scenarioWorldResultPanel");
            Assert.True(story.IsActive);
            Assert.True(story.NextStageButton.interactable && story.RetryButton.interactable);
            var battle = Singleton<BattleInfo>.Instance;
            Assert.Equal((battle.GetNeedActionPointForBattle(opener).ToString(), battle.GetNeedActionPointForBattle(DungeonID.DungeonW01L01D01).ToString()), (story.NextStageConsumeApText.text, story.RetryConsumeApText.text));
            // The next stage is the gate's story dungeon.
            PlayerSession.Run("press BattleResultUI OnClickNextStageButton");
            PlayerSession.Run("press SelectBattleCharacterUI OnClickStartButton");
            PlayOnAuto();
            Assert.Equal(opener, battle.DungeonID);
            // The world's last dungeon: its clear reward's notice, then the next world's opening sends the player to the village.
            TapUntilTheVillage();

            // Now the gate opens on today's dungeons, and its devil tab's dungeon is played.
            PlayerSession.Run("press VillageUI OnClickBattleStartButton");
            PlayerSession.Run("press TotalWorldMapUI OnClickDimentionGateButton");
            Until(() => Worlds.DimensionWorld.ActivatedDayOfWeekWorldIDs.Contains(WorldID.AlldayWorld));
            Assert.True(Worlds.DimensionWorld.DayOfWeekRemainTime > TimeSpan.Zero);
            PlayerSession.Run("click DevilToggle");
            // The tabs are one group: the day-of-week tab went off.
            Assert.False(UnityEngine.Object.FindObjectOfType<DimensionGateUI>().GetComponentsInChildren<UnityEngine.UI.Toggle>().Single(t => t.name == "DayOfWeekToggle").isOn);
            PlayerSession.Run("press DimensionDungeonListItemUI OnClickBattleButton");
            // Its party is empty at first: the start is refused until a hero is put in.
            PlayerSession.Run("press SelectBattleCharacterUI OnClickStartButton");
            var dialog = PlayerSession.Await(() => UnityEngine.Object.FindObjectsOfType<SystemDialog>().FirstOrDefault(d => d.gameObject.activeInHierarchy));
            Assert.Contains(dialog.GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text == Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupBattleSlotEmpty));
            PlayerSession.Run("click ButtonOk");
            // The list puts the highest level first: the story's mage, then its knight, who wins alone.
            PlayerSession.Run("press SelectBattleCharacterListItemUI#1 OnClickItem");
            PlayerSession.Run("press SelectBattleCharacterUI OnClickStartButton");
            PlayOnAuto();
            result = DungeonResult();
            Assert.Equal(DungeonID.DugeonDevil0101, battle.DungeonID);
            // At the gate there is no next stage: a retry or a stop.
            var gate = Field<DungeonResultUI.DimensionGateResultPanel>(result, "m_dimensionGateResultPanel");
            Assert.False(Field<DungeonResultUI.ScenarioWorldResultPanel>(result, "m_scenarioWorldResultPanel").IsActive);
            Assert.True(gate.IsActive && gate.RetryButton.interactable && gate.StopButton.interactable);
            PlayerSession.Run("press BattleResultUI OnClickGoToVillageButton");
            TapUntilTheVillage();
            var devilWorld = Assert.Single(Worlds.DimensionWorld.GetDevilWorldInfoList());
            Assert.True(devilWorld.GetDungeonStateInfo(DungeonID.DugeonDevil0101).IsClear);

            // The server keeps the clear: the next start learns it.
            EngineLoop.FixedStep = 0f;
            EngineLoop.Reset();
            PlayerSession.StartGame("villagegatekeeper", "Gatekeeper");
            Assert.True(Worlds.DimensionWorld.GetDungeonStateInfo(devilWorld.WorldID, DungeonID.DugeonDevil0101).IsClear);
            Assert.Equal(DungeonID.DugeonDevil0101, Worlds.DimensionWorld.GetRecentPlayDungeonID(devilWorld.WorldID));
        }

        [Fact]
        public void HellgateOpensOnItsFirstClearAndKeepsIt()
        {
            Player player = Start("Hellwalker");
            // The server opens the hell gate once the last story dungeon is cleared.
            lock (GameServerHost.State) player.LastClearDungeon = (int)DungeonID.DungeonW08L03D01;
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

    }
}
