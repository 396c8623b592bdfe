/*
 * Plays tactical saves through a save and reload, then compares the sections of Save.bum written
 * before and after. Random.InitState(1) in the constructor fixes the levels, and
 * TacticalTests.Launch starts the grid from a ship save. Each reload goes back through the main
 * menu's LoadGame before saving again, so both texts come from the same writer.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Saves on the grid: continuing one, and one that is corrupt.</summary>
    public class SaveTests : GameTest
    {
        public SaveTests() { Random.InitState(1); }


        /// <summary>
        /// Returns the text from the first from up to, but not including, the next to after it:
        /// Section("aXbYc", "X", "Y") is "Xb". A missing from or to gives a negative index or
        /// length, so Substring throws.
        /// </summary>
        static string Section(string save, string from, string to)
        {
            int start = save.IndexOf(from);
            return save.Substring(start, save.IndexOf(to, start) - start);
        }

        [Fact]
        public void ContinuingAGameSavedOnTheGridBringsBackTheSameSquad()
        {
            TacticalTests.Launch(TacticalTests.ShipSave(2, 1234));
            Play("wait 2", "key Escape", "click MenuSaveGame", "wait 1");
            var saved = Save();
            Assert.Contains("chest Leader_Chestplate", saved);
            // Starting on the main menu reloads Save.bum, and saving again at once writes a second
            // copy to compare.
            var screen = Start("mainMenu", "click LoadGame", "wait 3", "key Escape", "click MenuSaveGame", "wait 1", "show");
            Assert.Contains("text SelectedUnitNameText: Pvt. Ann0 \"Ace0\" Lee0", screen);
            var again = Save();
            Assert.Equal(Section(saved, "MarineData", "EnemyUnits"), Section(again, "MarineData", "EnemyUnits"));
            Assert.Equal(System.Text.RegularExpressions.Regex.Match(saved, "EnemyUnits .*").Value, System.Text.RegularExpressions.Regex.Match(again, "EnemyUnits .*").Value);
            Assert.Equal(Section(saved, "EnemyUnits", "LevelDataSeed"), Section(again, "EnemyUnits", "LevelDataSeed"));
        }

        [Fact]
        public void ADeadMarineBeforeLivingOnesIsLeftOutAndTheRestReadBackInStep()
        {
            TacticalTests.Launch(TacticalTests.ShipSave(2, 1234));
            Play("wait 2", "key Escape");
            // The second unit of the first list is marked dead while the pause menu is open,
            // before saving.
            Object.FindObjectOfType<GameController>().units[0][1].playerUnitIsDead = true;
            Play("click MenuSaveGame", "wait 1");
            var saved = Save();
            Assert.Contains("MarineData 3\n", saved.Replace("\r", ""));
            Assert.DoesNotContain("givenName Ann1", saved); Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(saved, "^marine ", System.Text.RegularExpressions.RegexOptions.Multiline).Count);
            Start("mainMenu", "click LoadGame", "wait 3", "key Escape", "click MenuSaveGame", "wait 1");
            var names = Object.FindObjectOfType<GameController>().units[0].Select(u => u.GetComponent<UnitClass>().givenName);
            Assert.Equal(new[] { "Ann0", "Ann2", "Ann3" }, names);
            // The "marine N" headers number the list places, which close up after the load.
            System.Func<string, string> marines = save => System.Text.RegularExpressions.Regex.Replace(Section(save, "MarineData", "EnemyUnits"), "^marine .*$", "", System.Text.RegularExpressions.RegexOptions.Multiline);
            Assert.Equal(marines(saved), marines(Save()));
        }

        [Fact]
        public void ASaveWithAMissingKeyGoesBackToTheMenuWithTheBackupAndTheNotice()
        {
            TacticalTests.Launch(TacticalTests.ShipSave(2, 1234));
            Play("wait 2");
            var good = Save();
            // Renaming SquadAmmo leaves the save without that key.
            File.WriteAllText(GameFile("Save.bum"), good.Replace("SquadAmmo", "Squad"));
            var screen = Start("mainMenu", "click LoadGame", "wait 3", "show");
            Assert.Contains("scene: mainMenu", screen);
            Assert.Contains("DisableSaveFileCorruptedDialogBox", screen);
            // After the failed load, Save.bum reads the same as the good text again, restored from
            // the backup.
            Assert.Equal(good, Save());
            Assert.DoesNotContain("DisableSaveFileCorruptedDialogBox", Play("click DisableSaveFileCorruptedDialogBox", "show"));
            // A non-numeric SquadAmmo value counts as corrupt as well.
            File.WriteAllText(GameFile("Save.bum"), System.Text.RegularExpressions.Regex.Replace(good, "SquadAmmo .*", "SquadAmmo lots"));
            screen = Start("mainMenu", "click LoadGame", "wait 3", "show");
            Assert.Contains("DisableSaveFileCorruptedDialogBox", screen);
            Assert.Equal(good, Save());
        }
    }
}
