/*
 * Drives the main menu's buttons in a fresh home folder and checks what the screen shows and what
 * the game writes into its .bum files. Several tests first let the menu start so its config and
 * save folders exist, then plant files there before clicking. Ending the program is tested in a
 * separate process so the quit does not end the test run.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class MenuTests : GameTest
    {
        [Fact]
        public void NewCampaignWithoutSaveOpensCommanderCreation()
        {
            var screen = Start("mainMenu", "wait 1", "click NewCampaign", "show");
            Assert.Contains("ExecuteNewCampaignGeneration", screen);
            Assert.Contains("Personality Points", screen);
            Assert.NotNull(GameFile("LevelScores.bum"));
        }

        [Fact]
        public void NewCampaignOverASaveAsksFirstAndCancelHidesTheQuestion()
        {
            Start("mainMenu", "wait 1");
            // The save folder is the one holding LevelScores.bum, or else Saves beside
            // ConfigVideo.bum. The trailing "x" is only a file name, so GetDirectoryName gives
            // back the Saves folder itself.
            var saves = Path.GetDirectoryName(GameFile("LevelScores.bum") ?? Path.Combine(Path.GetDirectoryName(GameFile("ConfigVideo.bum")), "Saves", "x"));
            Directory.CreateDirectory(saves);
            // An empty Save.bum is enough for the menu to ask before overwriting.
            File.WriteAllText(Path.Combine(saves, "Save.bum"), "");
            var screen = Play("click NewCampaign", "show");
            Assert.Contains("overwrites the saved game", screen);
            Assert.DoesNotContain("ExecuteNewCampaignGeneration", screen);
            screen = Play("click HideNewOverwritePrompt", "show");
            Assert.DoesNotContain("overwrites the saved game", screen);
            // Confirming with StartNewCampaign goes on to commander creation.
            screen = Play("click NewCampaign", "click StartNewCampaign", "show");
            Assert.Contains("ExecuteNewCampaignGeneration", screen);
        }

        [Fact]
        public void CommanderCreatedIsTheFirstMarineOfTheNewCampaign()
        {
            Start("mainMenu", "wait 1", "click NewCampaign", "click CycleClass", "click CycleGameMode", "click CycleGameMode",
                "click IncreaseWill", "click GivenNameInputField", "type Ada", "click SurNameInputField", "type Quill",
                "click ExecuteNewCampaignGeneration", "wait 3");
            Assert.Contains("scene: shipInteriorView", Play("show"));
            var save = Save();
            Assert.Contains("GameMode 3\n", save);
            // The commander is written first as marine 0, with the class chosen by one CycleClass
            // click. It heads a squad of four whose given names are counted below.
            Assert.Contains("MarineData 4\nmarine 0\nclass 1\n", save);
            Assert.Contains("givenName Ada\nsurName Quill\n", save);
            Assert.Equal(4, System.Text.RegularExpressions.Regex.Matches(save, "^givenName ", System.Text.RegularExpressions.RegexOptions.Multiline).Count);
            Assert.NotNull(GameFile("Save.bumbackup"));
        }

        [Fact]
        public void ContinueLoadsTheSavedShipAndRefusesAnOlderSave()
        {
            Start("mainMenu", "wait 1", "click NewCampaign", "click ExecuteNewCampaignGeneration", "wait 3", "click QuitToMainMenu", "wait 1");
            // The whole Credits line is kept so the continued game can be shown to carry the same
            // amount.
            var credits = System.Text.RegularExpressions.Regex.Match(Save(), "^Credits .*$", System.Text.RegularExpressions.RegexOptions.Multiline).Value;
            Assert.Contains("scene: shipInteriorView", Play("click LoadGame", "wait 3", "show"));
            Assert.Contains(credits, Save());
            Play("click QuitToMainMenu", "wait 1");
            // Changing the version tag to "old" makes the save an older one, and LoadGame then
            // stays on the main menu.
            File.WriteAllText(GameFile("Save.bum"), Save().Replace("SaveVersion v", "SaveVersion old"));
            Assert.Contains("scene: mainMenu", Play("click LoadGame", "wait 3", "show"));
        }

        [Fact]
        public void HighScoresListsRunsHighestFirstAndRewritesTheFileSorted()
        {
            Start("mainMenu", "wait 1");
            var saves = Path.Combine(Path.GetDirectoryName(GameFile("ConfigVideo.bum")), "Saves");
            Directory.CreateDirectory(saves);
            File.WriteAllText(Path.Combine(saves, "RunScores.bum"), "120 v1\n45 v1\n300 v2\n");
            var screen = Play("click HighScores", "show");
            // The table pads each score to five digits, highest first: 300, 120 and 45 become
            // 00300, 00120 and 00045.
            Assert.Contains("text scoresText: Score\\n00300\\n00120\\n", screen);
            // The file is rewritten in that order, with each padded score keeping its version tag.
            Assert.Equal("00300 v2\n00120 v1\n00045 v1\n", File.ReadAllText(Path.Combine(saves, "RunScores.bum")).Replace("\r", ""));
            Assert.DoesNotContain("scoresText", Play("click HighScoresOff", "show"));
        }

        [Fact]
        public void NineStoredRunsStillFillTheTableAndAreRewrittenSorted()
        {
            Start("mainMenu", "wait 1");
            var file = Path.Combine(Path.GetDirectoryName(GameFile("ConfigVideo.bum")), "Saves", "RunScores.bum");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // Nine lines scoring 10 to 90, in ascending order.
            File.WriteAllText(file, string.Concat(Enumerable.Range(1, 9).Select(i => i * 10 + " v1\n")));
            Assert.Contains("text scoresText: Score\\n00090\\n00080\\n", Play("click HighScores", "show"));
            Assert.StartsWith("00090 v1\n00080 v1\n", File.ReadAllText(file).Replace("\r", ""));
        }

        [Fact]
        public void CreditsShowTheVersionAndTheListToggles()
        {
            var screen = Start("mainMenu", "wait 1", "show");
            Assert.Contains("(Code/Design)", screen);
            Assert.Contains("\\nv0.7.9a", screen);
            Assert.Contains("text CreditsList: Portrait Reference Credits", Play("click ToggleCreditsList", "show"));
        }

        [Fact]
        public void QuitEndsTheProgram()
        {
            Assert.DoesNotContain("scene:", RunProcess("click QuitGame", "show"));
        }
    }
}
