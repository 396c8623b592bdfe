using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SettingsTests : GameTest
    {
        [Fact]
        public void ResolutionChosenAndSavedIsAppliedOnTheNextStart()
        {
            Start("mainMenu", "wait 1", "click SetupGame", "click PrevResolution", "click PrevResolution", "click SaveAndCloseButton");
            Assert.Contains("ResolutionWidth 1366", File.ReadAllText(GameFile("ConfigVideo.bum")));
            var screen = Start("mainMenu", "wait 1", "click SetupGame", "show");
            Assert.Contains("text ResolutionText: 1366 x 768", screen);
            Assert.Equal(1366, Screen.width);
        }

        [Fact]
        public void CancelLeavesTheVideoConfigAsItWas()
        {
            Start("mainMenu", "wait 1");
            var before = File.ReadAllText(GameFile("ConfigVideo.bum"));
            Play("click SetupGame", "click PrevResolution", "click CancelButton", "wait 1");
            Assert.Equal(before, File.ReadAllText(GameFile("ConfigVideo.bum")));
        }

        [Fact]
        public void ReboundKeyIsSavedAndShownOnTheNextStart()
        {
            Start("mainMenu", "wait 1", "click SetupGame", "click OpenKeybindingPanel", "click KeybindAttack", "key V", "wait 0.5");
            Assert.Contains("attackKeybind " + (int)KeyCode.V, File.ReadAllText(GameFile("ConfigKeybindings.bum")));
            KeybindingManager.attackKeybind = KeyCode.None;
            var screen = Start("mainMenu", "wait 1", "click SetupGame", "click OpenKeybindingPanel", "show");
            Assert.Contains("text attackKeybindText: Attack (V)", screen);
            Assert.Equal(KeyCode.V, KeybindingManager.attackKeybind);
            Play("click DefaultAllBindings", "wait 0.5");
            Assert.Equal(KeyCode.Alpha1, KeybindingManager.attackKeybind);
        }

        [Fact]
        public void GameplayToggleIsSavedOnCloseAndReadBack()
        {
            Start("mainMenu", "wait 1", "click SetupGame", "click OpenGameplayPanel", "click ActionCamToggle", "click CloseSetupPanels");
            Assert.Contains("EnableActionCam 0", File.ReadAllText(GameFile("ConfigGameplay.bum")));
            Start("mainMenu", "wait 1", "click SetupGame", "click OpenGameplayPanel", "wait 0.5");
            Assert.False(GameObject.Find("ActionCamToggle").GetComponent<Toggle>().isOn);
            Assert.True(GameObject.Find("EnemyCameraToggle").GetComponent<Toggle>().isOn);
        }

        [Fact]
        public void ConfigOfAnotherVersionIsRewrittenWithDefaults()
        {
            Start("mainMenu", "wait 1");
            var path = GameFile("ConfigVideo.bum");
            File.WriteAllText(path, File.ReadAllText(path).Replace("ConfigVideoVersion v", "ConfigVideoVersion old").Replace("ResolutionWidth 1920", "ResolutionWidth 1024"));
            Start("mainMenu", "wait 1");
            var text = File.ReadAllText(path);
            Assert.DoesNotContain("ConfigVideoVersion old", text);
            Assert.DoesNotContain("ResolutionWidth 1024", text);
        }
    }
}
