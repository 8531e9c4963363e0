/*
 * Checks the session saves, global saves, level unlocking, JSON fallback and grid flattening that
 * the gameplay rests on, mostly by calling the services directly. Each test loads a PlayerPrefs
 * file of its own in the constructor, and Dispose deletes it. The Session helper builds a
 * DIContainer whose GameStateService is set before the SessionSaveService is registered, so writes
 * can be tested in a given state. Most results are read back through fresh service instances
 * rather than the ones that wrote them.
 */
using System;
using System.IO;
using System.Linq;
using Peltalix.BrickPuzzle.CodeBase.Boosters.Data;
using Peltalix.BrickPuzzle.CodeBase.Field.Grid.Data;
using Peltalix.BrickPuzzle.CodeBase.GameStates;
using Peltalix.BrickPuzzle.CodeBase.GameStates.Data;
using Peltalix.BrickPuzzle.CodeBase.Levels;
using Peltalix.BrickPuzzle.CodeBase.Levels.Data;
using Peltalix.BrickPuzzle.CodeBase.WebGLHelpers;
using Peltalix.DI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace BrickPuzzle.Tests
{
    /// <summary>
    /// The saves the jobs rest on, over a PlayerPrefs file of each test's own.
    /// </summary>
    public class SaveTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own file name.
        /// </summary>
        private readonly string _prefs = Path.Combine(Path.GetTempPath(), $"prefs-{Guid.NewGuid():N}.json");

        public SaveTests()
        {
            // Points PlayerPrefs at this file before any service reads or writes it.
            PlayerPrefs.Load(_prefs);
        }

        public void Dispose() => File.Delete(_prefs);

        private static SessionSaveService Session(int level, GameState state = GameState.Gameplay)
        {
            var container = new DIContainer();
            container.Register<GameStateService>();
            // The state is set before the session service is registered, so its saves run under
            // that state.
            container.Resolve<GameStateService>().GameState = state;
            container.Register(new SessionSaveService(level));
            return container.Resolve<SessionSaveService>();
        }

        [Fact]
        public void SessionSaves_KeepOneEntryPerLevel_AndClearOnlyTheirOwn()
        {
            Session(1).SaveScore(10);
            var second = Session(2);
            second.SaveScore(20);
            // Two saves for level 2 still leave one entry for that level.
            second.SaveScore(30);

            Assert.Equal(new[] { 1, 2 }, Session(2).GetSaves().Select(s => s.LevelNumber));
            Assert.Equal(10, Session(1).CurrentSessionSave.Score);
            Assert.Null(Session(3).CurrentSessionSave.Grid);

            // ClearSave removes only level 2. Level 3 is listed by then, because Session(3) was
            // read above, even though its grid was still null.
            Session(2).ClearSave();
            Assert.Equal(new[] { 1, 3 }, Session(1).GetSaves().Select(s => s.LevelNumber));
        }

        [Fact]
        public void Checkpoints_AreCopiesThatUndoPops()
        {
            var session = Session(-1);
            var grid = new BrickData[1, 2];
            grid[0, 0] = new BrickData(BrickType.Brick, 1);
            session.SaveScore(5);
            session.SaveGridStates(grid);
            session.AddCheckpoint();
            session.SaveScore(50);
            // The same array is changed in place after the checkpoint. Restoring it below shows
            // that the checkpoint kept a copy, not a reference.
            grid[0, 1] = new BrickData(BrickType.Brick, 1);
            session.SaveGridStates(grid);
            bool? instant = null;
            session.OnLoadSave += i => instant = i;

            // Loading pops the checkpoint, restores score 5 and the single brick, and passes true
            // on to OnLoadSave.
            session.LoadCheckpoint(true);
            Assert.Equal(5, session.CurrentSessionSave.Score);
            Assert.Null(session.CurrentSessionSave.Grid[0, 1]);
            Assert.Equal(0, session.StackSavesCount);
            Assert.True(instant);

            instant = null;
            // With the stack empty, loading raises no event.
            session.LoadCheckpoint();
            Assert.Null(instant);
        }

        [Fact]
        public void NothingIsWritten_WhileTheGameIsLost()
        {
            Session(-1).SaveScore(7);
            // In the Loose state SaveScore writes nothing, so 7 stays.
            Session(-1, GameState.Loose).SaveScore(99);
            Assert.Equal(7, Session(-1).CurrentSessionSave.Score);
        }

        [Fact]
        public void ASaveForAnotherLevel_IsDiscardedForTheLayout()
        {
            using var play = new Play(Play.Session(0, 0, 0, JobTests.Holes, "I2"));
            var preferences = play.Resolve<GameplayPreferencesModel>();
            // The prefs hold a level-0 session on the Holes board, but the scene is loaded in
            // infinity mode. The board comes up empty, and the level-0 entry is gone from the
            // saves.
            preferences.IsInfinity = true;
            preferences.LevelNumber = 0;
            SceneManager.LoadScene(1);
            play.Run("wait 1");

            Assert.Equal(Enumerable.Repeat("........", 8), play.Board());
            Assert.DoesNotContain(play.Resolve<SessionSaveService>().GetSaves(), s => s.LevelNumber == 0);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("")]
        [InlineData("{\"LevelSaves\": [{\"Number\"")]
        [InlineData("{\"LevelSaves\": 5}")]
        public void BrokenSaves_FallBackToDefaults(string json)
        {
            // The cases are: no key at all, an empty string, cut-off JSON, and a number where a
            // list belongs. Each reads as no level saves, and the next save replaces it with one
            // entry.
            if (json != null)
            {
                PlayerPrefs.SetString("GlobalSaves", json);
            }

            var saves = new GlobalSavesService();
            Assert.Null(saves.GetSaves().LevelSaves);
            saves.AddSaveLevel(new LevelSave(0, 10));
            Assert.Single(new GlobalSavesService().GetSaves().LevelSaves);
        }

        [Fact]
        public void JsonDeserializer_NeverReturnsNull()
        {
            // The input is JSON null, an empty string, or unclosed JSON.
            Assert.NotNull(WebGLSafeJsonDeserializer.SafeDeserialize<GlobalSaves>("null"));
            Assert.NotNull(WebGLSafeJsonDeserializer.SafeDeserialize<GlobalSaves>(""));
            Assert.NotNull(WebGLSafeJsonDeserializer.SafeDeserialize<GlobalSaves>("[1, 2"));
        }

        [Fact]
        public void GlobalSaves_KeepTheBestScorePerLevelAndTheBoosters()
        {
            var saves = new GlobalSavesService();
            saves.AddSaveLevel(new LevelSave(0, 100));
            saves.AddSaveLevel(new LevelSave(1, 50));
            saves.AddSaveLevel(new LevelSave(0, 80));
            // Level 0 keeps its best score, 120, ahead of 100 and 80, and stays first in the order
            // it was added.
            saves.AddSaveLevel(new LevelSave(0, 120));
            saves.SaveBoosters(new[] { new BoosterSave { Type = BoosterType.Dot, Amount = 7 } });
            // Saving an empty booster list keeps the 7 stored before.
            saves.SaveBoosters(Array.Empty<BoosterSave>());

            var stored = new GlobalSavesService().GetSaves();
            Assert.Equal(new[] { (0, 120), (1, 50) }, stored.LevelSaves.Select(l => (l.Number, l.Score)));
            Assert.Equal(7, stored.BoosterSaves.Single().Amount);
        }

        [Fact]
        public void LevelService_OpensOneLevelPastTheSavedOnes()
        {
            var container = new DIContainer();
            container.Register(Example.Assets.Load<LevelsRepository>("Levels/Data/LevelsRepository.json"));
            container.Register<GlobalSavesService>();
            container.Register<LevelService>();
            var levels = container.Resolve<LevelService>();
            Assert.Equal(0, levels.CurrentLevelIndex);

            container.Resolve<GlobalSavesService>().AddSaveLevel(new LevelSave(0, 100));
            container.Resolve<GlobalSavesService>().AddSaveLevel(new LevelSave(1, 300));
            // With levels 0 and 1 saved, the current index moves one past them, to 2. An unsaved
            // level or a level not in the repository gives null.
            Assert.Equal(2, levels.CurrentLevelIndex);
            Assert.Equal(300, levels.GetLevelSave(1).Score);
            Assert.Null(levels.GetLevelSave(2));
            Assert.Null(levels.GetLevel(9));
        }

        [Fact]
        public void GridData_StoresTheGridFlatAndGivesItBack()
        {
            var grid = new BrickData[2, 3];
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    // i * 3 + j gives each cell a different hit count, so a mix-up in row order
                    // would fail the comparison.
                    grid[i, j] = new BrickData(BrickType.Fill, i * 3 + j);
                }
            }

            var back = new GridData { Grid = grid }.Grid;
            Assert.Equal(2, back.GetLength(0));
            Assert.Equal(3, back.GetLength(1));
            Assert.Equal(grid.Cast<BrickData>(), back.Cast<BrickData>());
        }
    }
}
