/*
 * Opens the galaxy map scene on a campaign save that the test writes itself, then clicks through
 * the map and reads the save file and scene loads back. Open builds the save line by line at the
 * path FileManager reports and starts universeView. Only then does it subscribe to scene loads, so
 * loaded records the scenes the map moves to afterwards. Save reads single values back out of the
 * save file the game rewrites.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>The galaxy map (universeView), started on a campaign save as the ship interior leaves it.</summary>
    public class GalaxyTests : GameTest
    {
        /// <summary>
        /// Names of scenes loaded after Open, in load order; empty means the map never left.
        /// </summary>
        readonly List<string> loaded = new List<string>();


        /// <summary>
        /// Reaches FileManager's GetSaveFileCompletePath through a subclass, so the test writes to
        /// the same path the game reads.
        /// </summary>
        class SavePath : FileManager { public string Get() { return GetSaveFileCompletePath(); } }

        /// <summary>Writes the keys of a campaign save that the galaxy map reads, then opens the map.</summary>
        string Open(int credits = 6000, string statuses = "00000000", int marines = 4)
        {
            var path = new GameObject().AddComponent<SavePath>().Get();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var lines = new List<string> { "Save", "SaveVersion v0.7.9a", "START Save", "GameMode 1", "CurrentWarpSystem 1", "MissionIndex 0", "InTacticalField 0", "LevelNumber 0" };
            // One MissionStatusN key per character: the default "00000000" gives MissionStatus0 to
            // MissionStatus7 all 0, and "11000000" sets the first two to 1.
            for (int i = 0; i < statuses.Length; i++) lines.Add("MissionStatus" + i + " " + statuses[i]);
            lines.AddRange(new[] { "SquadAmmo 200", "MarineData " + marines, "LevelDataSeed 7", "LevelDataType 0", "PlayerRunScore 0",
                "Credits " + credits, "ShipAmmo 3", "PlayerShipXPosition 0", "PlayerShipYPosition 0", "PlayerShipZPosition 25" });
            File.WriteAllLines(path, lines);
            var screen = Start("universeView");
            SceneManager.sceneLoaded += (s, m) => loaded.Add(s.name);
            return screen;
        }

        string Save(string key)
        {
            // Matching the key plus a space keeps MissionStatus1 from matching MissionStatus10.
            // For the line "Credits 6000" and key "Credits" the result is "6000"; null means there
            // is no such line.
            foreach (var line in File.ReadAllLines(GameFile("Save.bum")))
                if (line.StartsWith(key + " ")) return line.Substring(key.Length + 1);
            return null;
        }

        [Fact]
        public void OpeningTheMapShowsTheSystemAndTheBriefing()
        {
            Open();
            var screen = Play("wait 5", "show");
            Assert.Contains("text MandrakeMoonLabel: Mandrake Moon\\n<size=128><color=#ff0000>[Enemy Control]", screen);
            Assert.Contains("text MarineStripText: Primary Objective: Neutralize planetary energy beams and retake the space station.", screen);
            Assert.Contains("text ShipStatusLabel: Ship Idling", screen);
            Assert.Equal("1", Save("MissionStatus0"));
        }

        [Fact]
        public void ClickingInSpaceFliesTheShipThere()
        {
            Open();
            Assert.Contains("text ShipStatusLabel: Ship Moving", Play("click Space_East", "show"));
            Assert.Contains("text ShipStatusLabel: Ship Idling", Play("wait 4", "show"));
            // The ship ends at X 30 and keeps the Z of 25 that Open wrote.
            Assert.Equal("(30.0, 0.0, 25.0)", GameObject.Find("Delhi").transform.position.ToString());
        }

        [Fact]
        public void OrbitingAPlanetTakesItsMissionToTheShip()
        {
            Open();
            var screen = Play("click ScredMinor", "wait 4", "show");
            Assert.Contains("ScredMinorOrbitInfoPanel, EnterOrbit", screen);
            Play("click EnterOrbit", "wait 3");
            Assert.Equal("2", Save("MissionIndex"));
            Assert.Equal(new[] { "40", "20" }, new[] { Save("PlayerShipXPosition"), Save("PlayerShipYPosition") });
            Assert.Equal(new[] { "shipInteriorView" }, loaded);
        }

        [Fact]
        public void WarpingMovesTheShipToTheOtherSystem()
        {
            Open();
            var screen = Play("click WarpToTiorenSystem", "wait 1", "show");
            Assert.Contains("text ShipStatusLabel: SHIP WARPING", screen);
            // While warping, the printed button list is empty; carriage returns are dropped so the
            // match holds on either line ending.
            Assert.Contains("buttons: \n", screen.Replace("\r", ""));
            // Sixteen more seconds finish the warp, after which the other system's warp button is
            // offered.
            Assert.Contains("WarpToGarkoddSystem", Play("wait 16", "show"));
            Assert.Equal("2", Save("CurrentWarpSystem"));
            Assert.Equal("10000", Save("PlayerShipZPosition"));
        }

        [Fact]
        public void EnteringTheShipLoadsTheShipInterior()
        {
            Open();
            Play("click Space_North", "wait 3", "click EnterSpaceship", "wait 3");
            Assert.Equal("30", Save("PlayerShipYPosition"));
            Assert.Equal(new[] { "shipInteriorView" }, loaded);
        }

        [Fact]
        public void RecruitingFromTheMapSaysWhatStopsIt()
        {
            Open(credits: 4999);
            Assert.Contains("text RecruitMarineErrorText: Need 5000 credits to recruit!", Play("click RecruitMarineButton", "show"));
            Assert.DoesNotContain("RecruitMarineErrorText", Play("wait 3", "show"));
            // A second Open overwrites the save and restarts the map, here with enough credits and
            // six marines, so only the limit can block recruiting.
            Open(credits: 9000, marines: 6);
            Assert.Contains("text RecruitMarineErrorText: Max of 6 marines reached!", Play("click RecruitMarineButton", "show"));
        }

        /// <summary>A planet the player holds shows so, offers no orbit, and the briefing counts its beam.</summary>
        [Fact]
        public void AFreedPlanetIsPlayerControlled()
        {
            Open(statuses: "11000000");
            var screen = Play("click MandrakeMoon", "wait 5", "show");
            Assert.Contains("Mandrake Moon\\n<size=128><color=#00aee0>[Player Control]", screen);
            Assert.Contains("text MarineStripText: 1 energy beams disabled", screen);
            Assert.DoesNotContain("EnterOrbit", screen);
        }
    }
}
