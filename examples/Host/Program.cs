using System;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Starts the game: dotnet run --project examples/Host -- MODE LEVEL, MODE challenge or hint,
    /// LEVEL 0 to 2 for a new puzzle or 3 to continue the saved game. Then reads one command a
    /// line and prints the screen after each.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2 || (args[0] != "challenge" && args[0] != "hint") || !int.TryParse(args[1], out int level) || level < 0 || level > 3)
            {
                Console.Error.WriteLine("usage: Host challenge|hint 0|1|2|3");
                return 2;
            }
            Scene scene = Scene.Start(args[0], level);
            Console.Write(scene.Screen());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                bool running;
                try
                {
                    running = scene.Command(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.GetType().Name + ": " + e.Message);
                    running = true;
                }
                if (!running)
                {
                    return 0;
                }
                Console.Write(scene.Screen());
            }
            EngineHost.Quit();
            return 0;
        }
    }
}
