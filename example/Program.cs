using System;
using System.IO;

namespace Example
{
    /// <summary>
    /// dotnet run --project example -- [--seed N] [--prefs FILE], then one command a line:
    /// show, click NAME [N], drag FROM ROW COL, drag FROM hold, tap FROM, wait SECONDS, quit.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            int? seed = null;
            string prefs = Path.Combine(Directory.GetCurrentDirectory(), "prefs.json");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--seed" && int.TryParse(args[i + 1], out int value))
                {
                    seed = value;
                }
                else if (args[i] == "--prefs")
                {
                    prefs = Path.GetFullPath(args[i + 1]);
                }
                else
                {
                    Console.Error.WriteLine($"unknown option {args[i]}");
                }
            }

            new Game(seed, prefs).Run(Console.In, Console.Out);
        }
    }
}
