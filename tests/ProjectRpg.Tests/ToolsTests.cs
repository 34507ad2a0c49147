/*
 * Drives two developer scenes against the shared game server: the request test scene, whose
 * buttons are pressed one by one while the test waits for each reply event, and the scenario tool,
 * started inside a project folder laid out under a temporary directory. Each instance gets its own
 * temporary directory, which the tests make current and Dispose deletes after restoring the
 * starting working directory and resetting the engine loop. Non-public fields of the scenes and
 * screens are read by name through reflection to check what they hold.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GameServer;
using Protocol;
using ScenarioTool;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace ProjectRpg.Tests
{
    /// <summary>The developer scenes of the start's scene table: the request test scene and the scenario tool.</summary>
    [Collection("GameServer")]
    public sealed class ToolsTests : IDisposable
    {
        /// <summary>
        /// Captured at construction so Dispose can undo the SetCurrentDirectory calls both tests
        /// make.
        /// </summary>
        readonly string m_workDir = Directory.GetCurrentDirectory();
        /// <summary>
        /// The Guid's "N" format gives 32 hex digits with no dashes, so each instance's directory
        /// name is unique.
        /// </summary>
        readonly string m_temp = Path.Combine(Path.GetTempPath(), "tools-" + Guid.NewGuid().ToString("N"));

        public ToolsTests(GameServerFixture server)
        {
            EngineLoop.Reset();
            global::Program.FillSceneTable();
        }

        public void Dispose()
        {
            // The tests leave the current directory inside m_temp, so it is restored first and the
            // temporary tree is no longer current when it is deleted.
            Directory.SetCurrentDirectory(m_workDir);
            EngineLoop.Reset();
            if (Directory.Exists(m_temp)) Directory.Delete(m_temp, true);
        }

        /// <summary>
        /// Throws a NullReferenceException when no such field exists, since GetField then returns
        /// null; private fields declared only on a base class are not found this way.
        /// </summary>
        static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        /// <summary>
        /// Subscribes before sending so a reply raised while send runs is not missed; the same
        /// onReply delegate is removed in finally, even if send or the wait throws.
        /// </summary>
        static T Await<T>(Action<Action<T>> subscribe, Action<Action<T>> unsubscribe, Action send) where T : class
        {
            T reply = null;
            Action<T> onReply = r => reply = r;
            subscribe(onReply);
            try
            {
                send();
                // The reply is null until the event fires, and PlayerSession.Await is given the
                // captured value to wait on.
                return PlayerSession.Await(() => reply);
            }
            finally { unsubscribe(onReply); }
        }

        /// <summary>A list screen's rows: the items under its scroll view's content.</summary>
        static T[] Rows<T>(Component list) where T : Component
        {
            return Field<ScrollRect>(list, "m_scrollRect").content.GetComponentsInChildren<T>();
        }

        [Fact]
        public void TestSceneButtonsMakeAnAccountAndPlayADungeonThroughTheServer()
        {
            // The test scene writes account.txt relative to the current directory, so it lands in
            // the temporary directory and is read back below.
            Directory.CreateDirectory(m_temp);
            Directory.SetCurrentDirectory(m_temp);
            SceneManager.LoadSceneNow("TestScene");
            PlayerSession.Run("type DungeonInputField 110101");
            var scene = UnityEngine.Object.FindObjectOfType<TorvaTo.TestScene>();
            var request = Singleton<GameRequest>.Instance;

            var created = Await<PkResCreateAccount>(a => request.OnResCreateAccount += a, a => request.OnResCreateAccount -= a, () => PlayerSession.Run("press TestScene OnClickCreateAccount"));
            // The file must hold exactly two lines: the account id, then the key.
            Assert.Equal(new[] { created.AccountId, created.AccountKey }, File.ReadAllLines("account.txt"));
            var login = Await<PkResLogin>(a => request.OnResLogin += a, a => request.OnResLogin -= a, () => PlayerSession.Run("press TestScene OnClickLogin"));
            Assert.Equal(PacketResultCode.Success, login.Result);
            // The scene keeps the uid from the login reply, which the later requests depend on.
            Assert.Equal(login.Uid, Field<long>(scene, "m_uid"));
            Assert.Equal(PacketResultCode.Success, Await<PkResRegisterPlayer>(a => request.OnResRegisterPlayer += a, a => request.OnResRegisterPlayer -= a, () => PlayerSession.Run("press TestScene OnClickRegisterPlayer")).Result);

            // the player info fills the deck fields with the first deck, which the dungeon entry sends back
            var info = Await<PkResPlayerInfo>(a => request.OnResPlayerInfo += a, a => request.OnResPlayerInfo -= a, () => PlayerSession.Run("press TestScene OnClickPlayerInfo"));
            Assert.Equal(info.DeckList[0].Slot1.ToString(), GameObject.Find("DeckInputField1").GetComponent<InputField>().text);
            var entered = Await<PkResEnterDungeon>(a => request.OnResEnterDungeon += a, a => request.OnResEnterDungeon -= a, () => PlayerSession.Run("press TestScene OnClickEnterDungeon"));
            Assert.Equal(PacketResultCode.Success, entered.Result);
            Assert.Equal(entered.DungeonKey, Field<string>(scene, "m_dungeonKey"));
            Assert.Contains(info.DeckList[0].Slot1, entered.DeckCharacterInfoList.Select(c => c.Uid));

            // leaving clears the dungeon: its row's 100 gold, whatever the scene's fixed 9 kills
            var left = Await<PkResLeaveDungeon>(a => request.OnResLeaveDungeon += a, a => request.OnResLeaveDungeon -= a, () => PlayerSession.Run("press TestScene OnClickLeaveDungeon"));
            Assert.Equal(PacketResultCode.Success, left.Result);
            Assert.Equal(100, left.RewardGold);
            Assert.Equal(string.Empty, Field<string>(scene, "m_dungeonKey"));
            // The server's state is shared with its own threads, so it is locked while the player
            // record is read.
            lock (GameServerHost.State)
            {
                var player = GameServerHost.State.FindByUid(login.Uid).Player;
                // The registered player's nickname is built from its uid: a uid of 42 gives
                // "Nick_42".
                Assert.Equal("Nick_" + login.Uid, player.Nickname);
                // The server's gold is the gold the player info reported before the dungeon, plus
                // the 100 rewarded on leaving.
                Assert.Equal(info.PlayerInfo.Gold + 100, player.Info.Gold);
            }
        }

        [Fact]
        public void ScenarioToolStartsLoadsTheCutScenesAndListsAScenariosScenes()
        {
            // the tool runs in the editor's project folder: pictures under Assets, the data two levels up
            string project = Path.Combine(m_temp, "client", "project");
            Directory.CreateDirectory(Path.Combine(project, "Assets/Prefabs/UI/Icon/BuildingIcon/Village"));
            // An empty picture is enough: the background list takes its file name, so "BgVillage"
            // follows "None" below.
            File.WriteAllBytes(Path.Combine(project, "Assets/Prefabs/UI/Icon/BuildingIcon/Village/BgVillage.png"), new byte[0]);
            Directory.CreateDirectory(Path.Combine(m_temp, "Data"));
            // The data is copied so the save at the end writes to the copy, never to the file
            // under Resources.DataRoot.
            File.Copy(Path.Combine(Resources.DataRoot, "ScenarioCutSceneDatas.xml"), Path.Combine(m_temp, "Data", "ScenarioCutSceneDatas.xml"));
            Directory.SetCurrentDirectory(project);

            SceneManager.LoadSceneNow("ScenarioTool");
            var tool = UnityEngine.Object.FindObjectOfType<ScenarioTool.ScenarioTool>();
            var loading = Field<GameObject>(tool, "m_loadingImage");
            // The tool hides its loading image once the cut scene data has loaded; the checks
            // below need that data.
            PlayerSession.Until(() => !loading.activeSelf);
            var data = Singleton<DataManager>.Instance;
            Assert.Equal(new[] { "None", "BgVillage" }, data.GetBgNames());
            Assert.Contains("NameNPC_001", data.GetNpcNames());

            var toolUI = Field<ScenarioToolUI>(tool, "m_scenarioToolUI");
            PlayerSession.Run("press ScenarioToolUI OnClickLoad");
            PlayerSession.Run("press ScenarioListUI OnSelectTutorialToggle true");
            var scenarioList = Field<ScenarioListUI>(toolUI, "m_scenarioListUI");
            var scenarios = Rows<ScenarioListItemUI>(scenarioList).ToArray();
            // Only after the tutorial toggle is on does the list hold these two scenarios.
            Assert.Equal(new[] { "Scenario #1", "Scenario #2" }, scenarios.Select(i => Field<Text>(i, "m_title").text));

            // the first row of each list is its item prefab, the rows follow it
            PlayerSession.Run("press ScenarioListItemUI#1 OnSelect true");
            var sceneList = Field<SceneListUI>(toolUI, "m_sceneListUI");
            // Selecting a scenario hands the same data object to the scene list, not a copy.
            Assert.Same(scenarios[0].Data, sceneList.Data);
            Assert.Equal(new[] { "Scene #1", "Scene #2" }, Rows<SceneListItemUI>(sceneList).Select(i => Field<Text>(i, "m_title").text));

            // a new event of the first scene, its speech edited, played and saved to the data file
            PlayerSession.Run("press SceneListItemUI#1 OnSelect true");
            PlayerSession.Run("press EventListUI OnClickAddEvent");
            PlayerSession.Run("press ScenarioEventUI#1 OnEndEditInputField ScenarioCutScene001Speach02");
            PlayerSession.Run("press ScenarioEventUI#0 OnIsDesc true");
            PlayerSession.Run("press ScenarioToolUI OnClickPlay");
            // the scene plays from its first event, a description, on the description background
            Assert.True(Field<GameObject>(Field<ScenarioPlayViewUI>(toolUI, "m_playViewUI"), "m_descBg").activeSelf);
            PlayerSession.Run("press ScenarioToolUI OnClickSave");
            var saved = System.Xml.Linq.XDocument.Load(Path.Combine(m_temp, "Data", "ScenarioCutSceneDatas.xml"));
            // Only the first scenario and its first scene are checked, which is where the event
            // was added.
            var events = saved.Root.Element("ScenarioCutSceneData").Element("SceneData").Elements("EventData").ToArray();
            // The scene's existing speech stays first and the added event's edited speech follows
            // it.
            Assert.Equal(new[] { "ScenarioCutScene001Speach01", "ScenarioCutScene001Speach02" }, events.Select(e => (string)e.Attribute("Speach")));
        }
    }
}
