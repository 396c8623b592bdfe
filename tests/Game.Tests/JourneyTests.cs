using System.IO;
using Xunit;

namespace Game.Tests
{
    /// <summary>Whole journeys through several scenes, from a new campaign in the main menu.</summary>
    public class JourneyTests : GameTest
    {
        void NewCampaignToGalaxy()
        {
            Start("mainMenu", "wait 1", "click NewCampaign", "click ExecuteNewCampaignGeneration", "wait 3", "click GalaxyMap", "wait 3");
        }

        [Fact]
        public void MissionChosenInOrbitIsLaunchedFromTheShip()
        {
            ToTheGrid();
            var screen = Play("show");
            Assert.Contains("scene: squareTileShipInterior", screen);
            var save = File.ReadAllText(GameFile("Save.bum"));
            Assert.Contains("InTacticalField 1", save);
            Assert.Contains("LevelDataSeed", save);
        }

        [Fact]
        public void PatrolShipThatReachesTheShipStartsCombat()
        {
            NewCampaignToGalaxy();
            var screen = Play("wait 35", "show");
            Assert.Contains("Alien Shrimp ship type detected!", screen);
            Assert.Contains("scene: shipCombat", screen);
        }
    }
}
