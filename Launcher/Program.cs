// The start: does the engine's part. Loads the scene named on the command line (mainMenu by
// default), then reads the player's commands from standard input.
namespace Launcher
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Driver.Start(args.Length > 0 ? args[0] : "mainMenu");
            Driver.Run(System.Console.In);
            return 0;
        }
    }
}
