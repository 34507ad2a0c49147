using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace ProjectRpg.Tests
{
    /// <summary>The start as the example runs it: the title, the touch, the platform sign-in, the login and the village.</summary>
    [Collection("GameServer")]
    public sealed class StartTests : IDisposable
    {
        const string AccountSetting = "PROJECTRPG_TEST_ACCOUNT";

        public StartTests(GameServerFixture server)
        {
            EngineLoop.Reset();
            EngineLoop.FixedStep = 1f / 30f;
            global::Program.FillSceneTable();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            EngineLoop.FixedStep = 0f;
            Environment.SetEnvironmentVariable(AccountSetting, null);
        }

        static T Active<T>(string name = null) where T : Component
        {
            return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => (name == null || c.gameObject.name == name) && c.gameObject.activeInHierarchy);
        }

        static void Click(string name)
        {
            GameServerTests.Await(() => Active<Button>(name)).onClick.Invoke();
        }

        /// <summary>Loads the start scene and touches the title once it takes a touch.</summary>
        static void StartAndTouchTitle()
        {
            SceneManager.LoadSceneNow(SceneName.InitScene.ToString());
            Click("TouchArea");
        }

        [Fact]
        public void FirstStartSignsInRegistersAndReachesTheVillage()
        {
            // The platform's account is new to the game's server: the login makes it, and with no player on it
            // the start asks for a nickname.
            PlayerSession.StartGame("starter", "Starter");
            Assert.NotEqual(0L, Singleton<GameRequest>.Instance.AccountUid);
            var player = Singleton<PlayerInfo>.Instance;
            Assert.Equal("Starter", player.Nickname);
            Assert.Equal(1, player.Level);
            Assert.Equal(GameServer.GameState.StartGold, player.Gold);
            Assert.Equal("starter", player.AccountID);
            // The village's main screen shows the name.
            Assert.Contains(GameServerTests.Await(() => Active<VillageUI>()).GetComponentsInChildren<Text>(), t => t.text == "Starter");
        }

        [Fact]
        public void TheLoadingScreenIntoTheVillageShowsALoadingImage()
        {
            // the start loads the loading images under the title; without them the screen logs an error and shows none
            Environment.SetEnvironmentVariable(AccountSetting, "loadingviewer");
            StartAndTouchTitle();
            PlayerSession.Run("click InputButton");
            PlayerSession.Run("keys LoadingViewer");
            PlayerSession.Run("click EnterButton");
            var image = typeof(LoadingUI).GetField("m_loadingImage", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            PlayerSession.Until(() => ((RawImage)image.GetValue(UIManager.Instance.LoadingUI)).texture != null);
        }

        [Fact]
        public void TheCharacterBoxOpensFromTheVillageWithoutAnExceptionItsDeepestWidgetsFilled()
        {
            PlayerSession.StartGame("boxopener", "BoxOpener");
            var exceptions = new System.Collections.Generic.List<string>();
            Application.RegisterLogCallback((text, stack, type) => { if (type == LogType.Exception) lock (exceptions) exceptions.Add(text); });
            CharacterBoxUI.CharacterBoxUI box;
            try
            {
                PlayerSession.Run("press VillageUI OnClickCharacterBoxButton");
                box = GameServerTests.Await(() => Active<CharacterBoxUI.CharacterBoxUI>());
            }
            finally
            {
                Application.RegisterLogCallback(null);
            }
            Assert.Empty(exceptions);
            // the rank icons sit five and more holders down the box's prefab
            var image = typeof(RankIconUI).GetField("m_rankImage", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            var icons = box.GetComponentsInChildren<RankIconUI>(true);
            Assert.NotEmpty(icons);
            Assert.All(icons, icon => Assert.NotNull(image.GetValue(icon)));
        }

        [Fact]
        public void AHerosBoardOpenOnTheChatsLayerIsFoundThereWhenOpenedAgain()
        {
            // a hero's info shown from the chat opens its board on the chat's layer; opened again, that board stays
            PlayerSession.StartGame("boardreader", "BoardReader");
            CharacterData knight = Singleton<GameData>.Instance.GetCharacterData(ChrID.HeroKnight);
            UIManager.Instance.OpenCharacterBoardUI(knight, 0, UILayer.ChattingLayer);
            var board = GameServerTests.Await(() => Active<CharacterBoardUI>());
            UIManager.Instance.OpenCharacterBoardUI(knight, 0, UILayer.ChattingLayer);
            Assert.Same(board, UIManager.Instance.GetOpenedUI<CharacterBoardUI>(UILayer.ChattingLayer));
        }

        [Fact]
        public void AnAcceptedQuestIsListedWithItsOwnListsItem()
        {
            PlayerSession.StartGame("questtaker", "QuestTaker");
            PlayerSession.Run("press VillageUI OnClickQuestButton");
            PlayerSession.Run("press QuestListBoxUI OnClickItem");
            int quest = GameServerTests.Await(() => Active<QuestUI>()).QuestID;
            PlayerSession.Run("press QuestUI OnClickAccept");
            PlayerSession.Settle();
            Assert.Equal(ClientQuestState.Accept, Singleton<QuestController>.Instance.GetQuestInfo(quest).State);
            // the list's item prefab is its own, not another list's item of the same field name from the pool
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<QuestListBoxUI>(), item => item.QuestInfo.ID == quest && item.gameObject.activeInHierarchy);
        }

        [Fact]
        public void TheVillageStandsWithItsBuildingsSignboardsAndProjectorAndABuildingOpensItsScreen()
        {
            PlayerSession.StartGame("villagewalker", "VillageWalker");
            var buildings = Singleton<GameData>.Instance.BuildingDataList.Select(b => b.ID).ToArray();
            Assert.All(buildings, id => Assert.True(PlayerSession.Found(id.ToString())));
            Assert.Equal(buildings.Length, UnityEngine.Object.FindObjectsOfType<VillageSignboardUI>().Length);
            // the light projector's camera renders into the texture the scene gives it
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<ProjectorCamera>().GetComponent<Camera>().targetTexture);
            PlayerSession.Run("press VillageHeroSummonSquare Select");
            GameServerTests.Await(() => Active<SummonHeroUI>());
        }

        [Fact]
        public void AClickPressesTheImmediateModeButtonOfThatLabelOnce()
        {
            SceneManager.LoadSceneNow("TestRotation");
            EngineLoop.RunFrame();
            Assert.Contains("X : 3", GUI.Labels);
            Assert.True(global::Program.Run("click X"));
            EngineLoop.RunFrame();
            EngineLoop.RunFrame();
            Assert.Contains("X : -1", GUI.Labels);
            Assert.Contains("Y : 5", GUI.Labels);
        }

        [Fact]
        public void WithoutTheServerTheStartShowsTheRetryDialog()
        {
            string address = BuildConfig.inst.ipConfig;
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            try
            {
                BuildConfig.inst.ipConfig = "127.0.0.1:" + closedPort;
                StartAndTouchTitle();

                // No answer at all: the network error handler offers to send the request again.
                var dialog = GameServerTests.Await(() => Active<SystemDialog>());
                string retry = Singleton<SystemStringDataBox>.Instance.GetString(SystemStringID.SystemMessageAlertRequestRepeat);
                Assert.False(string.IsNullOrEmpty(retry));
                Assert.Contains(dialog.GetComponentsInChildren<Text>(), t => t.text == retry + "(0)");
                Assert.Equal(SceneName.InitScene.ToString(), SceneManager.GetActiveScene().name);
            }
            finally
            {
                BuildConfig.inst.ipConfig = address;
            }
        }
    }
}
