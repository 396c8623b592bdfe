using System;
using System.IO;
using System.Linq;
using Launcher;

namespace Game.Tests
{
    /// <summary>
    /// Starts the game as a player does, in a fresh home folder: the Launcher's scene through
    /// SceneManager.LoadScene, then the Launcher's own commands, with what it prints captured.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string Home = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        readonly StringWriter output = new StringWriter();
        readonly TextWriter console = Console.Out;
        int read;

        protected GameTest()
        {
            Directory.CreateDirectory(Path.Combine(Home, ".config"));
            Environment.SetEnvironmentVariable("HOME", Home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Home, ".config"));
            Console.SetOut(output);
        }

        /// <summary>Starts the scene, runs the commands and returns what was printed.</summary>
        protected string Start(string scene, params string[] commands)
        {
            Driver.Start(scene);
            return Play(commands);
        }

        /// <summary>Runs more commands and returns what they printed.</summary>
        protected string Play(params string[] commands)
        {
            foreach (var c in commands) Driver.Execute(c);
            var all = output.ToString();
            var text = all.Substring(read);
            read = all.Length;
            return text;
        }

        /// <summary>A new campaign from the main menu, out of the ship onto the galaxy map.</summary>
        protected string ToTheGalaxy()
        {
            return Start("mainMenu", "wait 1", "click NewCampaign", "click ExecuteNewCampaignGeneration", "wait 3", "click GalaxyMap", "wait 3");
        }

        /// <summary>From the galaxy map, a mission chosen in orbit and launched: the grid.</summary>
        protected string ToTheGrid()
        {
            return ToTheGalaxy() + Play("click ScredMinor", "wait 4", "click EnterOrbit", "wait 4", "click LaunchMission", "wait 8");
        }

        /// <summary>Runs the start as its own process with these input lines; returns what it printed.</summary>
        protected string RunProcess(params string[] lines)
        {
            var start = new System.Diagnostics.ProcessStartInfo("dotnet", "Launcher.dll") { RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = AppContext.BaseDirectory };
            start.Environment["HOME"] = Home;
            start.Environment["XDG_CONFIG_HOME"] = Path.Combine(Home, ".config");
            using (var game = System.Diagnostics.Process.Start(start))
            {
                foreach (var line in lines) game.StandardInput.WriteLine(line);
                game.StandardInput.Flush();
                if (!game.WaitForExit(60000)) game.Kill();
                return game.StandardOutput.ReadToEnd();
            }
        }

        /// <summary>The save file's text, or null when there is none.</summary>
        protected string Save()
        {
            var file = GameFile("Save.bum");
            return file == null ? null : File.ReadAllText(file);
        }

        /// <summary>The game's file of that name under the home folder, or null.</summary>
        protected string GameFile(string name)
        {
            return Directory.GetFiles(Home, name, SearchOption.AllDirectories).FirstOrDefault();
        }

        public void Dispose()
        {
            Console.SetOut(console);
            try { Directory.Delete(Home, true); } catch (IOException) { }
        }
    }
}
