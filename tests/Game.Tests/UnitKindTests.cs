/*
 * Generates a new campaign from the main menu and expects four save lines reading exactly
 * militaryRank Pvt.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class UnitKindTests : GameTest
    {
        [Fact]
        public void NewCampaignSavesEveryMarineAsPvt()
        {
            Start("mainMenu", "wait 1", "click NewCampaign", "click ExecuteNewCampaignGeneration", "wait 3");
            Assert.Equal(4, Regex.Matches(Save(), "^militaryRank Pvt$", RegexOptions.Multiline).Count);
        }
    }
}
