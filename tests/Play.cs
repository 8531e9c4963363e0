using System;
using System.IO;
using System.Linq;
using Example;
using Peltalix.BrickPuzzle.CodeBase.Field.Figures.Data;
using Peltalix.BrickPuzzle.CodeBase.Field.Grid.Data;
using Peltalix.BrickPuzzle.CodeBase.GameStates;
using Peltalix.BrickPuzzle.CodeBase.GameStates.Data;
using UnityEngine;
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

        /// <summary>
        /// With a session, the prefs hold it before the start, as a game left earlier would.
        /// </summary>
        public Play(SessionSave session = null, int seed = 1)
        {
            if (session != null)
            {
                PlayerPrefs.Load(Prefs);
                new SessionSaveService(session.LevelNumber).SaveSessionSave(session);
            }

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

        public T Resolve<T>() => Game.SceneContainer.Resolve<T>();

        /// <summary>
        /// The board as show prints it, one string a row.
        /// </summary>
        public string[] Board()
        {
            string[] lines = Run("show").Split('\n');
            int start = Array.IndexOf(lines, "board:") + 1;
            return lines.Skip(start).Take(8).Select(l => l.Substring(2)).ToArray();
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

        /// <summary>
        /// A saved session: '#' a brick, a digit a fill brick with that many hits, '.' empty; the
        /// figures fill slot0, slot1, slot2 in order.
        /// </summary>
        public static SessionSave Session(int level, int score, int moves, string[] rows, params string[] figures)
        {
            var grid = new BrickData[rows.Length, rows[0].Length];
            for (int i = 0; i < rows.Length; i++)
            {
                for (int j = 0; j < rows[i].Length; j++)
                {
                    char c = rows[i][j];
                    grid[i, j] = c == '.' ? null : c == '#' ? new BrickData(BrickType.Brick, 1) : new BrickData(BrickType.Fill, c - '0');
                }
            }

            return new SessionSave
            {
                Grid = grid,
                Score = score,
                MovesCount = moves,
                LevelNumber = level,
                FiguresList = figures.Select((id, i) => new FigureSave { FigureId = id, PlaceIndex = i }).ToArray(),
            };
        }
    }
}
