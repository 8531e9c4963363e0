/*
 * Checks the game's rules, mostly by starting the program through Play on a prepared session,
 * driving it with text commands, and then reading services from its scene container. The booster,
 * rotation and skin tests instead build their objects by hand, the skin service through a fresh
 * DIContainer. Rows in the board strings are read top to bottom, and drag commands name a slot
 * followed by two board coordinates. Level -1 is the session number used with PlayInfinity; level
 * 0 is opened through the level panel.
 */
using System;
using System.Linq;
using Peltalix.BrickPuzzle.CodeBase.Boosters;
using Peltalix.BrickPuzzle.CodeBase.Boosters.BoostersImpl;
using Peltalix.BrickPuzzle.CodeBase.Boosters.Data;
using Peltalix.BrickPuzzle.CodeBase.Boosters.Signals;
using Peltalix.BrickPuzzle.CodeBase.Field.Figures;
using Peltalix.BrickPuzzle.CodeBase.Field.Figures.Data;
using Peltalix.BrickPuzzle.CodeBase.GameStates;
using Peltalix.BrickPuzzle.CodeBase.Score;
using Peltalix.BrickPuzzle.CodeBase.Skins;
using Peltalix.BrickPuzzle.CodeBase.Skins.Data;
using Peltalix.BrickPuzzle.CodeBase.Utils;
using Peltalix.DI;
using UnityEngine;
using Xunit;

namespace BrickPuzzle.Tests
{
    /// <summary>
    /// The rules under the jobs: boosters, score, game over, the board and figure turns, skins.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// An empty 8x8 board in the notation Play.Session reads.
        /// </summary>
        private static readonly string[] Empty = Enumerable.Repeat("........", 8).ToArray();

        [Fact]
        public void Booster_CarriesTheOvershootOverToTheNextUse()
        {
            var booster = new RotateBooster();
            // One new use costs 100 points, and the booster starts with 1.
            booster.Initialize(new BoosterData { Type = BoosterType.Rotate, Score = 100, DefaultAmount = 1 }, null);
            booster.AddScore(70);
            Assert.Equal(1, booster.Amount);
            // 70 + 50 = 120 passes the 100 needed, so Amount rises to 2. The 20 over counts toward
            // the next use, which leaves 80 still required.
            booster.AddScore(50);
            Assert.Equal(2, booster.Amount);
            Assert.Equal(80, booster.Save.RequireBeforeAddNew);

            var saved = new RotateBooster();
            // A save passed to Initialize replaces the defaults: 4 uses with only 10 points to go,
            // so adding 10 gives the fifth.
            saved.Initialize(booster.Data, new BoosterSave { Type = BoosterType.Rotate, Amount = 4, RequireBeforeAddNew = 10 });
            saved.AddScore(10);
            Assert.Equal(5, saved.Amount);
        }

        [Fact]
        public void BoostersService_SpendsAUseThroughTheSignalAndSavesIt()
        {
            using var play = new Play();
            play.Run("click PlayInfinity", "wait 1");
            // The signal's -1 takes one use off. The test expects 2 in three places: on the
            // service, in the Dot button text, and in a fresh GlobalSavesService read from prefs.
            play.Resolve<ChangeAmountBoosterSignal>().Fire(BoosterType.Dot, -1);
            Assert.Equal(2, play.Resolve<BoostersService>().GetBooster(BoosterType.Dot).Amount);
            Assert.Contains("button Dot (on)\ntext Amount: 2", play.Run("show"));
            Assert.Equal(2, new GlobalSavesService().GetSaves().BoosterSaves.Single(b => b.Type == BoosterType.Dot).Amount);
        }

