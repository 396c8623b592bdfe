/*
 * Tests of how a mission ends: each test writes a ship save through TacticalTests, drives the game
 * with Play commands and checks three things. It reads the printed screen, which Play returns only
 * from the previous call onward. It reads the save and score files under the temporary home
 * through Save and GameFile. It reads live components found by name. Some tests edit the save's
 * lines or a component's fields directly, then let the game run on with "wait" commands to see
 * what it does next.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>How a mission ends: the pause menu, the abort, the win and the loss.</summary>
    public class MissionEndTests : GameTest
    {
        // The layout is drawn before the level's seed is set, and a small one can leave no cell for its
        // clutter (GetValidClutterPosition never returns): a fixed start keeps these tests' levels the same.
        public MissionEndTests() { Random.InitState(1); }


        /// <summary>
        /// Looked up anew on each call, so after a load the test reads whatever GAME_MAIN object
        /// the scene then holds.
        /// </summary>
        static GameController Game() { return GameObject.Find("GAME_MAIN").GetComponent<GameController>(); }

        [Fact]
        public void PauseMenuResumesSavesAndQuitsToTheMenuToContinue()
        {
            TacticalTests.Launch(TacticalTests.ShipSave(2, 1234));
            var screen = Play("wait 2", "key Escape", "show");
            Assert.Contains("MenuResume, LoadSaveGame, ConfirmAbortMission, MenuQuitToMainMenu", screen);
            // Play returns only what was printed since the previous call, so this checks just the
            // screen after resuming.
            Assert.DoesNotContain("MenuResume", Play("click MenuResume", "show"));
            // With the launch's save deleted, the next assertion can only pass if MenuSaveGame
            // writes a new file; otherwise Save returns null and the assertion fails.
            File.Delete(GameFile("Save.bum"));
            Play("key Escape", "click MenuSaveGame");
            Assert.Contains("ItemPickups 0", Save());
            Assert.Contains("scene: squareTileShipInterior", Play("click LoadSaveGame", "wait 1", "show"));
            Assert.Contains("scene: mainMenu", Play("key Escape", "click MenuQuitToMainMenu", "wait 3", "show"));
            Assert.Contains("text SelectedUnitNameText: Pvt. Ann0", Play("click LoadGame", "wait 3", "show"));
        }

        [Fact]
        public void ASaveAskedForWhileAnotherIsInProgressIsWrittenOnceThatOneEnds()
        {
            TacticalTests.Launch(TacticalTests.ShipSave(2, 1234));
            Play("wait 2");
            var saveManager = GameObject.Find("_SaveManager").GetComponent<SaveManager>();
            File.Delete(GameFile("Save.bum"));
            // Setting the flag directly makes the save manager see a save already in progress, so
            // the menu's request has to wait.
            saveManager.currentlySavingFile = true;
            Play("key Escape", "click MenuSaveGame", "wait 1");
            Assert.Null(GameFile("Save.bum"));
            saveManager.currentlySavingFile = false;
            Play("wait 1");
            // The deferred save is written on a later frame, and the file must run through to its
            // closing "END Save" line.
            Assert.EndsWith("END Save", Save().TrimEnd());
        }

        [Fact]
        public void AbortStripsTheSaveThenRetriesTheLevelOrReturnsToTheShip()
        {
            TacticalTests.Launch(TacticalTests.ShipSave(2, 1234));
            Assert.Contains("AbortMission, BelayAbortMission", Play("wait 2", "key Escape", "click ConfirmAbortMission", "show"));
            // The pause menu's own "ConfirmAbortMission" contains "AbortMission", so it is cut
            // from the text before checking that the confirmation buttons are gone.
            Assert.DoesNotContain("AbortMission", Play("click BelayAbortMission", "show").Replace("ConfirmAbortMission", ""));
            Assert.Contains("ReturnToShip, ReturnToLevel", Play("click ConfirmAbortMission", "click AbortMission", "show"));
            // After an abort the save keeps the mission and its seed (the 1234 given to ShipSave),
            // leaves the field and holds no stored level lines.
            var save = Save();
            Assert.Contains("MissionIndex 1", save);
            Assert.Contains("InTacticalField 0", save);
            Assert.Contains("LevelDataSeed 1234", save);
            Assert.DoesNotContain("LevelData_", save);
            Assert.Contains("text SelectedUnitNameText: Pvt. Ann0", Play("click ReturnToLevel", "wait 3", "show"));
            Assert.Contains("InTacticalField 1", Save());
            Assert.Equal(4, Game().lg.currentLevelType); // the aborted mission's (Mandrake Moon's) kind of level, retried
            // A second abort, this time back to the ship, resets the mission index to 0 in the
            // save.
            var ship = Play("key Escape", "click ConfirmAbortMission", "click AbortMission", "click ReturnToShip", "wait 2", "show");
            Assert.Contains("scene: shipInteriorView", ship);
            Assert.Contains("MissionIndex 0", Save());
        }

        [Fact]
        public void KillingEveryEnemyShowsTheDebriefingAndGoesOnToTheNextLevel()
        {
            TacticalTests.Launch(TacticalTests.ShipSave(2, 1234));
            Play("wait 2");
            // Both the health and the dead flag are set for every unit in the enemy list, and the
            // game is then left to notice the win on its own during the wait.
            foreach (var enemy in Game().units[1]) { enemy.ModHealth(-enemy.health); enemy.enemyIsDead = true; }
            var screen = Play("wait 6", "show");
            Assert.Contains("text PlayerWinTopText: \\nMandrake Moon\\nLevel 2 of 3 cleared!", screen);
            Assert.Contains("Enemy Unit Killed", screen);
            Assert.Contains("MissionStatus1 1", Save());
            Assert.Contains("PlayerRunScore 1000", Save());
            // Closing the debriefing moves on to level 2 with all four marines still on the squad.
            screen = Play("wait 2", "click CloseMissionDebriefingScreen", "wait 3", "show");
            Assert.DoesNotContain("PlayerWinTopText", screen);
            Assert.Contains("LevelNumber 2", Save());
            Assert.Equal(4, Game().units[0].Count);
        }

        [Fact]
        public void TheLastMissionsLastLevelShowsTheVictoryAndEndsTheRun()
        {
            // The edited save starts on the final level of mission index 7, so one win ends the
            // whole run.
            TacticalTests.Launch(TacticalTests.ShipSave(2, 1234).Replace("MissionIndex 1", "MissionIndex 7").Replace("LevelNumber 1", "LevelNumber 2"));
            // The back quote opens the console, the typed command runs on Return, and a second
            // back quote closes the console again.
            Play("wait 2", "key BackQuote", "type playerwin", "key Return", "key BackQuote");
            var screen = Play("wait 3", "click CloseMissionDebriefingScreen", "wait 1", "show");
            Assert.Contains("Your <color=yellow>Score</color> this run was:\\n8000", screen);
            // Ending the run deletes the save, and the score is recorded in RunScores.bum with
            // zero padding, as "08000".
            Assert.Null(GameFile("Save.bum"));
            Assert.Contains("text scoresText: Score", Play("click SlowLoadMainMenuScene", "wait 1", "click HighScores", "show"));
            Assert.Contains("08000", File.ReadAllText(GameFile("RunScores.bum")));
        }

        [Fact]
        public void TheCommandersDeathShowsTheDefeatAndEndsTheRun()
        {
            TacticalTests.Launch(TacticalTests.ShipSave(2, 1234));
            var screen = Play("wait 2", "key BackQuote", "type playerlose", "key Return", "key BackQuote", "show");
            Assert.Contains("text EnemyWinUIText: Pvt. Ann0 \"Ace0\" Lee0 has died.", screen);
            Assert.Null(GameFile("Save.bum"));
            Assert.NotNull(GameFile("RunScores.bum"));
            Assert.Contains("scene: mainMenu", Play("click SlowLoadMainMenuScene", "wait 1", "show"));
        }

        // The pause menu's load, the debriefing of a set's last level, a mission lost by play.

        [Fact]
        public void LoadSaveGamePutsOnTheFieldWhatTheSaveHolds()
        {
            TacticalTests.Launch(TacticalTests.ShipSave(2, 1234));
            Play("wait 2", "key Escape", "click MenuSaveGame");
            var saved = Save();
            // A change made only in memory; if loading restores the saved state, saving again
            // gives the same text as before.
            Game().units[1][0].ModHealth(-1);
            Play("click LoadSaveGame", "wait 3");
            Assert.Equal(4, Game().units[0].Count);
            Assert.Equal(10, Game().units[1].Count);
            Play("key Escape", "click MenuSaveGame");
            Assert.Equal(saved, Save());
        }

        [Fact]
        public void TheSetsLastLevelShowsTheSavedScoreAndEveryRowThenResetsTheLevelCount()
        {
            // Mission index 2 at level number 2 is shown as level 3 of 3, the last level of that
            // set.
            TacticalTests.Launch(TacticalTests.ShipSave(2, 1234).Replace("MissionIndex 1", "MissionIndex 2").Replace("LevelNumber 1", "LevelNumber 2"));
            var screen = Play("wait 2", "key BackQuote", "type playerwin", "key Return", "key BackQuote", "show");
            Assert.Contains("Level 3 of 3 cleared!\\n\\nRun Score: 5000", screen);
            Assert.Contains("PlayerRunScore 5000", Save());
            Assert.Contains("Planet Cleared\\nStation Cleared\\n</color>", screen);
            Assert.Contains("scene: shipInteriorView", Play("wait 2", "click CloseMissionDebriefingScreen", "wait 4", "show"));
            // Both the save and the live GAME_MAIN component must show the level count reset after
            // returning to the ship.
            Assert.Contains("LevelNumber 0", Save());
            Assert.Equal(0, GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>().levelNumber);
        }

        [Fact]
        public void TheCommanderKilledByTheEnemyIsNamedAndTheRunIsScoredOnce()
        {
            TacticalTests.Launch(TacticalTests.ShipSave(2, 1234).Replace("PlayerRunScore 0", "PlayerRunScore 1234"));
            Play("wait 2");
            // The squad's commander, at 1 health without armour, has every enemy on the nearest free floor.
            var lines = File.ReadAllLines(GameFile("Save.bum"));
            // Map indices are row * 64 + column, as the i / 64 and i % 64 lookups into mazeRoom
            // show: index 130 is row 2, column 2.
            int at = Game().units[0][0].mapIndex, enemy = 0;
            // Returns the first line that starts with the key, so only the first unit's health and
            // armour lines are changed.
            System.Func<string, int> first = key => System.Array.FindIndex(lines, l => l.StartsWith(key));
            lines[first("currentHealth ")] = "currentHealth 1";
            lines[first("armorRating ")] = "armorRating 0";
            // Floor cells (mazeRoom value 1) that no marine occupies, ordered by grid distance
            // from the commander: from 130, cell 195 (row 3, column 3) is at distance 2. OrderBy
            // is stable, so cells at equal distance keep index order.
            var free = Enumerable.Range(0, 4096).Where(i => Game().lg.mazeRoom[i / 64, i % 64] == 1 && Game().units[0].All(u => u.mapIndex != i))
                .OrderBy(i => System.Math.Abs(i / 64 - at / 64) + System.Math.Abs(i % 64 - at % 64)).ToList();
            // Each enemy gets the next free cell in turn.
            for (int i = 0; i < lines.Length; i++) if (lines[i].StartsWith("enemyMapIndex ")) lines[i] = "enemyMapIndex " + free[enemy++];
            File.WriteAllLines(GameFile("Save.bum"), lines);
            // Loading the edited file from the main menu puts its changes on the field.
            Start("mainMenu", "click LoadGame", "wait 5");
            // A turn event at the next player turn pauses the game until its popup is closed.
            var screen = Play("click UIEndTurnButton", "wait 15", "click ClosePopupMessage", "wait 6", "show");
            Assert.Contains("text EnemyWinUIText: Pvt. Ann0 \"Ace0\" Lee0 has died.", screen);
            // Blank lines are dropped; exactly one row shows the run was scored once.
            var runs = File.ReadAllLines(GameFile("RunScores.bum")).Where(l => l.Length > 0).ToList();
            Assert.Single(runs);
            // The row's first field is parsed as a number, which drops zero padding such as
            // "08000" to 8000, and that number must appear in the debriefing's score line.
            Assert.Contains("Run Score: " + int.Parse(runs[0].Split(' ')[0]) + "\n", screen);
        }

        [Fact]
        public void AllMarinesDeadLatchesTheEnemysWinWithoutAScreen()
        {
            TacticalTests.Launch(TacticalTests.ShipSave(2, 1234));
            Play("wait 2");
            foreach (var marine in Game().units[0]) marine.playerUnitIsDead = true;
            var screen = Play("wait 6", "show");
            // The mission end is flagged even though neither the win text nor the loss text is
            // shown.
            Assert.True(Game().missionEndSet);
            Assert.DoesNotContain("PlayerWinTopText", screen);
            Assert.DoesNotContain("EnemyWinUIText", screen);
        }
    }
}
