using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>How a mission ends: the pause menu, the abort, the win and the loss (issue 12).</summary>
    public class MissionEndTests : GameTest
    {
        // The layout is drawn before the level's seed is set, and a small one can leave no cell for its
        // clutter (GetValidClutterPosition never returns): a fixed start keeps these tests' levels the same.
        public MissionEndTests() { Random.InitState(1); }


        static GameController Game() { return GameObject.Find("GAME_MAIN").GetComponent<GameController>(); }

        [Fact]
        public void PauseMenuResumesSavesAndQuitsToTheMenuToContinue()
        {
            TacticalTests.Launch(TacticalTests.ShipSave(2, 1234));
            var screen = Play("wait 2", "key Escape", "show");
            Assert.Contains("MenuResume, LoadSaveGame, ConfirmAbortMission, MenuQuitToMainMenu", screen);
            Assert.DoesNotContain("MenuResume", Play("click MenuResume", "show"));
            File.Delete(GameFile("Save.bum"));
            Play("key Escape", "click MenuSaveGame");
            Assert.Contains("ItemPickups 0", Save());
            Assert.Contains("scene: squareTileShipInterior", Play("click LoadSaveGame", "wait 1", "show"));
            Assert.Contains("scene: mainMenu", Play("click MenuQuitToMainMenu", "wait 3", "show"));
            Assert.Contains("text SelectedUnitNameText: Pvt. Ann0", Play("click LoadGame", "wait 3", "show"));
        }

        [Fact]
        public void AbortStripsTheSaveThenRetriesTheLevelOrReturnsToTheShip()
        {
            TacticalTests.Launch(TacticalTests.ShipSave(2, 1234));
            Assert.Contains("AbortMission, BelayAbortMission", Play("wait 2", "key Escape", "click ConfirmAbortMission", "show"));
            Assert.DoesNotContain("AbortMission", Play("click BelayAbortMission", "show").Replace("ConfirmAbortMission", ""));
            Assert.Contains("ReturnToShip, ReturnToLevel", Play("click ConfirmAbortMission", "click AbortMission", "show"));
            var save = Save();
            Assert.Contains("MissionIndex 0", save);
            Assert.Contains("InTacticalField 0", save);
            Assert.Contains("LevelDataSeed 1234", save);
            Assert.DoesNotContain("LevelData_", save);
            Assert.Contains("text SelectedUnitNameText: Pvt. Ann0", Play("click ReturnToLevel", "wait 3", "show"));
            Assert.Contains("InTacticalField 1", Save());
            var ship = Play("key Escape", "click ConfirmAbortMission", "click AbortMission", "click ReturnToShip", "wait 2", "show");
            Assert.Contains("scene: shipInteriorView", ship);
        }

        [Fact]
        public void KillingEveryEnemyShowsTheDebriefingAndGoesOnToTheNextLevel()
        {
            TacticalTests.Launch(TacticalTests.ShipSave(2, 1234));
            Play("wait 2");
            foreach (var enemy in Game().units[1]) { enemy.ModHealth(-enemy.health); enemy.enemyIsDead = true; }
            var screen = Play("wait 6", "show");
            Assert.Contains("text PlayerWinTopText: \\nMandrake Moon\\nLevel 2 of 3 cleared!", screen);
            Assert.Contains("Enemy Unit Killed", screen);
            Assert.Contains("MissionStatus1 1", Save());
            Assert.Contains("PlayerRunScore 1000", Save());
            screen = Play("wait 2", "click CloseMissionDebriefingScreen", "wait 3", "show");
            Assert.DoesNotContain("PlayerWinTopText", screen);
            Assert.Contains("LevelNumber 2", Save());
            Assert.Equal(4, Game().units[0].Count);
        }

        [Fact]
        public void TheLastMissionsLastLevelShowsTheVictoryAndEndsTheRun()
        {
            TacticalTests.Launch(TacticalTests.ShipSave(2, 1234).Replace("MissionIndex 1", "MissionIndex 7").Replace("LevelNumber 1", "LevelNumber 2"));
            Play("wait 2", "key BackQuote", "type playerwin", "key Return", "key BackQuote");
            var screen = Play("wait 3", "click CloseMissionDebriefingScreen", "wait 1", "show");
            Assert.Contains("Your <color=yellow>Score</color> this run was:\\n8000", screen);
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

        [Fact]
        public void AllMarinesDeadLatchesTheEnemysWinWithoutAScreen()
        {
            TacticalTests.Launch(TacticalTests.ShipSave(2, 1234));
            Play("wait 2");
            foreach (var marine in Game().units[0]) marine.playerUnitIsDead = true;
            var screen = Play("wait 6", "show");
            Assert.True(Game().missionEndSet);
            Assert.DoesNotContain("PlayerWinTopText", screen);
            Assert.DoesNotContain("EnemyWinUIText", screen);
        }
    }
}
