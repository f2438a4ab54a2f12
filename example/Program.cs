// The start: builds one game's scene through the stand-in for the engine, then runs the commands
// read from standard input, one a line, printing the state after each.
using System;
using UnityEngine;

namespace example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Scene scene = args.Length == 1 ? Scene.Build(args[0]) : null;
            if (scene == null)
            {
                Console.WriteLine("usage: dotnet run --project example -- whackamole|desk|runner|route");
                return 1;
            }

            Engine.Frame(0.0f);
            Console.WriteLine(scene.State());
            for (string line; (line = Console.ReadLine()) != null;)
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) { continue; }
                Console.WriteLine(scene.Run(words) ? scene.State() : "usage: " + scene.Usage);
            }
            return 0;
        }
    }
}