        [Fact]
        public void ScoreHandler_AddsTheComboBonusOverAStreakAndResetsIt()
        {
            // Rows 0, 3 and 7 each lack only their last cell, so each Dot placed there clears one
            // row.
            string[] rows = { "#######.", "........", "........", "#######.", "........", "........", "........", "#######." };
            using var play = new Play(Play.Session(-1, 0, 0, rows, "Dot", "Dot", "I2"));
            play.Run("click PlayInfinity", "wait 1", "drag slot0 0 7");
            var score = play.Resolve<ScoreService>();
            Assert.Equal(100, score.Score);
            // A second clear in a row gives 120 instead of 100, so the streak adds 20.
            play.Run("drag slot1 3 7");
            Assert.Equal(220, score.Score);
            // The I2 on empty row 5 clears nothing and ends the streak, so the booster dot that
            // clears row 7 adds a plain 100, for 320.
            play.Run("drag slot2 5 0", "click Dot", "drag dot 7 7");
            Assert.Equal(320, score.Score);
        }

        [Fact]
        public void LevelScoreHandler_WinsAtThreeStarsOrWithOneWhenMovesRunOut()
        {
            using var play = new Play(Play.Session(0, 50, 0, Empty, "I2"));
            play.Run("click OpenLevelPanel", "click Level 0", "click Play", "wait 1");
            var state = play.Resolve<GameStateService>();
            var score = play.Resolve<ScoreService>();
            // With only 50 points, running out of moves becomes Loose, and no level save is
            // written.
            state.GameState = GameState.NoMoves;
            Assert.Equal(GameState.Loose, state.GameState);
            Assert.Null(new GlobalSavesService().GetSaves().LevelSaves);

            // Raising the score while lost leaves the state unchanged. Only the next NoMoves is
            // judged again, and at 150 it becomes Win.
            score.Score = 150;
            Assert.Equal(GameState.Loose, state.GameState);
            state.GameState = GameState.NoMoves;
            Assert.Equal(GameState.Win, state.GameState);
            state.GameState = GameState.Gameplay;
            // Back in Gameplay, 400 points win at once, and the level save keeps that score.
            score.Score = 400;
            Assert.Equal(GameState.Win, state.GameState);
            Assert.Equal(400, new GlobalSavesService().GetSaves().LevelSaves.Single().Score);
        }

        [Fact]
        public void CheckStates_EndsALevelWhenNoFigureFits_ButNotForALastSingleFigure()
        {
            using var level = new Play(Play.Session(0, 0, 0, JobTests.Holes, "I2", "I2"));
            string screen = level.Run("click OpenLevelPanel", "click Level 0", "click Play", "wait 1", "show");
            Assert.Contains("window LoseLevelPopup", screen);

            // On the same board in infinity mode, with a single I2 left, no window opens; the
            // figure stays in slot0 and is printed grey.
            using var single = new Play(Play.Session(-1, 0, 0, JobTests.Holes, "I2"));
            screen = single.Run("click PlayInfinity", "wait 1", "show");
            Assert.DoesNotContain("window", screen);
            Assert.Contains("slot0: I2 None ## grey", screen);
        }

        [Fact]
        public void FieldGrid_BreaksAFullRowAndColumnTogether()
        {
            // Row 0 and column 0 each miss only the corner cell. The cell at column 5 is a fill
            // brick with 2 hits.
            string[] rows = { ".####2##", "#.......", "#.......", "#.......", "#.......", "#.......", "#.......", "#......." };
            using var play = new Play(Play.Session(-1, 0, 0, rows, "Dot", "I2", "I3"));
            play.Run("click PlayInfinity", "wait 1", "drag slot0 0 0");
            // The corner Dot completes both lines in one drop. Every brick in them goes except the
            // fill brick, which loses one hit and stays as 1.
            Assert.Equal(new[] { ".....1.." }.Concat(Empty.Skip(1)), play.Board());
            Assert.Equal(240, play.Resolve<ScoreService>().Score);
        }

