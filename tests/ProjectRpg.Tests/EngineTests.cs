/*
 * Checks engine-level behaviour of the game's classes running on the stubbed engine classes, from
 * object creation and lookup to protected values, prefab data wiring and frame-driven UI. The
 * tests share static engine state, so the class sits in the "Engine" collection, whose tests xUnit
 * runs one at a time, and the engine loop is reset after each test. A test that changes a static
 * setting restores it in a finally block, so a failed assertion cannot leak it into later tests.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace ProjectRpg.Tests
{
    [Collection("Engine")]
    public class EngineTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test and disposes it afterwards, so the loop is reset
        /// after every test, pass or fail.
        /// </summary>
        public void Dispose()
        {
            EngineLoop.Reset();
        }

        [Fact]
        public void SingletonCreatesOneObjectUnderTheSingletonRoot()
        {
            var first = Singleton<TimeScaleManager>.Instance;
            var second = Singleton<TimeScaleManager>.Instance;

            Assert.NotNull(first);
            Assert.Same(first, second);
            Assert.Equal("Singleton", first.transform.parent.name);
            // A single object in the scene shows the second Instance read reused the first rather
            // than creating another.
            Assert.Single(UnityEngine.Object.FindObjectsOfType<TimeScaleManager>());
        }

        [Fact]
        public void SecureValuesKeepTheirValueAndReportAChangedOne()
        {
            var gold = new SecureInteger(SecureID.PlayerInfoGold, 1234);
            var element = new SecureEnum<ElementalType>(SecureID.CharacterInfoID, (int)ElementalType.Water);
            var flag = new SecureBool(SecureID.PlayerInfoLevel);
            flag.SetValue(true);
            Assert.Equal(1234, gold.GetValue());
            Assert.Equal((int)ElementalType.Water, element.GetValue());
            Assert.True(flag.GetValue());
            // Value is the stored form, which must differ from the plain 1234 that GetValue
            // returns.
            Assert.NotEqual(1234, gold.Value);

            SecureID detected = SecureID.None;
            Action<SecureID> handler = id => detected = id;
            MemorySecureManager.InvalidMemoryDetectHandlerList += handler;
            try
            {
                Assert.True(gold.CheckSecure());
                // Flipping one bit of the stored form must make the check fail and report the
                // value's SecureID to the subscribed handlers.
                gold.Value ^= 0x01000000;
                Assert.False(gold.CheckSecure());
                Assert.Equal(SecureID.PlayerInfoGold, detected);
            }
            finally
            {
                MemorySecureManager.InvalidMemoryDetectHandlerList -= handler;
            }
        }

        [Fact]
        public void AGuildEmblemsColourIsLookedUpWhileNoMainCameraIsUp()
        {
            // no scene is loaded, so no camera: the game's constants other than the pixel ratio do not need one
            Assert.Null(Camera.main);
            Assert.Equal((Color)new Color32(0, 107, 255, 255), GameConstant.GetEmblemColor(4));
        }

        [Fact]
        public void EncryptedPlayerPrefsKeepAValueAcrossAReload()
        {
            EncryptedPlayerPrefs.SetString("nickname", "Tester");
            EncryptedPlayerPrefs.SetInt("stage", 7);
            EncryptedPlayerPrefs.Save();
            PlayerPrefs.Reload();

            Assert.Equal("Tester", EncryptedPlayerPrefs.GetString("nickname"));
            Assert.Equal(7, EncryptedPlayerPrefs.GetInt("stage"));
            // The plain key is absent, so the encrypted prefs must store the value under some
            // other key.
            Assert.False(PlayerPrefs.HasKey("nickname"));
        }
    

        [Fact]
        public void AComponentLookedUpOnAPlaceholderIsFilledBeforeItsAwakeWhichRanIfTheObjectWasActive()
        {
            // a list's blank item prefab taking its item class (the scenario tool's event row): Awake fills its drop-downs
            var row = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("listItemPrefab"));
            row.GetComponent<ScenarioTool.ScenarioEventUI>();
            // Passing true includes inactive children; a drop-down holding one option per
            // NpcEffect name shows Awake ran during the lookup.
            Assert.Contains(row.GetComponentsInChildren<UnityEngine.UI.Dropdown>(true), d => d.options.Count == Enum.GetNames(typeof(NpcEffect)).Length);

            // a pooled model (made active, then put into a hidden view) taking its model class: its Awake has run
            var model = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Chr_Model"));
            var view = new GameObject("ModelView");
            model.transform.SetParent(view.transform, false);
            // The view is hidden after parenting, so the model is inactive when looked up; a set
            // Status shows its Awake had already run.
            view.SetActive(false);
            Assert.NotNull(model.GetComponent<BattleObjectComponent>().Status);
        }
    

        [Fact]
        public void APrefabsToggleCallsItsHandlerWithTheNewValue()
        {
            // a list row whose prefab wires its toggle's change to the row's OnSelect(bool), as Unity's dynamic call does
            string shipped = Resources.DataRoot, root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "Prefabs"));
            File.WriteAllText(Path.Combine(root, "Prefabs", "ScenarioListItemUI.xml"), "<ScenarioListItemUI><m_toggle><onValueChanged>OnSelect</onValueChanged></m_toggle></ScenarioListItemUI>");
            try
            {
                Resources.DataRoot = root;
                var row = UnityEngine.Object.Instantiate(Resources.Load<ScenarioTool.ScenarioListItemUI>("ScenarioListItemUI"));
                row.SetIndex(3);
                int selected = -1;
                row.OnActionSelectItem += index => selected = index;
                // The 3 reaching the handler shows the toggle's change reached OnSelect with the
                // row's index.
                row.Select();
                Assert.Equal(3, selected);
            }
            finally
            {
                Resources.DataRoot = shipped;
                Directory.Delete(root, true);
            }
        }
    

        [Fact]
        public void ADialogTypesItsLineInItsTextsFont()
        {
            // a cut scene's dialogue readies the line's glyphs in its text's font, then types it over the frames
            var dialog = UnityEngine.Object.Instantiate(Resources.Load<DialogUI>("DialogUI"));
            dialog.Initialize();
            dialog.SetDialog(null, "Guide", "Welcome");
            // With a step of 0.1, the 20 frames below cover 2 seconds for the line to be typed.
            EngineLoop.FixedStep = 0.1f;
            try
            {
                for (int i = 0; i < 20; i++) EngineLoop.RunFrame();
            }
            finally
            {
                EngineLoop.FixedStep = 0f;
            }
            // A Text child holding the whole line shows the typing finished in that time.
            Assert.Contains(dialog.GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text == "Welcome");
        }
    }
}
