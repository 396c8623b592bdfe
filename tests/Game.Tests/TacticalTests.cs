/*
 * Drives the tactical scene through saves on disk. ShipSave builds the text of a ship-side save
 * with four marines, a level type and a seed, and Launch writes that text as both the save and its
 * backup, then loads the tactical scene with the persist flag object present. The tests read the
 * level back from the scene's wall and door object names, or from the save the scene writes on
 * entry, reload it through the main menu's LoadGame, and compare. ShipSave and Launch are public
 * static, so other test classes can reuse them to reach a generated level.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>The tactical grid (squareTileShipInterior), entered as from the ship with a save of four marines.</summary>
    public class TacticalTests : GameTest
    {

        /// <summary>
        /// Sorting the names makes two loads of the same level compare as equal arrays, whatever
        /// order the scene returns its objects in.
        /// </summary>
        static string[] Level()
        {
            return EngineLoop.AllSceneObjects().Select(g => g.name).Where(n => n.StartsWith("WallTile_") || n.StartsWith("door_")).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void LaunchedMissionGeneratesTheLevelAndWritesItsEntrySave()
        {
            Launch(ShipSave(2, 1234));
            var screen = Play("wait 2", "show");
            Assert.Contains("scene: squareTileShipInterior", screen);
            // These are marine 0's given name, callsign and surname as ShipSave builds them from
            // its index.
            Assert.Contains("text SelectedUnitNameText: Pvt. Ann0 \"Ace0\" Lee0", screen);
            var save = Save();
            // Map indices run over a 64 by 64 grid, and node_32_32 is its middle, so a written
            // level has one LevelData_ line per cell: 64 × 64 = 4096.
            Assert.Equal(4096, save.Split('\n').Count(l => l.StartsWith("LevelData_")));
            Assert.Contains("InTacticalField 1", save);
            Assert.Contains("LevelDataType 2", save);
            // ShipSave gives every marine mapIndex -1, so the entry save must have replaced all of
            // them with real cells.
            Assert.DoesNotContain("mapIndex -1", save);
            // ShipSave writes EnemyUnits 0, so the ten enemies come from generating level type 2
            // with seed 1234.
            Assert.Contains("EnemyUnits 10", save);
            Assert.NotNull(GameObject.Find("node_32_32"));
            Assert.NotEmpty(Level());
        }

        [Fact]
        public void TheSavedSeedAndTilesRebuildTheSameLevel()
        {
            Launch(ShipSave(3, 777));
            Play("wait 2");
            var first = Level();
            // Start goes back through the main menu, so this level is rebuilt from the save
            // written at launch and is not generated afresh.
            var screen = Start("mainMenu", "click LoadGame", "wait 3", "show");
            Assert.Contains("scene: squareTileShipInterior", screen);
            Assert.Equal(first, Level());
            Assert.Contains("LevelDataSeed 777", Save());
        }

        [Fact]
        public void ADoorSavedOpenIsLoadedOpenInItsOwnCell()
        {
            Launch(ShipSave(2, 1234));
            Play("wait 2");
            var lines = File.ReadAllLines(GameFile("Save.bum"));
            // Each LevelData_ line is a cell key, a space, and the node type as an integer, so the
            // line's end identifies the first closed door.
            int door = System.Array.FindIndex(lines, l => l.StartsWith("LevelData_") && l.EndsWith(" " + (int)LevelGenerator.NodeType.closedDoor));
            // The key splits on '_' into its prefix, x and z, so cell[1] and cell[2] are the
            // door's grid coordinates.
            var cell = lines[door].Split(' ')[0].Split('_');
            // Only the type after the key is rewritten, so the cell stays the same and only its
            // state changes.
            lines[door] = lines[door].Split(' ')[0] + " " + (int)LevelGenerator.NodeType.openedDoor;
            File.WriteAllLines(GameFile("Save.bum"), lines);
            Start("mainMenu", "click LoadGame", "wait 5");
            var handler = GameObject.Find("door_" + cell[1] + "_" + cell[2]).GetComponent<DoorHandler>();
            Assert.False(handler.doorClosed);
            // Zeroing the height leaves (x, 0, z), so the reloaded door must stand exactly on the
            // grid coordinates of the cell it was saved in.
            Assert.Equal(new Vector3(float.Parse(cell[1]), 0f, float.Parse(cell[2])), Vector3.Scale(handler.transform.position, new Vector3(1f, 0f, 1f)));
        }

        [Fact]
        public void EscapeTypedIntoTheOpenConsoleStaysInTheConsole()
        {
            Launch(ShipSave(2, 1234));
            // BackQuote opens the console. An Escape typed there must not also open the pause
            // menu, or MenuResume would be on screen.
            Assert.DoesNotContain("MenuResume", Play("wait 2", "key BackQuote", "key Escape", "show"));
        }

        /// <summary>A save as the ship writes it at launch: flagged in the tactical field, no level yet.</summary>
        public static string ShipSave(int levelType, int seed)
        {
            // TurnTests switches modes by replacing the exact text "GameMode 1", so changing that
            // header breaks that replacement.
            var l = new System.Collections.Generic.List<string> { "Save v0.7.9a", "SaveVersion v0.7.9a", "START Save", "GameMode 1" };
            for (int k = 0; k < 3; k++) l.AddRange(new[] { "ShipName" + k + " S" + k, "ShipType" + k + " 0", "ShipDuty" + k + " 0" });
            l.AddRange(new[] { "CurrentWarpSystem 0", "MissionIndex 1", "InTacticalField 1", "LevelNumber 1" });
            for (int k = 0; k < 8; k++) l.Add("MissionStatus" + k + " 0");
            l.AddRange(new[] { "SquadAmmo 200", "MarineData 4" });
            // These keys are paired by position with vals below, and both have 28 entries. A
            // shorter vals throws in Select, and any extra values are ignored.
            var keys = "class portrait givenName surName callsign militaryRank serialNumber level experience currentHealth maximumHealth currentAction maximumAction currentAttacks maximumAttacks armorRating weaponIndex weaponDamageMod weaponCritDamageMod weaponCritRangeMod weaponAccuracyMod weaponAmmoToFireMod aggression initiative empathy confidence will mapIndex".Split(' ');
            for (int m = 0; m < 4; m++)
            {
                // Marine m gets class m and weapon index m, serial 100 + m, health and action 4 of
                // 4, one attack and armour 2.
                var vals = new[] { "" + m, "p", "Ann" + m, "Lee" + m, "Ace" + m, "Pvt", "" + (100 + m), "0", "0", "4", "4", "4", "4", "1", "1", "2", "" + m, "0", "0", "0", "0", "0", "1", "1", "1", "1", "1", "-1" };
                l.Add("marine " + m);
                l.AddRange(keys.Select((k, i) => k + " " + vals[i]));
                // All eight talents start False. Tests turn individual ones on by replacing the
                // text "talentNN False" after a given marine's header.
                l.AddRange(new[] { 11, 12, 21, 22, 31, 32, 41, 42 }.Select(t => "talent" + t + " False"));
                l.AddRange("promoted speedy assaulted missed lizEngland meatshield spotted veteran boarded ammoHog locked hacked lootMonger hulked promotedRank speedyRank assaultedRank lizEnglandRank meatshieldRank veteranRank ammoHogRank humanDamageDealt alienDamageDealt robotDamageDealt humanDamageTaken alienDamageTaken robotDamageTaken".Split(' ').Select(k => k + " 0"));
                // Only marine 0 is flagged as commander.
                l.AddRange(new[] { "isCommander " + (m == 0 ? 1 : 0), "armor 1", "unitAbility1 0", "unitAbility2 0", "unitAbility3 0" });
                l.AddRange(Enumerable.Range(0, 40).Select(a => "marineAction" + a + " " + (a < 3 ? 1 : 0)));
                var parts = new[] { "head", "chest", "arms", "legs", "pack" };
                // The piece index m * 5 + p runs from 0 to 19, so no two of the twenty armour
                // parts share a piece. Every colour channel is 1.
                for (int p = 0; p < 5; p++)
                    l.AddRange(new[] { parts[p] + " x", "piece " + (m * 5 + p), parts[p] + "ColorR 1", parts[p] + "ColorG 1", parts[p] + "ColorB 1", parts[p] + "ColorA 1" });
            }
            l.AddRange(new[] { "EnemyUnits 0", "LevelDataSeed " + seed, "LevelDataType " + levelType, "PlaythroughData", "PlayerRunScore 0", "ResourceData", "Credits 10", "ShipAmmo 10",
                "UniverseData", "PlayerShipXPosition 0", "PlayerShipYPosition 0", "PlayerShipZPosition 0", "PlayerShipCrew 0", "PlayerShipCredits 0", "MarineRelationships 0", "END Save" });
            // The trailing newline ends the last line, END Save, like every other line.
            return string.Join(System.Environment.NewLine, l) + System.Environment.NewLine;
        }

        /// <summary>Writes the save where the game keeps it and enters the tactical scene as the ship's launch does.</summary>
        public static void Launch(string save)
        {
            // XDG_CONFIG_HOME must be set. CreateDirectory throws on a null path.
            Directory.CreateDirectory(System.Environment.GetEnvironmentVariable("XDG_CONFIG_HOME"));
            Launcher.Driver.Start("mainMenu");
            // The save folder is the first directory named Saves anywhere under HOME, so it must
            // already exist once the main menu has started.
            var dir = Directory.GetDirectories(System.Environment.GetEnvironmentVariable("HOME"), "Saves", SearchOption.AllDirectories).First();
            File.WriteAllText(Path.Combine(dir, "Save.bum"), save);
            File.WriteAllText(Path.Combine(dir, "Save.bumbackup"), save);
            // This recreates the named flag object that the ship's launch leaves behind, with its
            // PersistObject component, before the tactical scene loads.
            new GameObject("_PersistFromInteriorFlag").AddComponent<PersistObject>();
            SceneManager.LoadScene("squareTileShipInterior");
            // LoadScene completes on a later frame, so frames are advanced before the tests
            // inspect the scene.
            Launcher.Driver.Frames(2);
        }
    }
}
