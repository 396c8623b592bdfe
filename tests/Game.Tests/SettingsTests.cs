/*
 * Checks that settings changed in the setup panels are written to the Config*.bum files and read
 * back when the main menu starts again. Each restart is a new Start on the main menu in the same
 * home folder, so only what the files hold carries over. Values are checked in the printed screen,
 * in the files' text and on objects looked up by name. Two tests carry a setting into the ship or
 * onto the grid to see it used there.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SettingsTests : GameTest
    {
        [Fact]
        public void ResolutionChosenAndSavedIsAppliedOnTheNextStart()
        {
            // Two PrevResolution clicks from the starting resolution land on a width of 1366,
            // which SaveAndCloseButton writes.
            Start("mainMenu", "wait 1", "click SetupGame", "click PrevResolution", "click PrevResolution", "click SaveAndCloseButton");
            Assert.Contains("ResolutionWidth 1366", File.ReadAllText(GameFile("ConfigVideo.bum")));
            var screen = Start("mainMenu", "wait 1", "click SetupGame", "show");
            Assert.Contains("text ResolutionText: 1366 x 768", screen);
            // Restarting applies the saved width to the screen, not just to the label.
            Assert.Equal(1366, Screen.width);
        }

        [Fact]
        public void CancelLeavesTheVideoConfigAsItWas()
        {
            Start("mainMenu", "wait 1");
            var before = File.ReadAllText(GameFile("ConfigVideo.bum"));
            // A resolution that is stepped but cancelled must leave the file byte for byte
            // unchanged.
            Play("click SetupGame", "click PrevResolution", "click CancelButton", "wait 1");
            Assert.Equal(before, File.ReadAllText(GameFile("ConfigVideo.bum")));
        }

        [Fact]
        public void ReboundKeyIsSavedAndShownOnTheNextStart()
        {
            // After KeybindAttack, the next key pressed becomes the binding; the short wait lets
            // it be taken and saved.
            Start("mainMenu", "wait 1", "click SetupGame", "click OpenKeybindingPanel", "click KeybindAttack", "key V", "wait 0.5");
            Assert.Contains("attackKeybind " + (int)KeyCode.V, File.ReadAllText(GameFile("ConfigKeybindings.bum")));
            // Clearing the static binding makes the next check prove that it was read from the
            // file on restart.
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
            // One click turns action cam from on to off, and closing the panels saves it as 0.
            Start("mainMenu", "wait 1", "click SetupGame", "click OpenGameplayPanel", "click ActionCamToggle", "click CloseSetupPanels");
            Assert.Contains("EnableActionCam 0", File.ReadAllText(GameFile("ConfigGameplay.bum")));
            Start("mainMenu", "wait 1", "click SetupGame", "click OpenGameplayPanel", "wait 0.5");
            Assert.False(GameObject.Find("ActionCamToggle").GetComponent<Toggle>().isOn);
            // The enemy camera toggle, left untouched, is still on.
            Assert.True(GameObject.Find("EnemyCameraToggle").GetComponent<Toggle>().isOn);
        }

        [Fact]
        public void ConfigOfAnotherVersionIsRewrittenWithDefaults()
        {
            Start("mainMenu", "wait 1");
            var path = GameFile("ConfigVideo.bum");
            // Marking the version as old and changing the width makes this a file the game must
            // not trust.
            File.WriteAllText(path, File.ReadAllText(path).Replace("ConfigVideoVersion v", "ConfigVideoVersion old").Replace("ResolutionWidth 1920", "ResolutionWidth 1024"));
            Start("mainMenu", "wait 1");
            var text = File.ReadAllText(path);
            Assert.DoesNotContain("ConfigVideoVersion old", text);
            Assert.DoesNotContain("ResolutionWidth 1024", text);
        }

        // Names set by code, the options on the grid, the volume sliders, the screen mode and quality after a restart.
        [Fact]
        public void RandomNamesSetByCodeAreSavedWhole()
        {
            Start("mainMenu", "wait 1", "click NewCampaign", "click LoadRandomNames", "click ExecuteNewCampaignGeneration", "wait 3");
            foreach (var key in new[] { "surName", "callsign" })
            {
                // Each saved name must equal a whole, trimmed entry of the matching name list, so
                // a name cut short fails.
                var list = ((TextAsset)Resources.Load("Names/" + (key == "surName" ? "Surnames" : "Callsigns"))).text.Split('\n').Select(n => n.Trim());
                Assert.Contains(Regex.Match(Save(), "^" + key + " (.*)$", RegexOptions.Multiline).Groups[1].Value.Trim(), list);
            }
        }

        [Fact]
        public void EnemyTrackingSavedOffKeepsTheCameraOnTheSquadInTheEnemyTurn()
        {
            // Enemy tracking is switched off and saved first. ToTheGrid restarts the menu, so only
            // the saved setting can carry it onto the grid.
            Start("mainMenu", "wait 1", "click SetupGame", "click OpenGameplayPanel", "click EnemyCameraToggle", "click CloseSetupPanels");
            ToTheGrid();
            var pivot = GameObject.Find("CamPivot").transform;
            var before = pivot.position;
            Play("click UIEndTurnButton", "wait 4");
            Assert.False(GameObject.Find("GAME_MAIN").GetComponent<GameController>().isPlayerTurn);
            // With the enemy turn under way, the camera pivot must not have moved.
            Assert.Equal(before, pivot.position);
        }

        [Fact]
        public void MusicVolumeSlidIsSavedAndHeardAfterARestart()
        {
            Start("mainMenu", "wait 1", "click SetupGame", "slide MusicVolumeSlider 0.6", "click SaveAndCloseButton");
            Assert.Contains("MusicVolume 0.6", File.ReadAllText(GameFile("ConfigAudio.bum")));
            Start("mainMenu", "wait 1", "click SetupGame");
            Assert.Equal(0.6f, GameObject.Find("MusicVolumeSlider").GetComponent<Slider>().value);
            // The music manager plays at the saved volume, not just the slider showing it.
            Assert.Equal(0.6f, GameObject.Find("_MusicManager(Clone)").GetComponent<MusicManager>().musicVolume);
        }

        [Fact]
        public void SfxVolumeSetInTheMenuIsHeardInTheShip()
        {
            Start("mainMenu", "wait 1", "click SetupGame", "slide SfxVolumeSlider 0.25", "click SaveAndCloseButton", "click NewCampaign", "click ExecuteNewCampaignGeneration", "wait 3");
            Assert.Equal("shipInteriorView", SceneManager.GetActiveScene().name);
            // The volume saved in the menu reaches GAME_MAIN in the ship interior that a new
            // campaign opens.
            Assert.Equal(0.25f, Object.FindObjectOfType<GAME_MAIN>().GetSFXVolume());
        }

        [Fact]
        public void WindowedModeAndQualityAreKeptAfterARestart()
        {
            Start("mainMenu", "wait 1", "click SetupGame", "click ToggleFullScreen", "click CycleQualityPreset", "click SaveAndCloseButton");
            // Save and close after show, writing the restored settings back so the file checks
            // below see them after a round trip.
            var screen = Start("mainMenu", "wait 1", "click SetupGame", "show", "click SaveAndCloseButton");
            Assert.Contains("text ResolutionText: 1920 x 1080 (W)", screen);
            Assert.Contains("text QualityPresetText: Fastest (1/6)", screen);
            var video = File.ReadAllText(GameFile("ConfigVideo.bum"));
            Assert.Contains("Fullscreen 0", video);
            Assert.Contains("QualityLevel 0", video);
        }
    }
}
