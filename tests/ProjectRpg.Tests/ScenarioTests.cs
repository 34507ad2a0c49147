/*
 * Drives the game's scenario system end to end against the game server shared by the "GameServer"
 * collection. Tutorials are played as a player would, through cut scenes, touch guides, battles
 * and dialogs, and each step is checked both on screen and in the player info the server sends
 * back. Each test runs on an engine loop that the constructor resets and sets to a fixed 0.05
 * step; Dispose puts the step back to 0 and resets again. Other tests read the scenario XML for
 * conditions, tasks and restrictions. The remaining tests run the scenario tool in a temporary
 * project folder, to check that what it saves the game can read and the tool can load back.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Protocol;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ProjectRpg.Tests
{
    [Collection("GameServer")]
    public sealed class ScenarioTests : IDisposable
    {
        public ScenarioTests(GameServerFixture server)
        {
            // The loop is reset before the step is set, so every test starts from a fresh loop
            // that advances 0.05 per frame.
            EngineLoop.Reset();
            EngineLoop.FixedStep = 0.05f;
        }

        public void Dispose()
        {
            // The step goes back to 0 before the reset, so nothing that runs after this test
            // inherits the fixed step.
            EngineLoop.FixedStep = 0f;
            EngineLoop.Reset();
        }

        static void Until(Func<bool> condition)
        {
            PlayerSession.Until(condition);
        }

        /// <summary>A new player logged in as the start scene does, on the scenario screens' prefabs; the scenarios are loaded.</summary>
        static void StartPlayer(string nickname)
        {
            PlayerSession.OpenUiRoot();
            PlayerSession.Start(nickname);
            // The wait for IsInitialized means the scenarios are loaded before a test touches the
            // manager.
            Until(() => ScenarioManager.IsInitialized);
        }

        /// <summary>The player info the server gives now, as the next login would see it.</summary>
        static PkResPlayerInfo PlayerInfoNow()
        {
            PkResPlayerInfo info = null;
            // The handler is attached before the request is sent, so the answer cannot arrive
            // unheard.
            Action<PkResPlayerInfo> onInfo = r => info = r;
            Singleton<GameRequest>.Instance.OnResPlayerInfo += onInfo;
            // Settle runs before the request is sent; the tutorial test also waits for the
            // battle's result screen before calling this, because a request of the test's own
            // would keep the game from sending its battle end.
            PlayerSession.Settle();
            Singleton<GameRequest>.Instance.GetPlayerInfo(new PkReqPlayerInfo());
            PlayerSession.Await(() => info);
            // The handler is detached again, so later answers no longer write into this call's
            // local variable.
            Singleton<GameRequest>.Instance.OnResPlayerInfo -= onInfo;
            return info;
        }

        static T Find<T>() where T : Component
        {
            // Unity's FindObjectOfType returns only active objects, and null when there is none.
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        /// <summary>Taps through the cut scene on screen, as the player does, until it has closed.</summary>
        static void TapThroughCutScene()
        {
            Until(() => Find<ScenarioCutSceneDialogue>() != null && Find<ScenarioCutSceneDialogue>().gameObject.activeInHierarchy);
            var dialogue = Find<ScenarioCutSceneDialogue>();
            // Tapping is capped at 20, so a cut scene that never closes fails the assertion below
            // instead of looping forever.
            for (int tap = 0; tap < 20 && dialogue.gameObject.activeInHierarchy; ++tap)
            {
                dialogue.OnClickNext();
                // One frame runs after each tap, so the dialogue can move to its next line or
                // close.
                EngineLoop.RunFrame();
            }
            Assert.False(dialogue.gameObject.activeInHierarchy);
        }

        /// <summary>A button of a screen as its prefab has it: a ScenarioControlUI of the given id, owned by the screen.</summary>
        static Button AddControl(Component owner, ScenarioControlUiID id, UnityEngine.Events.UnityAction onClick)
        {
            // The object stays inactive while its components are added, and Unity calls their
            // Awake and OnEnable only once it is activated at the end. By then ID and
            // OwnerRootObject are already set.
            var go = new GameObject(id.ToString(), typeof(RectTransform));
            go.SetActive(false);
            // Passing false keeps the local transform, so the control sits in the owner's layout
            // as a prefab child would.
            go.transform.SetParent(owner.transform, false);
            var button = go.AddComponent<Button>();
            button.onClick.AddListener(onClick);
            var control = go.AddComponent<ScenarioControlUI>();
            control.ID = id;
            control.OwnerRootObject = owner.gameObject;
            go.SetActive(true);
            return button;
        }

        [Fact]
        public void NewAccountsTutorialGreetsInTheVillageAndItsSkipEndsItOnTheServer()
        {
            PlayerSession.StartGame("tutorial", "Tutor");
            var scenarios = Singleton<ScenarioManager>.Instance;
            Until(() => PlayerSession.Found("ScenarioCutSceneDialogue"));
            Assert.Equal(ScenarioID.TutorialScenario01, scenarios.CurrentScenarioID);
            // At most 20 taps; the assertion after the loop fails if the cut scene is still open.
            for (int tap = 0; tap < 20 && PlayerSession.Found("ScenarioCutSceneDialogue"); ++tap)
                PlayerSession.Run("press ScenarioCutSceneDialogue OnClickNext");
            Assert.False(PlayerSession.Found("ScenarioCutSceneDialogue"));

            // the title and the subtitle show their texts
            foreach (var shown in new[] { new { Screen = typeof(ScenarioTitleUI), Text = StringID.ScenarioTutorial01Title }, new { Screen = typeof(ScenarioSubTitleUI), Text = StringID.ScenarioTutorial01SubTitle } })
            {
                string text = GameData.Instance.GetString(shown.Text);
                // The string must not be empty, or the wait below could pass on any blank Text.
                Assert.NotEmpty(text);
                // The wait passes only when the screen is found and one of its Text children shows
                // exactly that string.
                Until(() => PlayerSession.Found(shown.Screen.Name) && ((Component)UnityEngine.Object.FindObjectOfType(shown.Screen)).GetComponentsInChildren<Text>().Any(t => t.text == text));
            }

            // the skip asks first, then ends the tutorial on the server, which gives the first episode's scenario
            PlayerSession.Run("press BasicTutorialSkipUI OnClickSkipButton");
            // The skip opens a system dialog first; the test waits for an active one and checks
            // that it carries the confirmation text.
            var dialog = PlayerSession.Await(() => UnityEngine.Object.FindObjectsOfType<SystemDialog>().FirstOrDefault(d => d.gameObject.activeInHierarchy));
            Assert.Contains(dialog.GetComponentsInChildren<Text>(), t => t.text == GameData.Instance.GetString(StringID.UiPopupTutorialConfirm));
            PlayerSession.Run("click ButtonYes");
            // Confirming moves the client to Scenario01_1001, and the player info shows that the
            // server moved too.
            Until(() => scenarios.CurrentScenarioID == ScenarioID.Scenario01_1001);
            Assert.Equal((int)ScenarioID.Scenario01_1001, PlayerInfoNow().ScenarioId);
        }

        /// <summary>The dialog open now holds the text of the given string.</summary>
        static void DialogSays(StringID message)
        {
            var dialog = PlayerSession.Await(() => UnityEngine.Object.FindObjectsOfType<SystemDialog>().FirstOrDefault(d => d.gameObject.activeInHierarchy));
            Assert.Contains(dialog.GetComponentsInChildren<Text>(), t => t.text == GameData.Instance.GetString(message));
        }

        [Fact]
        public void NewAccountsTutorialPlaysItsFirstBattleAndSummonFromTheVillageToItsEnd()
        {
            PlayerSession.StartGame("scenario", "Scenario");
            var scenarios = Singleton<ScenarioManager>.Instance;
            Until(() => PlayerSession.Found("ScenarioCutSceneDialogue"));
            while (PlayerSession.Found("ScenarioCutSceneDialogue"))
                PlayerSession.Run("press ScenarioCutSceneDialogue OnClickNext");
            // Enters the World01 battle from the village, with 0 as the second argument.
            BattleSceneTests.EnterFromTheVillage("World01", 0);

            // The first stage: the touch guide points at the option button, which the scenario locks; the tap says so.
            var touchGuide = Find<ScenarioTouchGuideUI>();
            Until(() => touchGuide.CurrentMode == ScenarioTouchGuideUI.Mode.Highlight);
            // The first tap lands on the option button, which the scenario locks, so it opens the
            // lock alert and a scenario message box.
            PlayerSession.Run("press ScenarioTouchGuideUI OnClickButton");
            DialogSays(StringID.UiAlertPopupSetButtonLock);
            Until(() => PlayerSession.Found("ScenarioMessageBoxUI"));
            // A second tap on the guide closes the message box; the alert dialog is then closed
            // with its OK button.
            PlayerSession.Run("press ScenarioTouchGuideUI OnClickButton");
            Until(() => !PlayerSession.Found("ScenarioMessageBoxUI"));
            PlayerSession.Run("press SystemDialog OnClickOkButton");

            // The player's turn: the elements' guide, tapped away.
            Until(() => PlayerSession.Found("TutorialElementalGuideUI") && touchGuide.CurrentMode == ScenarioTouchGuideUI.Mode.Translucent);
            PlayerSession.Run("press ScenarioTouchGuideUI OnClickButton");
            Until(() => touchGuide.CurrentMode == ScenarioTouchGuideUI.Mode.Deactivate);
            // Tapping the guide away leaves the touch guide deactivated and no elements' guide
            // instance.
            Assert.Null(TutorialElementalGuideUI.Instance);

            // Played by hand to the clear: the end goes to the server, which answers with the next scenario.
            for (int turn = 0; turn < 40 && scenarios.CurrentScenarioID == ScenarioID.TutorialScenario01; turn++)
            {
                // The wait ends on a selectable skill slot. Once the scenario has moved on, it
                // returns the touch guide instead, only so that the wait can end.
                PlayerSession.Await(() => (Component)BattleSceneTests.Active<BattleSkillSlotUI>(s => s.SlotIndex >= 0 && s.IsSelectable) ?? (scenarios.CurrentScenarioID != ScenarioID.TutorialScenario01 ? touchGuide : null));
                var slot = BattleSceneTests.Active<BattleSkillSlotUI>(s => s.SlotIndex == 0);
                var enemy = BattleSceneTests.Active<TouchScript.Gestures.TapGesture>(g => g.GetComponent<BattleObjectComponent>().IsEnemy && !g.GetComponent<BattleObjectComponent>().IsDead);
                // Between turns the slot or a living enemy may be missing; that pass is skipped
                // but still counts toward the 40.
                if (slot == null || enemy == null) continue;
                // Pressing skill slot 0 and then tapping a living enemy uses the skill on it.
                PlayerSession.Run("pointer " + BattleSceneTests.Named(slot));
                PlayerSession.Run("tap " + BattleSceneTests.Named(enemy));
            }
            Until(() => scenarios.CurrentScenarioID == ScenarioID.TutorialScenario02);
            Assert.Null(TutorialElementalGuideUI.Instance);
            // The battle's end reaches the server first (its result screen opens on the answer): a request of the test's own
            // sent meanwhile would keep the game from sending it.
            Until(() => BattleSceneTests.Active<BattleResultUI>() != null);
            Assert.Equal((int)ScenarioID.TutorialScenario02, PlayerInfoNow().ScenarioId);

            // Back in the village the next one plays its cut scene, and the server gives the one after.
            PlayerSession.Run("press BattleResultUI OnClickGoToVillageButton");
            Until(() => PlayerSession.Found("ScenarioCutSceneDialogue"));
            while (PlayerSession.Found("ScenarioCutSceneDialogue"))
                PlayerSession.Run("press ScenarioCutSceneDialogue OnClickNext");
            // The village cut scene of the second tutorial ends with the client on the third.
            Until(() => scenarios.CurrentScenarioID == ScenarioID.TutorialScenario03);

            // The one after goes on at once: the touch guide leads to the summon square, then to its summon button.
            touchGuide = Find<ScenarioTouchGuideUI>();
            Until(() => touchGuide.CurrentMode == ScenarioTouchGuideUI.Mode.Highlight);
            PlayerSession.Run("press ScenarioTouchGuideUI OnClickButton");
            // The guide leads to the summon square first; the summon screen must be fully open and
            // the guide highlighting its summon button before the next tap.
            Until(() => PlayerSession.Found("SummonHeroUI") && Find<SummonHeroUI>().IsCompleteOpen && touchGuide.CurrentMode == ScenarioTouchGuideUI.Mode.Highlight);
            // The hero count is taken before the summon, so one new hero can be checked for after
            // it.
            int heroes = Singleton<GameCharacterManager>.Instance.InventoryCharacterCount;
            PlayerSession.Run("press ScenarioTouchGuideUI OnClickButton");
            Until(() => scenarios.CurrentScenarioID == ScenarioID.Scenario01_1001);
            Assert.Equal(heroes + 1, Singleton<GameCharacterManager>.Instance.InventoryCharacterCount);
            Assert.Equal((int)ScenarioID.Scenario01_1001, PlayerInfoNow().ScenarioId);
        }

        [Fact]
        public void ContentTutorialsEndOnTheServerAndAreNotOfferedAgain()
        {
            StartPlayer("Tutorial");
            var scenarios = Singleton<ScenarioManager>.Instance;
            var ended = new System.Collections.Generic.List<ContentTutorialID>();
            // Only complete endings are recorded, in the order they happen.
            scenarios.OnActionEndContentTutorial += (id, isComplete) => { if (isComplete) ended.Add(id); };

            // The world map offers the world clear reward tutorial: the table's cut scene.
            Assert.True(scenarios.CheckAndTryStartContentTutorialForTotalWorldMap());
            Assert.Equal(ContentTutorialID.WorldClearReward, scenarios.ActiveContentTutorialID);
            TapThroughCutScene();
            // Closing the cut scene ends that tutorial as complete.
            Until(() => ended.Count == 1);

            // The village starts a reserved one: an act of its own, a message the player taps away.
            Assert.True(scenarios.TryStartContentTutorial(ContentTutorialID.HeroEvolve));
            var touchGuide = Find<ScenarioTouchGuideUI>();
            Until(() => Find<ScenarioMessageBoxUI>() != null);
            touchGuide.OnClickButton();
            Until(() => ended.Count == 2);
            Assert.Equal(new[] { ContentTutorialID.WorldClearReward, ContentTutorialID.HeroEvolve }, ended);
            // No content tutorial is active after both have ended.
            Assert.Equal(ContentTutorialID.None, scenarios.ActiveContentTutorialID);

            // The server keeps both; the next login's player info says so, and the world map offers nothing.
            PkResPlayerInfo info = PlayerInfoNow();
            // The server lists both tutorials, in the order they ended.
            Assert.Equal(new[] { (int)ContentTutorialID.WorldClearReward, (int)ContentTutorialID.HeroEvolve }, info.EndContentTutorialIdList);
            // A fresh AccountController is fed the info as a login would; the manager then counts
            // HeroEvolve as complete, and the world map has nothing left to offer.
            new AccountController().OnResPlayerInfo(info);
            Assert.True(scenarios.IsCompletedContentTutorial(ContentTutorialID.HeroEvolve));
            Assert.False(scenarios.CheckAndTryStartContentTutorialForTotalWorldMap());
        }

        [Fact]
        public void AScenarioNoticeRightAfterTheStartMakesItTheCurrentScenario()
        {
            PlayerSession.OpenUiRoot();
            // No login here: only the UI root and the tables are loaded before the manager is
            // initialized.
            PlayerSession.LoadTables();
            var scenarios = Singleton<ScenarioManager>.Instance;
            scenarios.InitializeAsync();
            Until(() => ScenarioManager.IsInitialized);
            // Right after initialization no scenario is current.
            Assert.Null(scenarios.CurrentScenarioData);

            // The server's notice of the next scenario, before the player info has set one.
            scenarios.OnHandleResNotifyScenarioInfo((int)ScenarioID.Scenario01_1001);
            Assert.Equal(ScenarioID.Scenario01_1001, scenarios.CurrentScenarioID);
        }

        [Fact]
        public void ATouchGuideThatMovesOnBeforeItsTargetHasOpenedLeavesTheOpeningAlone()
        {
            TableDataTests.InitializedGameData();
            PlayerSession.OpenUiRoot();
            var touchGuide = UIManager.Instance.LoadUI<ScenarioTouchGuideUI>(UILayer.ScenarioLayer);
            var help = UIManager.Instance.LoadUI<HelpUI>();
            // The target is a control on a help screen that has not finished opening.
            var target = AddControl(help, ScenarioControlUiID.SummonHeroSummonButton, () => { }).GetComponent<ScenarioControlUI>();
            Assert.False(target.IsCompleteOpen);

            // The guide points at the button of a screen still opening, then turns to a message before the screen has opened.
            touchGuide.SetHighlightUI(ScenarioTouchGuideUI.HighlightType.Rect, true, false, target);
            touchGuide.SetTranslucentMode();
            var exceptions = new System.Collections.Generic.List<string>();
            // Exceptions the game logs while the screen finishes opening are collected. The
            // callback is removed in finally, so it never outlives this test.
            Application.RegisterLogCallback((text, stack, type) => { if (type == LogType.Exception) lock (exceptions) exceptions.Add(text); });
            try
            {
                Until(() => target.IsCompleteOpen);
            }
            finally
            {
                Application.RegisterLogCallback(null);
            }
            Assert.Empty(exceptions);
            // Opening the target neither threw nor pulled the guide back from translucent mode.
            Assert.Equal(ScenarioTouchGuideUI.Mode.Translucent, touchGuide.CurrentMode);
        }

        /// <summary>As the tool starts: name lists from the art and the string ids, then its screen.</summary>
        static ScenarioTool.ScenarioToolUI StartTool()
        {
            var tool = ScenarioTool.DataManager.Instance;
            // The tool is initialized and its path set before its screen is made and initialized.
            tool.Initialize();
            tool.SetPath();
            var toolUI = ResourceLoader.InstantiatePrefab(typeof(ScenarioTool.ScenarioToolUI).Name).GetComponent<ScenarioTool.ScenarioToolUI>();
            toolUI.Initialize();
            return toolUI;
        }

        /// <summary>The tool's project folder (its working folder) with the art it lists, and the game's data folder two
        /// levels up where it saves; the working folder is put back after.</summary>
        static void InToolProject(Action<string> run)
        {
            // Each call gets its own temporary root, so tests never share files.
            string root = Path.Combine(Path.GetTempPath(), "scenario-tool-" + Guid.NewGuid().ToString("N"));
            string project = Path.Combine(root, "client", "project");
            // Two backgrounds, one of them in a Night subfolder, a ReadMe that is not a picture,
            // two portraits of Npc001 and one of Npc002.
            foreach (string file in new[] { "Assets/Prefabs/UI/Icon/BuildingIcon/BgVillage.png", "Assets/Prefabs/UI/Icon/BuildingIcon/Night/BgVillageNight.png",
                "Assets/Prefabs/UI/Icon/BuildingIcon/ReadMe.txt", "Assets/Prefabs/UI/Portrait/Npc001Smile.png", "Assets/Prefabs/UI/Portrait/Npc001Sad.png",
                "Assets/Prefabs/UI/Portrait/Npc002.png" })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(project, file)));
                // The files are empty; the tests check only the names the tool lists.
                File.WriteAllBytes(Path.Combine(project, file), new byte[0]);
            }
            // The project sits at root/client/project, so root/Data is two levels above it, where
            // the tool saves.
            Directory.CreateDirectory(Path.Combine(root, "Data"));
            string working = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(project);
            // The test receives the full path of the file the tool saves its cut scenes to.
            try { run(Path.Combine(root, "Data", "ScenarioCutSceneDatas.xml")); }
            finally
            {
                Directory.SetCurrentDirectory(working);
                // The working folder is restored and the whole temporary tree deleted, even when
                // the test fails.
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void ScenarioToolSavesCutScenesTheGameReadsAndLoadsThemBack()
        {
            InToolProject(file =>
            {
                var toolUI = StartTool();
                var tool = ScenarioTool.DataManager.Instance;
                // Background names start with None and include the one in the Night subfolder; the
                // ReadMe is not listed.
                Assert.Equal(new[] { "None", "BgVillage", "BgVillageNight" }, tool.GetBgNames());
                Assert.Contains("NameNPC_001", tool.GetNpcNames());
                var portraits = new System.Collections.Generic.List<string>();
                tool.GetNpcImageResourceNames("NameNPC_001", ref portraits);
                // Portraits of NameNPC_001 only, with None sorted first through an empty key and
                // the rest in alphabetical order; Npc002 is not among them.
                Assert.Equal(new[] { "None", "Npc001Sad", "Npc001Smile" }, portraits.OrderBy(n => n == "None" ? "" : n));

                // One cut scene of two scenes, written with the tool and saved.
                var scene1 = new ScenarioTool.ScenarioSceneDataInTool { Id = 1, BgImage = "BgVillage" };
                scene1.ListDatas.Add(new ScenarioTool.ScenarioEventDatainTool { Id = 1, NpcName = StringID.NameNPC_001, NpcImage = "Npc001Smile", NpcPosType = ScenearioPosType.Right, NpcEffect = NpcEffect.FadeIn, Speach = StringID.ScenarioCutScene001Speach01 });
                var scene2 = new ScenarioTool.ScenarioSceneDataInTool { Id = 2, BgImage = "None" };
                var cutScene = new ScenarioTool.ScenarioDataInTool { Id = 1001, Desc = "Greeting" };
                cutScene.ListDatas.Add(scene1);
                cutScene.ListDatas.Add(scene2);
                tool.GetScenarioData().ListDatas.Add(cutScene);
                toolUI.OnClickSave();

                // The game's cut scene table reads the file the tool wrote.
                ScenarioCutSceneDatas table;
                using (var stream = File.OpenRead(file))
                    table = (ScenarioCutSceneDatas)new System.Xml.Serialization.XmlSerializer(typeof(ScenarioCutSceneDatas)).Deserialize(stream);
                table.CreateData();
                // The first line of the first scene of cut scene 1001, read through the game's own
                // table.
                ScenarioEventData line = table.GetData(1001).ArrayDatas[0].ArrayDatas[0];
                Assert.Equal(StringID.ScenarioCutScene001Speach01, line.Speach);
                Assert.Equal(ScenearioPosType.Right, line.NpcPosType);
                Assert.Equal("BgVillage", table.GetData(1001).ArrayDatas[0].BgImage);

                // A later run of the tool loads it back.
                EngineLoop.Reset();
                tool = ScenarioTool.DataManager.Instance;
                tool.SetPath();
                Assert.Empty(tool.GetScenarioData().ListDatas);
                toolUI = ResourceLoader.InstantiatePrefab(typeof(ScenarioTool.ScenarioToolUI).Name).GetComponent<ScenarioTool.ScenarioToolUI>();
                toolUI.OnClickLoad();
                var loaded = Assert.Single(tool.GetScenarioData().ListDatas);
                Assert.Equal("Greeting", loaded.Desc);
                // The scene after the first is scene 2, and the last scene has none after it.
                Assert.Equal(2, tool.GetNextSceneData(loaded, loaded.ListDatas[0]).Id);
                Assert.Null(tool.GetNextSceneData(loaded, loaded.ListDatas[1]));
            });
        }

        static T ReadXml<T>(System.Xml.Serialization.XmlSerializer serializer, string xml) where T : class
        {
            using (var reader = System.Xml.XmlReader.Create(new StringReader(xml)))
            {
                // CanDeserialize requires the root element to match the serializer, so a
                // serializer built for the wrong element fails here.
                Assert.True(serializer.CanDeserialize(reader));
                return (T)serializer.Deserialize(reader);
            }
        }

        static ScenarioCondition Condition(ScenarioActController controller, string xml)
        {
            // The serializer is chosen by the root element's local name, and the condition is
            // bound to the controller before it is checked.
            var condition = ReadXml<ScenarioCondition>(ScenarioCondition.CreateXmlSerializer(System.Xml.Linq.XElement.Parse(xml).Name.LocalName), xml);
            condition.Initialize(controller);
            return condition;
        }

        [Fact]
        public void ScenarioConditionsHoldOnlyInTheirBattleOrUiState()
        {
            PlayerSession.OpenUiRoot();
            TableDataTests.InitializedGameData();
            // The controller keeps battle notices only while an act plays.
            var controller = new ScenarioActController();
            // An act must be playing, or the controller would ignore the battle notices below.
            Assert.True(controller.PlayAct(ScenarioActController.LoadScenarioAct("ContentTutorialHeroEvolve"), null));

            var firstStage = Condition(controller, "<BattleState state=\"StartStage\" stage=\"1\" />");
            var clear = Condition(controller, "<BattleState state=\"BattleClear\" />");
            Assert.False(firstStage.CheckCondition());
            controller.OnNotifyBattleState(ScenarioConditionBattleState.BattleState.StartStage, 1);
            // The XML's stage 1 is not met by a notice of stage 1, only by a notice of stage 0.
            Assert.False(firstStage.CheckCondition());
            controller.OnNotifyBattleState(ScenarioConditionBattleState.BattleState.StartStage, 0);
            Assert.True(firstStage.CheckCondition());
            Assert.False(clear.CheckCondition());
            controller.OnNotifyBattleState(ScenarioConditionBattleState.BattleState.BattleClear, 4);
            Assert.True(clear.CheckCondition());
            // After the clear notice the stage condition no longer holds: only the latest battle
            // state counts.
            Assert.False(firstStage.CheckCondition());

            var dialogOpen = Condition(controller, "<UiState state=\"OpenUI\" uiName=\"SystemDialog\" />");
            var dialogClosed = Condition(controller, "<UiState state=\"CloseUI\" uiName=\"SystemDialog\" />");
            var unknownOpen = Condition(controller, "<UiState state=\"OpenUI\" uiName=\"NoSuchUI\" />");
            Assert.False(dialogOpen.CheckCondition());
            // A close condition holds while no dialog is open, and it stops holding once one
            // opens.
            Assert.True(dialogClosed.CheckCondition());
            UIManager.Instance.OpenSystemDialog("?");
            Assert.True(dialogOpen.CheckCondition());
            Assert.False(dialogClosed.CheckCondition());
            // A UI name that matches no screen never satisfies an open condition.
            Assert.False(unknownOpen.CheckCondition());
        }

        [Fact]
        public void EveryTaskTypeReadsFromItsXml()
        {
            // One element per task type, each with every attribute the checks below read.
            var tasks = new[]
            {
                "<CutScene name=\"Greeting\" id=\"7\" bgColor=\"255,0,0,255\" />",
                "<Title stringID=\"ScenarioTutorial01Title\" duration=\"1.5\" />",
                "<SubTitle stringID=\"ScenarioTutorial01SubTitle\" duration=\"2\" />",
                "<TouchGuide mode=\"Highlight\" highlightType=\"Rect\" targetUI=\"SummonHeroSummonButton\" targetUIIndex=\"2\" showFinger=\"true\" isWaitClick=\"true\" clickDelayTime=\"0.5\" isTransparent=\"true\" isAvoidable=\"true\" />",
                "<MessageBox stringID=\"ScenarioTutorial01Message01\" messageAlign=\"TopRight\" portrait=\"PortraitNpc001\" isWaitClick=\"true\" />",
                "<LineBox command=\"AddBox\" lineType=\"Circle\" rect=\"10,20,300,40\" targetUI=\"QuestAcceptButton\" targetUIIndex=\"1\" targetBuilding=\"VillageArena\" targetBattleObjIndex=\"2\" isEnemyBattleObj=\"true\" isWaitClick=\"true\" />",
                "<DelayTime time=\"0.25\" isSkipClick=\"true\" />",
                "<VillageCamera command=\"Move\" position=\"3,-4\" />",
                "<ClearDeck slot=\"2\" type=\"Scenario1\" />",
                "<BattleAuto isAuto=\"true\" worldID=\"BattleWorld01\" />",
                "<BattleSpeed speed=\"2\" />",
                "<NpcNoDeath isNoDeath=\"true\" />",
                "<BattlePause isPause=\"true\" />",
                "<OpenGuideUI uiName=\"TutorialElementalGuideUI\" />",
                "<OpenUI uiName=\"SummonHeroUI\" />",
                "<CloseUI uiName=\"CharacterBoxUI\" />",
                "<SummonHero />",
                "<SelectSmon smonID=\"Bahamut\" />",
                "<GrowthHero />",
                "<WaitControlUI targetUI=\"BattleSummonButton\" targetUIIndex=\"1\" />",
            };
            // Each task is read with the serializer for its own element name.
            var read = tasks.Select(xml => ReadXml<ScenarioTask>(ScenarioTask.CreateXmlSerializer(System.Xml.Linq.XElement.Parse(xml).Name.LocalName), xml)).ToArray();
            Assert.Equal(tasks.Select(xml => System.Xml.Linq.XElement.Parse(xml).Name.LocalName), read.Select(task => task.ElementName));

            var cutScene = (ScenarioTaskCutScene)read[0];
            // The bgColor bytes 255,0,0,255 become the unit-range color (1, 0, 0, 1).
            Assert.Equal(("Greeting", 7, new Color(1f, 0f, 0f, 1f)), (cutScene.CutSceneName, cutScene.CutSceneID, cutScene.BgColor));
            // A task's text is its element name and fields joined by " : ", so duration 1.5 prints
            // as 1.5 and 2 as 2.
            Assert.Equal("<Title : ScenarioTutorial01Title : 1.5>", read[1].ToString());
            Assert.Equal("<SubTitle : ScenarioTutorial01SubTitle : 2>", read[2].ToString());
            var touch = (ScenarioTaskTouchGuide)read[3];
            // The XML sets no building or battle object index, so those fields read as
            // BuildingID.None and -1.
            Assert.Equal((ScenarioTouchGuideUI.Mode.Highlight, ScenarioTouchGuideUI.HighlightType.Rect, ScenarioControlUiID.SummonHeroSummonButton, 2, BuildingID.None, -1),
                (touch.Mode, touch.HighlightType, touch.TargetControlUiID, touch.TargetControlUiIndex, touch.TargetBuildingID, touch.TargetBattleObjIndex));
            // isEnemyBattleObj is absent and so reads as false; the four flags that are given read
            // as true.
            Assert.True(touch.IsShowFinger && touch.IsWaitClick && touch.IsTransparent && touch.IsAvoidable && !touch.IsEnemyBattleObj);
            Assert.Equal(0.5f, touch.ClickDelayTime);
            Assert.Equal("<MessageBox : ScenarioTutorial01Message01 : TopRight : PortraitNpc001 : True>", read[4].ToString());
            var lineBox = (ScenarioTaskLineBox)read[5];
            // rect "10,20,300,40" is read as x 10, y 20, width 300, height 40.
            Assert.Equal((ScenarioTaskLineBox.CommandID.AddBox, ScenarioLineBoxUI.LineType.Circle, new Rect(10, 20, 300, 40), ScenarioControlUiID.QuestAcceptButton, 1, BuildingID.VillageArena, 2),
                (lineBox.Command, lineBox.LineType, lineBox.BoxRect, lineBox.TargetControlUiID, lineBox.TargetControlUiIndex, lineBox.TargetBuildingID, lineBox.TargetBattleObjIndex));
            Assert.True(lineBox.IsEnemyBattleObj && lineBox.IsWaitClick);
            var delay = (ScenarioTaskDelayTime)read[6];
            Assert.Equal((0.25f, true), (delay.DelayTime, delay.IsSkipClick));
            Assert.Equal(new Vector2(3, -4), ((ScenarioTaskVillageCamera)read[7]).Pos);
            var clearDeck = (ScenarioTaskClearDeck)read[8];
            Assert.Equal((2, DeckType.Scenario1), (clearDeck.Slot, clearDeck.DeckType));
            var auto = (ScenarioTaskBattleAuto)read[9];
            Assert.Equal((true, WorldID.BattleWorld01), (auto.IsAuto, auto.WorldID));
            Assert.Equal(2, ((ScenarioTaskBattleSpeed)read[10]).Speed);
            Assert.True(((ScenarioTaskNpcNoDeath)read[11]).IsNoDeath);
            Assert.True(((ScenarioTaskBattlePause)read[12]).IsPause);
            Assert.Equal("TutorialElementalGuideUI", ((ScenarioTaskOpenGuideUI)read[13]).UiName);
            Assert.Equal("SummonHeroUI", ((ScenarioTaskOpenUI)read[14]).UiName);
            Assert.Equal("CharacterBoxUI", ((ScenarioTaskCloseUI)read[15]).UiName);
            // Index 17 is SelectSmon; SummonHero and GrowthHero have no fields, so they are
            // checked only by element name.
            Assert.Equal(SummonedCreatureID.Bahamut, ((ScenarioTaskSelectSmon)read[17]).SmonID);
            var wait = (ScenarioTaskWaitControlUI)read[19];
            Assert.Equal((ScenarioControlUiID.BattleSummonButton, 1), (wait.TargetControlUiID, wait.TargetControlUiIndex));

            var restriction = ReadXml<ScenarioRestrictionUiInteractable>(ScenarioRestriction.CreateXmlSerializer("UiInteractable"), "<UiInteractable targetUI=\"BattleOptionAutoButton\" targetUIIndex=\"1\" />");
            Assert.Equal((ScenarioControlUiID.BattleOptionAutoButton, 1), (restriction.TargetControlUiID, restriction.TargetControlUiIndex));
            // An element name with no task type gives a null serializer.
            Assert.Null(ScenarioTask.CreateXmlSerializer("NoSuchTask"));
        }

        [Fact]
        public void ScenarioToolKeepsEveryFieldThroughSaveAndLoad()
        {
            InToolProject(file =>
            {
                var tool = ScenarioTool.DataManager.Instance;
                tool.SetPath();
                var saved = new ScenarioTool.ScenarioDataInTool { Id = 12, Desc = "Tutorial greeting" };
                var scene = new ScenarioTool.ScenarioSceneDataInTool { Id = 3, BgImage = "BgVillageNight", BgEffect = BgEffect.None };
                scene.ListDatas.Add(new ScenarioTool.ScenarioEventDatainTool
                {
                    Id = 5, NpcName = StringID.NameNPC_998, NamePosType = ScenearioPosType.Middle, NpcImage = "Npc002",
                    NpcPosType = ScenearioPosType.Right, NpcEffect = NpcEffect.Vibration_Long, Speach = StringID.ScenarioCutScene002Speach01,
                    IsDesc = true, IsAlphaEventOnEnd = true, IsBoss = true,
                });
                // A line with only its Id set checks that default fields also come back unchanged.
                scene.ListDatas.Add(new ScenarioTool.ScenarioEventDatainTool { Id = 6 });
                saved.ListDatas.Add(scene);
                tool.GetScenarioData().ListDatas.Add(saved);
                tool.SaveData();

                // Over a file that is not the tool's, a load fails and keeps what it had.
                File.WriteAllText(file + ".bad", "<ScenarioCutSceneDatas><ScenarioCutSceneData Id=\"x\" /></ScenarioCutSceneDatas>");
                File.Copy(file, file + ".good");
                File.Copy(file + ".bad", file, true);
                // The failed load returns false and leaves the very same saved object in the list.
                Assert.False(tool.LoadData());
                Assert.Same(saved, Assert.Single(tool.GetScenarioData().ListDatas));
                // The good file is put back before the real load.
                File.Copy(file + ".good", file, true);

                Assert.True(tool.LoadData());
                var loaded = Assert.Single(tool.GetScenarioData().ListDatas);
                // The load builds new objects rather than keeping the saved ones.
                Assert.NotSame(saved, loaded);
                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(ScenarioTool.ScenarioDataInTool));
                Func<ScenarioTool.ScenarioDataInTool, string> text = data =>
                {
                    var writer = new StringWriter();
                    serializer.Serialize(writer, data);
                    return writer.ToString();
                };
                // Comparing the XML text of both objects covers every serialized field at once.
                Assert.Equal(text(saved), text(loaded));
                var line = loaded.ListDatas[0].ListDatas[0];
                Assert.Equal((5, StringID.NameNPC_998, ScenearioPosType.Middle, "Npc002", ScenearioPosType.Right, NpcEffect.Vibration_Long, StringID.ScenarioCutScene002Speach01),
                    (line.Id, line.NpcName, line.NamePosType, line.NpcImage, line.NpcPosType, line.NpcEffect, line.Speach));
                Assert.True(line.IsDesc && line.IsAlphaEventOnEnd && line.IsBoss);
                Assert.Equal((12, "Tutorial greeting", 3, "BgVillageNight", 6), (loaded.Id, loaded.Desc, loaded.ListDatas[0].Id, loaded.ListDatas[0].BgImage, loaded.ListDatas[0].ListDatas[1].Id));
            });
        }

        [Fact]
        public void ScenarioToolShowsASceneOnABackgroundItDoesNotListWithoutChangingIt()
        {
            InToolProject(file =>
            {
                var toolUI = StartTool();
                // The event list is a private field of the tool's screen, so it is read by
                // reflection.
                var events = (ScenarioTool.EventListUI)typeof(ScenarioTool.ScenarioToolUI).GetField("m_eventListUI", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(toolUI);

                // A scene on a background of the list, then one on a background whose picture the project lacks.
                var night = new ScenarioTool.ScenarioSceneDataInTool { Id = 1, BgImage = "BgVillageNight" };
                // BgCastle is not among the backgrounds the project holds.
                var castle = new ScenarioTool.ScenarioSceneDataInTool { Id = 2, BgImage = "BgCastle" };
                events.SetData(night);
                events.SetData(castle);
                // Showing either scene leaves its background name as it was, even when the name is
                // not in the tool's list.
                Assert.Equal("BgVillageNight", night.BgImage);
                Assert.Equal("BgCastle", castle.BgImage);
            });
        }
}
}
