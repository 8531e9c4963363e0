/*
 * Drives the game end to end through the Play harness. Each test builds a Play, sometimes from a
 * session made by Play.Session (level index, -1 for the endless game; score; moves already spent;
 * eight board rows; figure ids), gives Run text commands and checks the screen dump it returns.
 * The commands click a button by name, tap a slot, drag a slot, the hold or the dot to a row and
 * column or to the hold, wait some seconds, or show. In Board rows, '.' is empty, '#' is filled
 * and a digit is a fill brick with that many hits left. Restart starts the program again, so a
 * test can check what its saves bring back.
 */
using System.Linq;
using Peltalix.BrickPuzzle.CodeBase.Field.Figures;
using Peltalix.BrickPuzzle.CodeBase.Field.Figures.Data;
using Peltalix.BrickPuzzle.CodeBase.Field.Grid;
using Peltalix.BrickPuzzle.CodeBase.GameStates;
using Peltalix.BrickPuzzle.CodeBase.Levels.Data;
using Peltalix.BrickPuzzle.CodeBase.Skins.Data;
using Peltalix.BrickPuzzle.CodeBase.Sounds;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BrickPuzzle.Tests
{
    /// <summary>
    /// One short test for each job the game offers, through the program's own start and commands.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Isolated single holes: every row and column keeps two, so one dot breaks nothing.
        /// </summary>
        public static readonly string[] Holes =
            { ".###.###", "###.###.", "##.###.#", "#.###.##", ".###.###", "###.###.", "##.###.#", "#.###.##" };

        /// <summary>
        /// Eight rows of eight dots: the board with no bricks, used both as an expected board and
        /// as a session board.
        /// </summary>
        private static readonly string[] Empty = Enumerable.Repeat("........", 8).ToArray();

        /// <summary>
        /// Pads the given top rows with empty ones and cuts the result to eight rows;
        /// Rows("####....") is that row over seven empty rows.
        /// </summary>
        private static string[] Rows(params string[] top) => top.Concat(Empty).Take(8).ToArray();

        /// <summary>
        /// The score, the board and the figures of a screen.
        /// </summary>
        private static string State(string screen) =>
            string.Join('\n', screen.Split('\n').Where(l => l.StartsWith("text ScoreText") || l.StartsWith("  ") || l.StartsWith("slot") || l.StartsWith("hold")));

        /// <summary>
        /// Sound sources are named after SoundType values, and First throws when none under the
        /// Sound object matches. The stub's AudioSource never stops once played, so isPlaying here
        /// tells only whether the sound has played at all.
        /// </summary>
        private static AudioSource Source(Play play, SoundType type) =>
            play.Game.Sound.GetComponentsInChildren<AudioSource>().First(s => s.name == type.ToString());

        /// <summary>
        /// The background is found as the only looping particle system, so Single fails if another
        /// looping one appears.
        /// </summary>
        [Fact]
        public void Start_ShowsTheMenuWithBackgroundAndMusic()
        {
            using var play = new Play();
            string screen = play.Run("show");
            Assert.Contains("scene: menu", screen);
            Assert.Contains("window MainScreen", screen);
            Assert.Contains("button PlayInfinity (on)", screen);
            Assert.Contains("button OpenLevelPanel (on)", screen);

            var background = Object.FindObjectsOfType<ParticleSystem>().Single(p => p.main.loop);
            Assert.Equal(new Color(0.4f, 0.5f, 0.9f, 0.5f), background.main.startColor.colorMin);
            Assert.True(background.isPlaying);
            Assert.True(Source(play, SoundType.Background).isPlaying);
        }

        /// <summary>
        /// With no session given, the first deal is the same on every run. A figure reads as id,
        /// rotation and its rows joined by '/'.
        /// </summary>
        [Fact]
        public void EndlessGame_StartsWithAnEmptyBoardAndThreeFigures()
        {
            using var play = new Play();
            string screen = play.Run("click PlayInfinity", "wait 1", "show");
            Assert.Contains("scene: gameplay", screen);
            Assert.Contains("text Title: Infinity", screen);
            Assert.Contains("text ScoreText: 0", screen);
            Assert.Contains("text BestScoreText: 0", screen);
            Assert.Equal(Empty, play.Board());
            Assert.Contains("slot0: I4 None ####", screen);
            Assert.Contains("slot1: O3 TopDown ###/###/###", screen);
            Assert.Contains("slot2: J4 Right #../###", screen);
            // Rotate, BackMove and Dot each show an Amount, and each starts at 3 uses.
            Assert.Equal(3, screen.Split('\n').Count(l => l == "text Amount: 3"));
        }

        /// <summary>
        /// Drag arguments are the row, then the column, of the figure's top-left cell: slot0 at 0 0
        /// fills row 0, columns 0 to 3.
        /// </summary>
        [Fact]
        public void PlaceFigure_FillsCellsShowsPreviewRejectsFilledCellsAndDealsAgain()
        {
            using var play = new Play();
            play.Run("click PlayInfinity", "wait 1", "drag slot0 0 0");
            Assert.Equal(Rows("####...."), play.Board());
            Assert.DoesNotContain("slot0:", play.Run("show"));

            // An O3 at row 0, column 2 would overlap the I4 just placed, so the drop is refused
            // and the figure stays in slot1.
            play.Run("drag slot1 0 2");
            Assert.Equal(Rows("####...."), play.Board());
            Assert.Contains("slot1: O3", play.Run("show"));

            // While dragged over the board, preview bricks sit on the cells the figure would fill.
            Figure figure = play.Game.FigureIn("slot1");
            var camera = Camera.main;
            // Pressing on the figure's own screen point picks it up; the wait lets the press take
            // effect before the pointer moves.
            Input.SetPointer(camera.WorldToScreenPoint(figure.transform.position), true);
            play.Run("wait 0.2");
            // Finds the figure's top-left brick: highest y first, rounded to hundredths so that
            // bricks of one row tie despite float error, then lowest x.
            Vector3 first = figure.GetComponentsInChildren<Brick>().OrderByDescending(b => Mathf.Round(b.transform.position.y * 100)).ThenBy(b => b.transform.position.x).First().transform.position;
            // Shifts the figure by the gap between that brick and the cell shown at row 3, column
            // 0, so the O3 lands there, as the final board shows.
            Vector3 target = figure.transform.position + play.Game.Field.GridItems[3, 0].transform.position - first;
            Input.SetPointer(camera.WorldToScreenPoint(target), true);
            play.Run("wait 0.04");
            // One preview for each of the O3's nine bricks.
            Assert.Equal(9, play.Game.Field.GetComponentsInChildren<Transform>().Count(t => t.name == "Preview(Clone)"));
            // Releasing the pointer at the target drops the figure; slot2 then goes to row 6,
            // column 0.
            Input.SetPointer(camera.WorldToScreenPoint(target), false);
            play.Run("wait 0.5", "drag slot2 6 0");

            // I4 in row 0, O3 in rows 3 to 5 and J4 Right in rows 6 and 7; no row is full, so
            // nothing clears.
            Assert.Equal(Rows("####....", "........", "........", "###.....", "###.....", "###.....", "#.......", "###....."), play.Board());
            // All three slots are used, so a new three is dealt.
            Assert.Equal(3, play.Run("show").Split('\n').Count(l => l.StartsWith("slot")));
        }

        /// <summary>
        /// Row 0 has a fill brick with 2 hits left at column 2. An O2 at 0 0 completes rows 0 and
        /// 1, which clear, while the fill brick only drops to 1.
        /// </summary>
        [Fact]
        public void BreakLines_ClearsFullRowsTakesAHitFromFillBricksAndScoresTheCombo()
        {
            using var play = new Play(Play.Session(-1, 0, 0, Rows("..2#####", "..######"), "O2", "I2", "I3"));
            string screen = play.Run("click PlayInfinity", "wait 1", "drag slot0 0 0", "show");
            Assert.Contains("text AnimatedText: 2X COMBO", screen);
            Assert.Equal(Rows("..1....."), play.Board());
            Assert.True(Source(play, SoundType.BrockLine).isPlaying);
            // One DestroyLine effect for each cleared row.
            Assert.Equal(2, Object.FindObjectsOfType<ParticleSystem>().Count(p => p.name.StartsWith("DestroyLine")));
            // After a second the score shows 240 for the two lines; a single line scores 100 in
            // the other tests.
            Assert.Contains("text ScoreText: 240", play.Run("wait 1", "show"));
        }

        [Fact]
        public void HoldSlot_KeepsAFigureWithAPreviewAndPlacesItLater()
        {
            using var play = new Play();
            play.Run("click PlayInfinity", "wait 1");

            Figure figure = play.Game.FigureIn("slot1");
            Input.SetPointer(Camera.main.WorldToScreenPoint(figure.transform.position), true);
            play.Run("wait 0.1");
            // While a figure is held, the hold shows a ghost copy of it as a small field: the O3's
            // nine bricks at half alpha.
            var preview = play.Game.Hold.transform.Cast<Transform>().Single(t => t.name == "Field(Clone)");
            Assert.Equal(9, preview.GetComponentsInChildren<Brick>().Count(b => b.Sprite.color.a == 0.5f));
            Input.SetPointer(Camera.main.WorldToScreenPoint(figure.transform.position), false);

            string screen = play.Run("wait 1", "drag slot1 hold", "show");
            Assert.Contains("hold: O3", screen);
            Assert.DoesNotContain("slot1:", screen);

            screen = play.Run("drag hold 5 5", "show");
            Assert.DoesNotContain("hold:", screen);
            // Dragged out of the hold to row 5, column 5, the O3 fills rows 5 to 7 and columns 5
            // to 7.
            Assert.Equal(Rows("........", "........", "........", "........", "........", ".....###", ".....###", ".....###"), play.Board());
        }

        [Fact]
        public void EndlessGameOver_ShowsTheScoresThenReloadsOrExits()
        {
            // Holes has no two neighbouring empty cells. Once the Dot fills row 0, column 0,
            // neither I2 fits, and the endless game ends with the saved score of 500.
            using var play = new Play(Play.Session(-1, 500, 0, Holes, "Dot", "I2", "I2"));
            string screen = play.Run("click PlayInfinity", "wait 1", "drag slot0 0 0", "wait 1", "show");
            Assert.Contains("window LoseInfinityPopup", screen);
            Assert.Contains("text ScoreText: SCORE: 500", screen);
            // The search starts at the popup's name, so this checks the popup's BestScoreText and
            // not the one on the game screen.
            Assert.Contains("text BestScoreText: 500", screen.Substring(screen.IndexOf("LoseInfinityPopup")));
            // A figure that no longer fits is shown grey.
            Assert.Contains("slot1: I2 None ## grey", screen);

            play.Run("click Reload", "wait 1");
            Assert.Equal(Empty, play.Board());
            Assert.DoesNotContain("window", play.Run("show"));

            // A second game from the same save ends the same way, so that the popup's Exit button
            // can be checked.
            using var other = new Play(Play.Session(-1, 500, 0, Holes, "Dot", "I2", "I2"));
            Assert.Contains("scene: menu", other.Run("click PlayInfinity", "wait 1", "drag slot0 0 0", "wait 1", "click Exit", "show"));
        }

        [Fact]
        public void BestScore_IsKeptAcrossARestart()
        {
            // An O2 at 0 0 clears two rows and scores 240, which becomes the best score; Reload
            // then starts a fresh endless game.
            using var play = new Play(Play.Session(-1, 0, 0, Rows("..######", "..######"), "O2", "I2", "I3"));
            play.Run("click PlayInfinity", "wait 1", "drag slot0 0 0", "wait 1", "click Pause", "click Reload", "wait 1");
            // Writes a new endless session with score 100 straight into the save.
            new SessionSaveService(-1).SaveSessionSave(Play.Session(-1, 100, 0, Empty, "I2"));
            play.Restart();
            string screen = play.Run("click PlayInfinity", "wait 1", "show");
            Assert.Contains("text ScoreText: 100", screen);
            // The score comes from the session just written, while the best score of 240 is kept
            // from the earlier game.
            Assert.Contains("text BestScoreText: 240", screen);
        }

        [Fact]
        public void Resume_BringsBackBoardFiguresHoldAndScore()
        {
            // The I2 at 0 0 completes row 0 for 100 points and the O2 goes to the hold. The state
            // must come back unchanged both after a return to the menu and after a restart.
            using var play = new Play(Play.Session(-1, 0, 0, Rows("..######"), "I2", "O2", "I3"));
            play.Run("click PlayInfinity", "wait 1", "drag slot0 0 0", "drag slot1 hold", "wait 1");
            string before = State(play.Run("show"));
            Assert.Contains("hold: O2", before);
            Assert.Contains("text ScoreText: 100", before);

            Assert.Equal(before, State(play.Run("click Pause", "click Exit", "click PlayInfinity", "wait 1", "show")));
            play.Restart();
            Assert.Equal(before, State(play.Run("click PlayInfinity", "wait 1", "show")));

            // Level 0 starts with 12 moves; two placements leave 10, and that count must come back
            // when the level is opened again.
            using var level = new Play(seed: 3);
            level.Run("click OpenLevelPanel", "click Level 0", "click Play", "wait 1", "drag slot0 7 0", "wait 1", "drag slot1 0 0", "wait 1", "click Pause", "click Exit", "wait 1");
            Assert.Contains("text MovesCount: 10", level.Run("click OpenLevelPanel", "click Level 0", "click Play", "wait 1", "show"));

            // An unknown saved figure deals a new three, and only those are saved.
            using var unknown = new Play(Play.Session(-1, 0, 0, Empty, "I2", "Nope", "I3"));
            unknown.Run("click PlayInfinity", "wait 1");
            Assert.Equal(3, unknown.Resolve<SessionSaveService>().CurrentSessionSave.FiguresList.Length);
        }

        /// <summary>
        /// A saved level 0 with score 250 earns two stars; level 1 opens as the next level and
        /// level 2 stays locked.
        /// </summary>
        [Fact]
        public void LevelsList_OpensFinishedLevelsAndTheNextOneWithTheirStars()
        {
            using var play = new Play();
            new GlobalSavesService().AddSaveLevel(new LevelSave(0, 250));
            play.Restart();
            string screen = play.Run("click OpenLevelPanel", "show");
            Assert.Contains("window LevelsScreen", screen);
            // Each piece after the split is one level button's part of the dump; stars are counted
            // as the number of StarFill pieces minus one.
            var levels = screen.Split("button Level").Skip(1).ToArray();
            Assert.StartsWith(" (on)", levels[0]);
            Assert.Equal(2, levels[0].Split("StarFill").Length - 1);
            Assert.StartsWith(" (on)", levels[1]);
            Assert.DoesNotContain("StarFill", levels[1]);
            Assert.StartsWith(" (off)", levels[2]);
            Assert.Contains("window MainScreen", play.Run("click Back", "show"));
        }

        [Fact]
        public void LevelCard_ShowsNumberGoalAndStarsThenClosesOrPlays()
        {
            using var play = new Play();
            new GlobalSavesService().AddSaveLevel(new LevelSave(0, 250));
            play.Restart();
            string screen = play.Run("click OpenLevelPanel", "click Level 0", "show");
            Assert.Contains("window SelectLevelPopup", screen);
            // Level buttons are numbered from 0, but the card shows LEVEL 1.
            Assert.Contains("text LevelNumber: LEVEL 1", screen);
            Assert.Contains("text Goal: GOAL: 400", screen);
            Assert.Equal(2, screen.Substring(screen.IndexOf("SelectLevelPopup")).Split("StarFill").Length - 1);
            Assert.DoesNotContain("SelectLevelPopup", play.Run("click Exit", "show"));
            screen = play.Run("click Level 0", "click Play", "wait 1", "show");
            Assert.Contains("text Title: Level 1", screen);
        }

        [Fact]
        public void LevelPlay_ShowsTheLayoutAndWinsAtThreeStars()
        {
            using var play = new Play();
            string screen = play.Run("click OpenLevelPanel", "click Level 0", "click Play", "wait 1", "show");
            // A fresh level 0 has 12 moves, one-hit fill bricks at columns 2 and 5 of row 2, and
            // an empty progress line.
            Assert.Contains("text MovesCount: 12", screen);
            Assert.Equal("..1..1..", play.Board()[2]);
            Assert.Contains("image FillLine: Line 0%", screen);

            // Score 300 with 3 moves spent. One line adds 100 to reach 400, the level's goal, and
            // 12 - 3 - 1 leaves 8 moves.
            using var win = new Play(Play.Session(0, 300, 3, Rows("..######"), "I2", "O2", "I3"));
            screen = win.Run("click OpenLevelPanel", "click Level 0", "click Play", "wait 1", "drag slot0 0 0", "wait 2", "show");
            Assert.Contains("text MovesCount: 8", screen);
            Assert.Contains("window WinLevelPopup", screen);
            Assert.Contains("text ScoreText: SCORE: 400", screen);
            Assert.Equal(3, screen.Substring(screen.IndexOf("WinLevelPopup")).Split("StarFill").Length - 1);
            Assert.Contains("text Title: Level 2", win.Run("click NextLevel", "wait 1", "show"));
            // Index 2 of the split is level 1's button, which is now open.
            Assert.StartsWith(" (on)", win.Run("click Pause", "click Exit", "click OpenLevelPanel", "show").Split("button Level")[2]);
        }

        [Fact]
        public void LevelPlay_LosesWhenTheMovesRunOutBelowOneStar()
        {
            // 11 of the 12 moves are already spent, so the next placement uses the last one. With
            // a score of 0 no star is reached, and the level is lost.
            using var play = new Play(Play.Session(0, 0, 11, Empty, "I2", "O2", "I3"));
            string screen = play.Run("click OpenLevelPanel", "click Level 0", "click Play", "wait 1", "drag slot0 7 0", "wait 1", "show");
            Assert.Contains("window LoseLevelPopup", screen);
            Assert.Contains("text LevelNumberText: Level 1", screen);
        }

        [Fact]
        public void Pause_ClosesMutesReloadsAndExits()
        {
            using var play = new Play();
            play.Run("click PlayInfinity", "wait 1", "drag slot0 0 0");
            Assert.Contains("window PausePopup", play.Run("click Pause", "show"));
            // The popup's Play button closes it, as Close does.
            Assert.DoesNotContain("window", play.Run("click Play", "show"));
            Assert.DoesNotContain("window", play.Run("click Pause", "click Close", "show"));

            // Sound mutes every source under the Sound object, and it stays off after a restart.
            Assert.Contains("sound: off", play.Run("click Pause", "click Sound", "show"));
            Assert.True(play.Game.Sound.GetComponentsInChildren<AudioSource>().All(s => s.mute));
            play.Run("click Reload", "wait 1");
            Assert.Equal(Empty, play.Board());
            Assert.Contains("scene: menu", play.Run("click Pause", "click Exit", "show"));
            play.Restart();
            Assert.Contains("sound: off", play.Run("show"));
        }

        [Fact]
        public void RotateBooster_TurnsTappedFiguresAndSpendsOneUse()
        {
            using var play = new Play();
            // Rotate mode followed by a tap on slot0 turns the I4 from None to Right.
            Assert.Contains("slot0: I4 Right #/#/#/#", play.Run("click PlayInfinity", "wait 1", "click Rotate", "tap slot0", "show"));

            // In rotation mode a press turns the figure again instead of picking it up.
            string screen = play.Run("drag slot0 0 0", "wait 1", "click Rotate", "show");
            // The drag turned the I4 again, to TopDown, instead of placing it. Leaving the mode
            // leaves 2 uses, so the two turns cost one use.
            Assert.Equal(Empty, play.Board());
            Assert.Contains("slot0: I4 TopDown ####", screen);
            Assert.Contains("button Rotate (on)\ntext Amount: 2", screen);
            // The session save holds the turned figure.
            var saved = play.Resolve<SessionSaveService>().CurrentSessionSave.FiguresList;
            Assert.Contains(saved, f => f.FigureId == "I4" && f.Rotate == RotateDirection.TopDown);
        }

        [Fact]
        public void UndoBooster_RestoresTheBoardBeforeThePlacement()
        {
            using var play = new Play(Play.Session(-1, 0, 0, Rows("..######"), "I2", "O2", "I3"));
            string before = play.Run("click PlayInfinity", "wait 1", "show");
            // BackMove is off while there is nothing to undo.
            Assert.Contains("button BackMove (off)", before);
            Assert.Contains("button BackMove (on)", play.Run("drag slot0 0 0", "wait 1", "show"));
            string screen = play.Run("click BackMove", "wait 1", "show");
            // Undo brings back the score, board and figures from before the move and spends one of
            // the 3 uses.
            Assert.Equal(State(before), State(screen));
            Assert.Contains("button BackMove (off)\ntext Amount: 2", screen);

            // A drop back to its slot pushes a checkpoint too, so the button turns on again.
            Assert.Contains("button BackMove (on)", play.Run("drag slot0 0 2", "wait 1", "show"));
        }

        [Fact]
        public void DotBooster_OffersADotForEachUseUntilClickedAgain()
        {
            using var play = new Play();
            // Dot mode puts a single-cell dot figure in place of the three slots.
            string screen = play.Run("click PlayInfinity", "wait 1", "click Dot", "show");
            Assert.Contains("dot: Dot None #", screen);
            Assert.DoesNotContain("slot0:", screen);

            screen = play.Run("drag dot 3 3", "show");
            Assert.Equal('#', play.Board()[3][3]);
            Assert.Contains("button Dot (on)\ntext Amount: 2", screen);
            // Each placed dot spends one use, and the next dot is offered at once.
            Assert.Contains("dot: Dot", screen);

            screen = play.Run("click Dot", "show");
            Assert.DoesNotContain("dot:", screen);
            Assert.Contains("slot0:", screen);
        }

        [Fact]
        public void BoostersEarned_GainAUseAtTheirScoreAndKeepIt()
        {
            // An O3 at 0 0 clears three rows. The score this reaches gives Rotate one more use,
            // from 3 to 4, shown as +1, and the count survives a restart.
            using var play = new Play(Play.Session(-1, 0, 0, Rows("...#####", "...#####", "...#####"), "O3", "I2", "I3"));
            string screen = play.Run("click PlayInfinity", "wait 1", "drag slot0 0 0", "show");
            Assert.Contains("button Rotate (on)\ntext Amount: 4", screen);
            Assert.Contains("text AnimatedText: +1", screen);
            play.Restart();
            Assert.Contains("button Rotate (on)\ntext Amount: 4", play.Run("click PlayInfinity", "wait 1", "show"));
        }

        [Fact]
        public void Skins_DressBricksCellsBackgroundsAndTexts()
        {
            using var play = new Play();
            var skin = play.Resolve<SkinRepository>().SkinData[0];
            play.Run("click PlayInfinity", "wait 1", "drag slot0 0 0");

            // Cell 0,0 holds a brick after the I4 drop, so the skin's empty-cell sprite and its
            // brick sprite can both be checked.
            var cell = (FieldGridItem)play.Game.Field.GridItems[0, 0];
            Assert.Equal("EmptyBrick", cell.Sprite.sprite.name);
            Assert.Equal("Brick", cell.Brick.Sprite.sprite.name);
            Assert.Contains(Object.FindObjectsOfType<Image>(), i => i.name == "Background" && i.sprite.name == "Background");
            // Text colour comes from the skin's FontsIconColor.
            Assert.Equal(skin.FontsIconColor.Color, Object.FindObjectsOfType<TMP_Text>().First(t => t.name == "Title").color);
        }

        [Fact]
        public void Sound_PlaysForButtonsPlacementsBreaksAndStars()
        {
            // Level 0 from a save where an I2 at 0 0 completes row 0.
            using var play = new Play(Play.Session(0, 0, 0, Rows("..######"), "I2", "O2", "I3"));
            Assert.False(Source(play, SoundType.Button).isPlaying);
            play.Run("click OpenLevelPanel");
            Assert.True(Source(play, SoundType.Button).isPlaying);
            play.Run("click Level 0", "click Play", "wait 1");
            // The stub's isPlaying never turns back off, so these sounds must be checked before
            // any placement and then after it.
            Assert.False(Source(play, SoundType.SetFigure).isPlaying || Source(play, SoundType.BrockLine).isPlaying || Source(play, SoundType.Star).isPlaying);
            play.Run("drag slot0 0 0", "wait 1");
            Assert.True(Source(play, SoundType.SetFigure).isPlaying);
            Assert.True(Source(play, SoundType.BrockLine).isPlaying);
            // This single placement also makes the Star sound play.
            Assert.True(Source(play, SoundType.Star).isPlaying);
        }
    }
}
