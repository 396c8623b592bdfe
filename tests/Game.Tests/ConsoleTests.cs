/*
 * Drives the developer console from the main menu through the shared GameTest driver and checks
 * each command by the text that "show" prints or by engine state read directly. Each Typed call
 * restarts the main menu, opens the console with the back-quote key and submits each line with
 * Return. Commands in one call therefore share a console, while separate calls start afresh. Tests
 * that leave the menu reopen the console themselves.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ConsoleTests : GameTest
    {
        /// <summary>Opens the console in the main menu, types each line and Return, and shows the screen.</summary>
        string Typed(params string[] lines)
        {
            Start("mainMenu", "wait 1", "key BackQuote");
            // Only the output of the final show is returned, because each earlier Play call moves
            // the read position past what it printed.
            foreach (var line in lines) Play("type " + line, "key Return");
            return Play("show");
        }

        [Fact]
        public void InformationCommandsAnswer()
        {
            Assert.Contains("==>Unity version 2017.4.0f1", Typed("unityversion"));
            Assert.Contains("setres <width> <height>: Sets resolution.", Typed("help"));
            Assert.Contains("v0.7.9a", Typed("version"));
            Assert.Contains("==>Generating aggregate mod assembly!", Typed("gama"));
        }

        [Fact]
        public void DisplayCommandsChangeTheSettingsAndGetresReadsThemBack()
        {
            var screen = Typed("setres 1280 720", "getres");
            Assert.Contains("==>Window resolution is 1280, 720", screen);
            Assert.Equal(1280, Screen.width);
            Typed("setfov 75", "targetfps 45", "setmaxtex 2", "setrenderpath forward");
            Assert.Equal(75f, Camera.main.fieldOfView);
            Assert.Equal(45, Application.targetFrameRate);
            Assert.Equal(2, QualitySettings.masterTextureLimit);
            // The render path is checked only after half a second, so the switch need not take
            // effect on the same step as the command.
            Play("wait 0.5");
            Assert.Equal(RenderingPath.Forward, Camera.main.renderingPath);
            Assert.Contains("Incorrect setres format", Typed("setres abc"));
            // The text after the first "OutputText: " up to the line end is the console log, with
            // newlines printed as \n. Ending in the unknown word means nothing was written after
            // its echo.
            Assert.EndsWith("\\nxyzzy", Typed("xyzzy").Split("OutputText: ")[1].Split('\n')[0]);
        }

        [Fact]
        public void ShowfpsAddsTheCounterAndHidefpsRemovesIt()
        {
            Typed("showfps");
            Assert.Contains("text _ConsoleFPS(Clone): 30.00 FPS", Play("wait 1", "show"));
            // hidefps is typed into the console still open from showfps, and the short wait lets
            // the counter object go before the screen is read.
            Assert.DoesNotContain("_ConsoleFPS", Play("type hidefps", "key Return", "wait 0.2", "show"));
        }

        [Fact]
        public void UpRecallsTheLastCommand()
        {
            Typed("getres");
            Assert.Contains("text Text: getres", Play("key UpArrow", "show"));
        }

        [Fact]
        public void ConsoleGamesRun()
        {
            // The pattern accepts any count of successes out of 50000.
            Assert.Matches(@"Successes: \d+/50000", Typed("runshs"));
            Typed("prl");
            Assert.Contains("Thank you for playing Rougelike!", Play("key RightArrow", "key Q", "show"));
        }

        [Fact]
        public void TacticalCheatsWorkOnTheGridOnly()
        {
            Assert.EndsWith("\\nplayerwin", Typed("playerwin").Split("OutputText: ")[1].Split('\n')[0]);
            ToTheGrid();
            Assert.Contains("Turn Event:", Play("key BackQuote", "type turnevent", "key Return", "wait 3", "show"));
            Play("type alphasquad", "key Return");
            Assert.All(Object.FindObjectOfType<GameController>().units[0], u => Assert.True(u.health > 999));
            Assert.Contains("Level 1 of 3 cleared!", Play("type playerwin", "key Return", "wait 3", "show"));
        }

        [Fact]
        public void SaveLoadTestCyclesBetweenTheMenuAndTheGridUntilStopped()
        {
            ToTheGrid();
            var cycles = Start("mainMenu", "wait 1", "key BackQuote", "type sslt", "key Return", "wait 12");
            Assert.Contains("saveLoadCyclesTested = 1", cycles);
            cycles = Play("type stopsaveloadtest", "key Return", "wait 25", "show");
            Assert.DoesNotContain("saveLoadCyclesTested = 3", cycles);
            Assert.Contains("scene: mainMenu", cycles);
        }

        [Fact]
        public void QEndsTheProgram()
        {
            Assert.DoesNotContain("scene:", RunProcess("wait 1", "key BackQuote", "type q", "key Return", "show"));
        }
    }
}
