/*
 * Starts the game on the stand-in host: `dotnet run --project examples/Host [-- --data DIR] [--cheat]`
 * builds the scene with its save in DIR (default save/), as a debug build with cheats on if asked,
 * and then reads one command a line from standard input (see Commands) until "quit" or the end of
 * the input. Leaving saves the game, as the app going to the background does, so the next start
 * catches up only the time it was closed.
 */
using System;
using Melsatra;
using QUARENEX.Services;

namespace QUARENEX.Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string dataDir = "save";
            for (int i = 0; i < args.Length - 1; i++)
            {
                if (args[i] == "--data")
                {
                    dataDir = args[i + 1];
                }
            }
            Scene.Build(dataDir, Array.IndexOf(args, "--cheat") >= 0);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string output = Commands.Execute(line);
                if (output == null)
                {
                    break;
                }
                if (output.Length > 0)
                {
                    Console.WriteLine(output);
                }
            }
            SC.Resolve<UserService>()?.CommitDatabase();
        }
    }
}
