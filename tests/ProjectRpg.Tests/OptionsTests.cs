using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ProjectRpg.Tests
{
    /// <summary>The options screen from the village: its tabs' toggles change the settings, kept for the next start.</summary>
    [Collection("GameServer")]
    public sealed class OptionsTests : IDisposable
    {
        public OptionsTests(GameServerFixture server)
        {
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            var options = Singleton<GameOptionInfo>.Instance;
            options.SetGraphicQuality(GameOptionInfo.EnumGameOption.High, false);
            options.SetBgmMute(false);
            options.SetAutoClose(false);
            options.SaveOptionInfos();
            EngineLoop.Reset();
        }

        static Toggle Toggle(string name)
        {
            return UnityEngine.Object.FindObjectsOfType<Toggle>().Single(t => t.gameObject.name == name);
        }

        static string DialogText()
        {
            var dialog = PlayerSession.Await(() => UnityEngine.Object.FindObjectsOfType<SystemDialog>().FirstOrDefault(d => d.gameObject.activeInHierarchy));
            return string.Concat(dialog.GetComponentsInChildren<Text>().Select(t => t.text));
        }

        [Fact]
        public void TogglesChangeTheSettingsThatTheNextStartShows()
        {
            PlayerSession.StartGame("options", "OptUser");
            PlayerSession.Run("press VillageUI OnClickGameOption");
            Assert.True(Toggle("GraphicHighToggle").isOn);
            Assert.True(Toggle("BgmOnToggle").isOn);

            // the graphics change waits for the next start, and says so
            PlayerSession.Run("click GraphicLowToggle");
            Assert.Equal(GameData.Instance.GetString(StringID.UiAlertGraphicOptionChange), DialogText());
            PlayerSession.Run("click ButtonOk");
            PlayerSession.Run("click BgmOffToggle");
            Assert.True(Singleton<GameOptionInfo>.Instance.IsBgmMute);
            // each pair is a group: turning one on turns the other off, so BGM comes back with one click
            PlayerSession.Run("click BgmOnToggle");
            Assert.Equal(0, Singleton<GameOptionInfo>.Instance.BgmMute);
            Assert.False(Toggle("BgmOffToggle").isOn);
            PlayerSession.Run("click BgmOffToggle");

            // refusing friend invites is not there yet: a notice, and accepting is selected again
            PlayerSession.Run("click RejectInviteFriendToggle");
            Assert.Equal(GameData.Instance.GetString(StringID.UiAlertPopupPreparingUpdate), DialogText());
            PlayerSession.Run("click ButtonOk");
            Assert.True(Toggle("AcceptInviteFriendToggle").isOn);

            PlayerSession.Run("click SubTabToggle");
            PlayerSession.Run("click AutoCloseOnToggle");
            // the tabs too: the game tab is clicked back to
            PlayerSession.Run("click GameTabToggle");
            Assert.False(Toggle("SubTabToggle").isOn);
            Assert.True(Toggle("GraphicLowToggle").gameObject.activeInHierarchy);
            // the village saves the options when their screen closes
            PlayerSession.Run("press GameOptionUI DestroyUI");

            EngineLoop.Reset();
            PlayerPrefs.Reload();
            PlayerSession.StartGame("options", "OptUser");
            PlayerSession.Run("press VillageUI OnClickGameOption");
            Assert.True(Toggle("GraphicLowToggle").isOn);
            Assert.False(Toggle("GraphicHighToggle").isOn);
            Assert.True(Toggle("BgmOffToggle").isOn);
            PlayerSession.Run("click SubTabToggle");
            Assert.True(Toggle("AutoCloseOnToggle").isOn);
            Assert.False(Toggle("AutoCloseOffToggle").isOn);
        }
    }
}
