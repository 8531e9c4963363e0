using System;
using System.IO;
using Example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrickPuzzle.Tests
{
    /// <summary>
    /// Starts the program as example/ does, on a prefs file of its own, and runs commands through it.
    /// </summary>
    public sealed class Play : IDisposable
    {
        public readonly string Prefs = Path.Combine(Path.GetTempPath(), $"prefs-{Guid.NewGuid():N}.json");

        public Game Game { get; private set; }

        public Play(int seed = 1)
        {
            Game = new Game(seed, Prefs);
        }

        /// <summary>
        /// Runs the commands, one a line, and returns what the last one printed.
        /// </summary>
        public string Run(params string[] commands)
        {
            string last = "";
            foreach (var command in commands)
            {
                var output = new StringWriter();
                Game.Execute(command, output);
                last = output.ToString();
            }

            return last;
        }

        /// <summary>
        /// Quits and starts the program again on the same prefs file.
        /// </summary>
        public void Restart(int seed = 2)
        {
            Game.Run(new StringReader("quit"), TextWriter.Null);
            Game = new Game(seed, Prefs);
        }

        public void Dispose() => File.Delete(Prefs);
    }
}
