using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace ProjectRpg.Tests
{
    [Collection("Engine")]
    public class EngineTests : IDisposable
    {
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
            Assert.NotEqual(1234, gold.Value);

            SecureID detected = SecureID.None;
            Action<SecureID> handler = id => detected = id;
            MemorySecureManager.InvalidMemoryDetectHandlerList += handler;
            try
            {
                Assert.True(gold.CheckSecure());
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
        public void EncryptedPlayerPrefsKeepAValueAcrossAReload()
        {
            EncryptedPlayerPrefs.SetString("nickname", "Tester");
            EncryptedPlayerPrefs.SetInt("stage", 7);
            EncryptedPlayerPrefs.Save();
            PlayerPrefs.Reload();

            Assert.Equal("Tester", EncryptedPlayerPrefs.GetString("nickname"));
            Assert.Equal(7, EncryptedPlayerPrefs.GetInt("stage"));
            Assert.False(PlayerPrefs.HasKey("nickname"));
        }
    

        [Fact]
        public void AComponentLookedUpOnAPlaceholderIsFilledBeforeItsAwakeWhichRanIfTheObjectWasActive()
        {
            // a list's blank item prefab taking its item class (the scenario tool's event row): Awake fills its drop-downs
            var row = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("listItemPrefab"));
            row.GetComponent<ScenarioTool.ScenarioEventUI>();
            Assert.Contains(row.GetComponentsInChildren<UnityEngine.UI.Dropdown>(true), d => d.options.Count == Enum.GetNames(typeof(NpcEffect)).Length);

            // a pooled model (made active, then put into a hidden view) taking its model class: its Awake has run
            var model = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Chr_Model"));
            var view = new GameObject("ModelView");
            model.transform.SetParent(view.transform, false);
            view.SetActive(false);
            Assert.NotNull(model.GetComponent<BattleObjectComponent>().Status);
        }
    }
}
