/*
 * Checks the campaign's ship and roster screens through the menus. This covers briefing and roster
 * text, weapon cycling, renaming and portraits, talents, recruiting, relationships, armour, deck
 * scenes and the station state. Most tests create a campaign, change something by clicks or by
 * editing the save with regexes, continue from the menu, and read values back from the save's
 * key-value lines. The quit command list ends a session through the mission briefing, and the
 * tests read the save after it has run.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class ShipTests : GameTest
    {

        string NewCampaign(params string[] commands)
        {
            // Every campaign test starts here: generation with the default choices, three seconds
            // to settle, then the test's own commands.
            Start("mainMenu", "click NewCampaign", "click ExecuteNewCampaignGeneration", "wait 3");
            return Play(commands);
        }


        /// <summary>
        /// Returns the value of the first line that starts with the key and a space, with a
        /// trailing \r trimmed off. For keys stored per marine, that is the first marine's value.
        /// An absent key gives an empty string, because a failed Match has an empty group value.
        /// </summary>
        string First(string key) { return Regex.Match(Save(), "^" + key + " (.*)$", RegexOptions.Multiline).Groups[1].Value.Trim(); }

        /// <summary>Edits the first match in the save: the tests' own items.</summary>
        void Edit(string pattern, string value)
        {
            var path = GameFile("Save.bum");
            // Multiline lets ^ and $ anchor to each line, and the count of 1 leaves any later
            // match unchanged.
            File.WriteAllText(path, new Regex(pattern, RegexOptions.Multiline).Replace(File.ReadAllText(path), value, 1));
        }

        /// <summary>Continues the save from the menu, on the squad terminal.</summary>
        string Continue(params string[] commands)
        {
            // Loading gets four seconds before the squad terminal opens and three more after it.
            Start("mainMenu", "click LoadGame", "wait 4", "click SquadLoadout", "wait 3");
            return Play(commands);
        }

        /// <summary>
        /// Leaves through the mission briefing to the main menu. Tests append this after their own
        /// commands.
        /// </summary>
        static readonly string[] quit = { "click MissionBriefing", "wait 3", "click QuitToMainMenu", "wait 1" };

        [Fact]
        public void BriefingAndRosterShowTheMarines()
        {
            // Screens are captured on arrival, in the hangar and after MarineNext, and all three
            // are searched together.
            var screen = NewCampaign("show", "click ShipHangar", "show", "click ShipHangar", "click SquadLoadout", "wait 3", "click MarineNext", "show");
            Assert.Contains("<No mission available.>", screen);
            Assert.Contains("text ShipDescription:", screen);
            Assert.Contains("text RosterCount: 2/4", screen);
            Assert.Matches("MarineStats: .*Health: \\d+", screen);
            Assert.Contains("<No commendations on file.>", screen);
            Assert.DoesNotContain("Exception", screen);
        }

        [Fact]
        public void CycledWeaponIsSaved()
        {
            NewCampaign(new[] { "click SquadLoadout", "wait 3", "click CycleWeapon", "show" }.Concat(quit).ToArray());
            // The next weapon of a class is five indices on: class 2 goes from 2 to 7.
            Assert.Equal(int.Parse(First("class")) + 5, int.Parse(First("weaponIndex")));
        }

        [Fact]
        public void RenamedMarineAndPortraitAreKept()
        {
            // The portrait is picked by hovering, clicking the portrait, then clicking f02. The
            // name is checked in the save and on the continued roster, where it shows with the
            // Pvt. prefix.
            var screen = NewCampaign(new[] { "click SquadLoadout", "wait 3", "click EditMarineName", "type Zed", "click SaveMarineName",
                "click MouseEnterPortrait", "click Portrait", "click f02" }.Concat(quit).ToArray());
            Assert.Equal("Zed", First("givenName"));
            Assert.Equal("f02", First("portrait"));
            screen = Continue("show");
            Assert.Contains("MarineNameText: Pvt. Zed", screen);
        }

        [Fact]
        public void TalentNeedsTheLevel()
        {
            NewCampaign(quit);
            // Raising the first marine from level 0 to 1 lets talent 11 be taken and saved as
            // True. Talent 21 stays untaken and False.
            Edit("^level 0", "level 1");
            var screen = Continue("click OpenCharacterSheet", "click TalentButton21MouseClick", "show");
            Assert.DoesNotContain("taken!", screen);
            screen = Play(new[] { "click TalentButton11MouseClick", "show", "click CloseMessageWindow" }.Concat(quit).ToArray());
            Assert.Contains("taken!", screen);
            Assert.Equal("True", First("talent11"));
            Assert.Equal("False", First("talent21"));
        }

        [Fact]
        public void RecruitTakesCreditsUntilTooFew()
        {
            NewCampaign(quit);
            // With 5100 credits, one recruit at 5000 succeeds. The second click fails with the
            // error text, leaving 100 credits and MarineData at 5.
            Edit("^Credits .*$", "Credits 5100");
            var screen = Continue("click RecruitMarine", "wait 2", "click RecruitMarine", "show");
            Assert.Contains("RecruitMarineErrorText: Need 5000 credits to recruit!", screen);
            Assert.Equal("5", First("MarineData"));
            Assert.Equal("100", First("Credits"));
        }

        [Fact]
        public void RelationshipsViewerShowsTheOthers()
        {
            var screen = NewCampaign("click SquadLoadout", "wait 3", "click ToggleRelationshipsViewer", "show");
            // Three Marine lines carry a Romance field: the others beside the marine shown, out of
            // the campaign's four.
            Assert.Equal(3, Regex.Matches(screen, "Marine\\dText: .*Romance: ").Count);
        }

        [Fact]
        public void QuitAndDecksLoadTheirScenes()
        {
            var screen = NewCampaign("click EnterCommandDeck", "wait 2", "show", "click QuitToMainMenu", "wait 1", "show");
            Assert.Contains("scene: shipInteriorView", screen);
            Assert.Contains("scene: mainMenu", screen);
            Assert.Contains("LoadGame", screen);
        }

        // The roster across visits: armour, relationships, recruits, the commander, the station.

        string Armour() { return string.Join("|", Regex.Matches(Save(), "^(head|chest|arms|legs|pack) .*\n.*$", RegexOptions.Multiline).Select(m => m.Value)); }

        string Relationships() { return Save().Substring(Save().IndexOf("MarineRelationships")); }

        [Fact]
        public void ContinueAndSaveKeepArmourAndRelationships()
        {
            NewCampaign(quit);
            // The commander, the marine shown, wears a Support helmet that no other marine has.
            Edit("^head .*\n.*$", "head Support_Helmet\nSupport_Helmet 15");
            // Both are captured after the edit, so the continue-and-quit round trip must write
            // them back unchanged.
            string armour = Armour(), relationships = Relationships();
            Continue(quit);
            Assert.Equal(armour, Armour());
            Assert.Equal(relationships, Relationships());
        }

        [Fact]
        public void SecondRecruitGetsRelationshipsWithEveryMarine()
        {
            NewCampaign(quit);
            // 10000 credits pay for two recruits at 5000 each, taking MarineData from 4 to 6.
            Edit("^Credits .*$", "Credits 10000");
            Continue("click RecruitMarine", "wait 2", "click RecruitMarine", "wait 2");
            Assert.Equal("6", First("MarineData"));
            // Each pair's two numbers are sorted, so 1-2 and 2-1 count once. Six marines give 6 ×
            // 5 / 2 = 15 distinct pairs, which means every marine is paired with every other.
            var pairs = Regex.Matches(Save(), "relationSMSNFrom (\\d+)\\nrelationSMSNTo (\\d+)")
                .Select(m => string.Join(" ", new[] { m.Groups[1].Value, m.Groups[2].Value }.OrderBy(n => n)));
            Assert.Equal(15, pairs.Distinct().Count());
        }

        [Fact]
        public void GrenadierCommanderHasGrenadierArmour()
        {
            // Two CycleClass clicks make the commander class 2, and the first armor value is then
            // expected to be 3.
            Start("mainMenu", "click NewCampaign", "click CycleClass", "click CycleClass", "click ExecuteNewCampaignGeneration", "wait 3");
            Assert.Equal("2", First("class"));
            Assert.Equal("3", First("armor"));
        }

        [Fact]
        public void AllFourBeamsDownMakeTheStationVulnerable()
        {
            NewCampaign(quit);
            // Each of MissionStatus0 to MissionStatus4 that reads 0 becomes 1. A line holding
            // another value does not match and stays as it is.
            for (int i = 0; i <= 4; i++) Edit("^MissionStatus" + i + " 0$", "MissionStatus" + i + " 1");
            // This load goes to the galaxy map instead of the squad terminal, and the strip text
            // there reports the station state.
            var screen = Start("mainMenu", "click LoadGame", "wait 4", "click GalaxyMap", "wait 6", "show");
            Assert.Contains("text MarineStripText: The space station is vulnerable!", screen);
        }
    }
}
