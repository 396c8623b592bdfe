/*
 * Starts the main menu, waits a second, and expects the scene name, the four buttons in order and
 * no exception text on screen.
 */
using Xunit;

namespace Game.Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void MainMenuStartsAndShowsItsButtons()
        {
            var screen = Start("mainMenu", "wait 1", "show");
            Assert.Contains("scene: mainMenu", screen);
            Assert.Contains("buttons: NewCampaign, NewCommando, SetupGame, HighScores", screen);
            Assert.DoesNotContain("Exception", screen);
        }
    }
}
