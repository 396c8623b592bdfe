/*
 * Runs whole journeys from a new campaign through several scenes and checks the scene name and
 * save file that result.
 */
using Xunit;

namespace Game.Tests
{
    /// <summary>Whole journeys through several scenes, from a new campaign in the main menu.</summary>
    public class JourneyTests : GameTest
    {
        [Fact]
        public void MissionChosenInOrbitIsLaunchedFromTheShip()
        {
            ToTheGrid();
            var screen = Play("show");
            Assert.Contains("scene: squareTileShipInterior", screen);
            var save = Save();
            Assert.Contains("InTacticalField 1", save);
            Assert.Contains("LevelDataSeed", save);
        }

        [Fact]
        public void PatrolShipThatReachesTheShipStartsCombat()
        {
            ToTheGalaxy();
            // No input is given for 35 seconds on the map, so the patrol ship alone must reach the
            // player and start combat.
            var screen = Play("wait 35", "show");
            Assert.Contains("Alien Shrimp ship type detected!", screen);
            Assert.Contains("scene: shipCombat", screen);
        }
    }
}
