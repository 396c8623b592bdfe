/*
 * Drives the shipCombat scene with scripted commands and checks several outcomes: which enemy ship
 * appears in an encounter, how missiles take shield pips, the shield toggle, and destroying or
 * boarding the enemy. It also checks the level type carried into the save after boarding. Each
 * test starts a scene with Start, sends more commands through Play, then reads the returned screen
 * text, scene objects or the save file. The encounter helper loads shipCombat first and then fires
 * the patrol AI's own trigger, so the enemy shown comes from the ship type set on the patrol.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ShipCombatTests : GameTest
    {

        /// <summary>
        /// Reads the TextMesh text of the ship's ShieldPips child. The tests compare it with slash
        /// strings, where fewer slashes means fewer pips are left and an empty string means none.
        /// </summary>
        static string Pips(string ship) { return GameObject.Find(ship + "/ShieldPips").GetComponent<TextMesh>().text; }

        /// <summary>Meets a patrol ship of that type in the galaxy map: the game's own trigger flags
        /// the ship type and loads shipCombat.</summary>
        string Encounter(GAME_MAIN.ShipType type)
        {
            Start("shipCombat");
            // A bare new object with a target transform and a ship type is all the test builds
            // before calling TriggerCombat directly.
            var patrol = new GameObject("PatrolShip").AddComponent<UniverseShipAIPatrol>();
            patrol.target = new GameObject("Delhi").transform;
            patrol.shipType = type;
            patrol.TriggerCombat();
            // The two-second wait gives the triggered combat time to settle before the screen is
            // captured.
            return Play("wait 2", "show");
        }

        [Fact]
        public void MeetingAShipBringsThatShipToCombat()
        {
            var screen = Encounter(GAME_MAIN.ShipType.RobotGrinder);
            Assert.Contains("Robot Grinder ship type detected!", screen);
            Assert.Contains("scene: shipCombat", screen);
            // GameObject.Find only finds active objects, so the chosen type's model must be active
            // under EnemyShip and the other type's must not.
            Assert.NotNull(GameObject.Find("EnemyShip/RobotGrinder"));
            Assert.Null(GameObject.Find("EnemyShip/AlienShrimp"));
        }

        [Fact]
        public void AMissileTakesAShieldPipAfterTheCooldown()
        {
            // The test expects clicks during the cooldown not to count. The first launch, sent as
            // soon as the scene starts, leaves "///". Of the next two launches in a row, only one
            // removes a pip, giving "//".
            Start("shipCombat", "click LaunchMissile", "wait 2");
            Assert.Equal("///", Pips("EnemyShip"));
            Play("click LaunchMissile", "click LaunchMissile", "wait 2");
            Assert.Equal("//", Pips("EnemyShip"));
            Assert.Equal("///", Pips("PlayerShip"));
        }

        [Fact]
        public void ShieldsToggleOnAndOff()
        {
            Start("shipCombat", "click ShieldsUp");
            // The reference is taken after the first click and reused after the second, so both
            // checks read the same renderer.
            var shield = GameObject.Find("PlayerShip/ShieldSphere");
            Assert.True(shield.GetComponent<MeshRenderer>().enabled);
            Play("click ShieldsUp");
            Assert.False(shield.GetComponent<MeshRenderer>().enabled);
        }

        [Fact]
        public void BoardingAShipWithoutShieldsStartsTheTacticalMission()
        {
            Start("shipCombat");
            var save = Path.Combine(Directory.GetDirectories(Home, "Saves", SearchOption.AllDirectories).First(), "Save.bum");
            // Writes a hand-made save with InTacticalField 0, which gives the boarding step a
            // known file to update. The test later expects that value to become 1 and
            // LevelDataType to be rewritten.
            File.WriteAllText(save, "SaveVersion v0.7.9a\nGameMode 1\nCurrentWarpSystem 0\nMissionIndex 1\nInTacticalField 0\nLevelNumber 1\n"
                + "LevelDataSeed 5\nLevelDataType 3\nPlayerRunScore 0\nCredits 10\nShipAmmo 10\nPlayerShipXPosition 0\n"
                + "PlayerShipYPosition 0\nPlayerShipZPosition 0\nMarineRelationships 0\nEND Save\n");
            Encounter(GAME_MAIN.ShipType.AlienShrimp);
            // The opening wait plus three launches two seconds apart strip the Alien Shrimp's
            // shields. That leaves an empty pip text and a BoardShip button.
            var screen = Play("wait 2", "click LaunchMissile", "wait 2", "click LaunchMissile", "wait 2", "click LaunchMissile", "wait 2", "show");
            Assert.Equal("", Pips("EnemyShip"));
            Assert.Contains("BoardShip", screen);
            Assert.DoesNotContain("Exception", screen);
            screen = Play("click BoardShip", "wait 4", "show");
            Assert.Contains("scene: squareTileShipInterior", screen);
            Assert.Contains("InTacticalField 1", File.ReadAllText(save));
            Play("wait 1");
            // One more second passes before the level type is read. Carriage returns are stripped
            // so the match ending in "\n" works with either line ending.
            Assert.Contains("LevelDataType " + (int)LevelGenerator.LevelType.alienShipInterior + "\n", File.ReadAllText(save).Replace("\r", ""));
            // No active _ShipCombatType object is expected once the mission scene has loaded.
            Assert.Null(GameObject.Find("_ShipCombatType"));
        }

        [Fact]
        public void AMissileAtAShipWithoutShieldsDestroysIt()
        {
            // The opening 2.1-second wait clears the starting cooldown, so each of the four
            // launches counts. The expected button list ends at Withdraw with a newline, so no
            // BoardShip button may follow once the ship is destroyed.
            var screen = Start("shipCombat", "wait 2.1", "click LaunchMissile", "wait 2", "click LaunchMissile", "wait 2", "click LaunchMissile", "wait 2",
                "click LaunchMissile", "wait 2", "show");
            Assert.Null(GameObject.Find("EnemyShip"));
            Assert.Contains("buttons: LaunchMissile, ShieldsUp, Withdraw\n", screen);
        }

        // The ship type of an encounter and of a boarded ship.

        static LevelGenerator Level() { return GameObject.Find("MasterObject").GetComponent<LevelGenerator>(); }

        [Fact]
        public void AfterAWithdrawTheNextEncounterAndAPlanetMissionHaveTheirOwnType()
        {
            ToTheGalaxy();
            // Each forty-second wait on the galaxy map lets a patrol encounter fire by itself. The
            // first encounter is expected to be Alien Shrimp and the one after the withdraw Robot
            // Grinder.
            Assert.Contains("Alien Shrimp ship type detected!", Play("wait 40"));
            var screen = Play("click Withdraw", "wait 4", "click Space_East", "wait 40", "show");
            Assert.Contains("Robot Grinder ship type detected!", screen);
            // Neither the text nor the model of the first encounter may carry over into the
            // second.
            Assert.DoesNotContain("Alien Shrimp", screen);
            Assert.Null(GameObject.Find("EnemyShip/AlienShrimp"));
            Play("click Withdraw", "wait 4", "click ScredMinor", "wait 4", "click EnterOrbit", "wait 4", "click LaunchMission", "wait 8");
            // A planet mission launched after the withdraw must use the planet's level type,
            // icePlanet, not the last encounter's ship type.
            Assert.Equal((int)LevelGenerator.LevelType.icePlanet, Level().currentLevelType);
        }

        [Fact]
        public void TheSaveAfterBoardingKeepsTheShipsLevelTypeAndContinueRebuildsIt()
        {
            ToTheGalaxy();
            // Forty-two seconds cover the encounter and its cooldown, followed by three missiles
            // and the boarding.
            Play("wait 42", "click LaunchMissile", "wait 2", "click LaunchMissile", "wait 2", "click LaunchMissile", "wait 2", "click BoardShip", "wait 10");
            Assert.Contains("LevelDataType " + (int)LevelGenerator.LevelType.alienShipInterior + "\n", Save().Replace("\r", ""));
            // Loading from the main menu must rebuild the ship interior from the saved level type,
            // including its alien ship lighting prefab.
            Assert.Contains("scene: squareTileShipInterior", Start("mainMenu", "click LoadGame", "wait 3", "show"));
            Assert.Equal((int)LevelGenerator.LevelType.alienShipInterior, Level().currentLevelType);
            Assert.NotNull(GameObject.Find("alienShipLightingPrefab(Clone)"));
        }
    }
}