        [Fact]
        public void FieldGrid_FindsAPlaceOnlyWhereEveryBrickLandsOnAFreeCell()
        {
            // Only four cells are free: (0,2), (1,2), (1,3) and (7,7).
            string[] rows = { "##.#####", "##..####", "########", "########", "########", "########", "########", "#######." };
            using var play = new Play(Play.Session(-1, 0, 0, rows, "V3"));
            play.Run("click PlayInfinity", "wait 1");
            var figures = play.Resolve<FiguresRepository>().FiguresData;
            Peltalix.BrickPuzzle.CodeBase.Field.Grid.Data.BrickData[,] Grid(string id) => figures.First(f => f.Id == id).Grid;
            // V3 and Dot each have a spot among the free cells. O2 and I3 have no position where
            // all of their bricks land on free cells.
            Assert.True(play.Game.Field.CanPlaceFigureAnywhere(Grid("V3")));
            Assert.True(play.Game.Field.CanPlaceFigureAnywhere(Grid("Dot")));
            Assert.False(play.Game.Field.CanPlaceFigureAnywhere(Grid("O2")));
            Assert.False(play.Game.Field.CanPlaceFigureAnywhere(Grid("I3")));
        }

        [Fact]
        public void ArrayRotator_TurnsAGridAQuarterBothWaysAndAHalf()
        {
            int[,] grid = { { 1, 2, 3 }, { 4, 5, 6 } };
            // A quarter turn clockwise makes each column, read bottom to top, into a row, so 2x3
            // becomes 3x2.
            Assert.Equal(new[,] { { 4, 1 }, { 5, 2 }, { 6, 3 } }, grid.Rotate90());
            Assert.Equal(new[,] { { 3, 6 }, { 2, 5 }, { 1, 4 } }, grid.RotateMinus90());
            Assert.Equal(new[,] { { 6, 5, 4 }, { 3, 2, 1 } }, grid.Rotate180());
            // The source array is left as it was; each turn returns a new array.
            Assert.Equal(new[,] { { 1, 2, 3 }, { 4, 5, 6 } }, grid);
        }

        [Fact]
        public void Directions_AddUpClockwiseAndPickTheirTurn()
        {
            int[,] grid = { { 1, 2 } };
            // None returns the same instance. Left matches RotateMinus90 and TopDown matches
            // Rotate180.
            Assert.Same(grid, BrickUtils.RotateGrid(grid, RotateDirection.None));
            Assert.Equal(grid.RotateMinus90(), BrickUtils.RotateGrid(grid, RotateDirection.Left));
            Assert.Equal(grid.Rotate180(), BrickUtils.RotateGrid(grid, RotateDirection.TopDown));
            Assert.Equal(RotateDirection.None, RotateDirection.Left.AddRotateDirection(RotateDirection.Right));
            // Directions add as clockwise quarter turns: 180 minus 90 leaves Right, whose vector
            // has z of -90.
            Assert.Equal(RotateDirection.Right, RotateDirection.TopDown.AddRotateDirection(RotateDirection.Left));
            Assert.Equal(-90f, RotateDirection.Right.GetRotateDirectionVector().z);
        }

        [Fact]
        public void SkinService_RefusesAMissingOrMistypedSkinEntry()
        {
            var repository = ScriptableObject.CreateInstance<SkinRepository>();
            repository.SelectedSkin = "Plain";
            // The one skin has a null Place entry, and SkinService gets the repository through a
            // fresh DIContainer.
            var skin = new Skin { Id = "Plain", Place = null };
            repository.SkinData.Add(skin);
            var container = new DIContainer();
            container.Register(repository);
            container.Register<SkinService>();
            var skins = container.Resolve<SkinService>();

            // The Brick entry comes back as the same object when asked for as SpriteSkinData. A
            // null entry, or a request for the wrong data type, throws InvalidOperationException.
            Assert.Same(skin.Brick, skins.GetSelectedSkin<SpriteSkinData>(SkinType.Brick));
            Assert.Throws<InvalidOperationException>(() => skins.GetSelectedSkin<SpriteSkinData>(SkinType.Place));
            Assert.Throws<InvalidOperationException>(() => skins.GetSelectedSkin<ColorSkinData>(SkinType.Brick));
        }
    }
}
