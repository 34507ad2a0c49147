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
    }
}
