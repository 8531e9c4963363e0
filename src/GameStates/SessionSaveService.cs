/*
 * Keeps the session state of one level and persists it in a list of sessions, where each entry is
 * matched by LevelNumber. It also holds an in-memory stack of checkpoints for undo. Initialize
 * loads or creates the entry for the level given at construction. Each Save method then edits the
 * current session object and passes it to SaveSessionSave, which replaces or appends the list
 * entry and writes the list. OnLoadSave is raised after initialization and after a checkpoint is
 * restored, and exceptions in public methods are logged instead of thrown.
 */
using Newtonsoft.Json;
using Peltalix.DI;
using Peltalix.DI.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Peltalix.Tools;
using Peltalix.BrickPuzzle.CodeBase.Field.Figures.Data;
using Peltalix.BrickPuzzle.CodeBase.Field.Grid.Data;
using Peltalix.BrickPuzzle.CodeBase.GameStates.Data;

namespace Peltalix.BrickPuzzle.CodeBase.GameStates
{
    public class SessionSaveService : SaveModel<List<SessionSave>>, IInitializable
    {
        /// <summary>
        /// The flag tells listeners whether to rebuild instantly. Initialize and InitializeDefaults
        /// pass false, and LoadCheckpoint passes its instant argument.
        /// </summary>
        public event Action<bool> OnLoadSave;

        [Inject] private GameStateService _gameState;

        protected override string SavesKey => "SessionSave";

        /// <summary>
        /// Zero when the stack is null.
        /// </summary>
        public int StackSavesCount => _stackSaves?.Count ?? 0;
        public SessionSave CurrentSessionSave { get; private set; }

        /// <summary>
        /// Checkpoints live only in memory, and the newest one is restored first.
        /// </summary>
        private Stack<SessionSave> _stackSaves = new();
        private readonly int _level;

        /// <summary>
        /// _level decides which stored entry Initialize loads, and it is the LevelNumber of every
        /// new session.
        /// </summary>
        public SessionSaveService(int level)
        {
            _level = level;
        }

        public void Initialize()
        {
            try
            {
                var saves = GetSaves();
                if (saves != null && saves.Count > 0)
                {
                    // Takes the first entry for this level and ignores any later one with the same
                    // number.
                    CurrentSessionSave = saves?.FirstOrDefault(s => s != null && s.LevelNumber == _level);
                }

                if (CurrentSessionSave == null)
                {
                    // With no entry for the level, a fresh session with a null grid is created and
                    // written at once.
                    CurrentSessionSave = CreateNewSessionSave();
                    SaveSessionSave(CurrentSessionSave);
                }

                if (_stackSaves == null)
                {
                    _stackSaves = new Stack<SessionSave>();
                }

                OnLoadSave?.Invoke(false);
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to initialize SessionSaveService for level {_level}: {e.Message}");
                // On any failure, falls back to a fresh session that is not written and an empty
                // stack, and still raises OnLoadSave.
                InitializeDefaults();
            }
        }

        private void InitializeDefaults()
        {
            try
            {
                CurrentSessionSave = CreateNewSessionSave();
                _stackSaves = new Stack<SessionSave>();
                OnLoadSave?.Invoke(false);
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to initialize defaults: {e.Message}");
            }
        }

        /// <summary>
        /// The null Grid makes the field controller's CanLoadGridSaves report nothing to restore.
        /// </summary>
        private SessionSave CreateNewSessionSave()
        {
            return new SessionSave
            {
                LevelNumber = _level,
                Score = 0,
                MovesCount = 0,
                FiguresList = Array.Empty<FigureSave>(),
                TempFigure = null,
                Grid = null
            };
        }

        /// <summary>
        /// Restores the newest checkpoint as the current session and then raises OnLoadSave. With
        /// an empty stack, nothing changes and no event is raised.
        /// </summary>
        public void LoadCheckpoint(bool instant = false)
        {
            try
            {
                if (_stackSaves == null || _stackSaves.Count == 0)
                {
                    return;
                }

                SessionSave sessionSave = _stackSaves.Pop();

                if (sessionSave != null)
                {
                    CurrentSessionSave = sessionSave;
                    // Merges the popped session into the per-level list, so the undo is persisted.
                    SaveSessionSave(sessionSave);
                    OnLoadSave?.Invoke(instant);
                }
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to load checkpoint: {e.Message}");
            }
        }

        /// <summary>
        /// Pushes a copy of the current session, so later edits to its grid or figure arrays do not
        /// alter the checkpoint.
        /// </summary>
        public void AddCheckpoint()
        {
            try
            {
                if (_stackSaves == null)
                {
                    _stackSaves = new Stack<SessionSave>();
                }

                var currentSave = GetCurrentLevelSaves();
                if (currentSave != null)
                {
                    var newSessionSave = new SessionSave(currentSave);
                    _stackSaves.Push(newSessionSave);
                }
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to add checkpoint: {e.Message}");
            }
        }

        public void SaveGridStates(BrickData[,] gridState)
        {
            try
            {
                // A null or empty grid is ignored rather than stored.
                if (gridState == null || gridState.Length == 0)
                {
                    return;
                }

                SessionSave save = GetCurrentLevelSaves();
                if (save != null)
                {
                    // Stores a copy, so the caller can go on using its own array.
                    save.Grid = CopyGridState(gridState);
                    SaveSessionSave(save);
                }
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to save grid states: {e.Message}");
            }
        }

        /// <summary>
        /// Copies cell by cell into a new array of the same shape; a null grid gives null, and a
        /// failed copy is logged and gives null.
        /// </summary>
        private BrickData[,] CopyGridState(BrickData[,] gridState)
        {
            if (gridState == null)
            {
                return null;
            }

            try
            {
                int rows = gridState.GetLength(0);
                int cols = gridState.GetLength(1);
                var copy = new BrickData[rows, cols];

                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        copy[i, j] = gridState[i, j];
                    }
                }

                return copy;
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to copy grid state: {e.Message}");
                return null;
            }
        }

        public void SaveScore(int score)
        {
            try
            {
                SessionSave save = GetCurrentLevelSaves();
                if (save != null)
                {
                    save.Score = score;
                    SaveSessionSave(save);
                }
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to save score: {e.Message}");
            }
        }

        public void SaveMoves(int moves)
        {
            try
            {
                SessionSave save = GetCurrentLevelSaves();
                if (save != null)
                {
                    save.MovesCount = moves;
                    SaveSessionSave(save);
                }
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to save moves: {e.Message}");
            }
        }

        public void SaveLevelNumber(int levelNumber)
        {
            try
            {
                SessionSave save = GetCurrentLevelSaves();
                if (save != null)
                {
                    save.LevelNumber = levelNumber;
                    SaveSessionSave(save);
                }
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to save level number: {e.Message}");
            }
        }

        public void SaveFigures(FigureSave[] figures, FigureSave? tempFigure)
        {
            try
            {
                SessionSave save = GetCurrentLevelSaves();
                if (save != null)
                {
                    save.FiguresList = figures ?? Array.Empty<FigureSave>();
                    save.TempFigure = tempFigure;
                    SaveSessionSave(save);
                }
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to save figures: {e.Message}");
            }
        }

        /// <summary>
        /// Falls back to a new object that is not written when nothing is current. Edits to that
        /// object are kept only once it passes through SaveSessionSave.
        /// </summary>
        public SessionSave GetCurrentLevelSaves()
        {
            return CurrentSessionSave ?? CreateNewSessionSave();
        }

        /// <summary>
        /// A null base result is replaced with an empty list, which is also stored in the inherited
        /// _currentSave. Otherwise null entries are dropped, walking backwards so removals do not
        /// shift entries still to be checked: [a, null, null, b] becomes [a, b].
        /// </summary>
        public override List<SessionSave> GetSaves()
        {
            var saves = base.GetSaves();

            if (saves == null)
            {
                saves = new List<SessionSave>();
                _currentSave = saves;
            }
            else
            {
                for (int i = saves.Count - 1; i >= 0; i--)
                {
                    if (saves[i] == null)
                    {
                        saves.RemoveAt(i);
                    }
                }
            }

            return saves;
        }

        public void SaveSessionSave(SessionSave sessionSave)
        {
            try
            {
                if (sessionSave == null)
                {
                    return;
                }
                
                // Nothing is written while the game state is Loose, and CurrentSessionSave is not
                // changed either.
                if (_gameState?.GameState == GameState.Loose)
                {
                    return;
                }

                var saves = GetSaves();
                // Entries match on LevelNumber, so changing a session's LevelNumber before saving
                // makes it replace or create the entry for the new number.
                int index = GetCurrentLevelIndex(sessionSave);

                if (index != -1)
                {
                    saves[index] = sessionSave;
                }
                else
                {
                    saves.Add(sessionSave);
                }

                CurrentSessionSave = sessionSave;
                Save(saves);
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to save session save: {e.Message}");
            }
        }

        /// <summary>
        /// Removes the stored entry with the current session's level number. CurrentSessionSave
        /// stays in memory, so a later Save call writes it back.
        /// </summary>
        public override void ClearSave()
        {
            try
            {
                if (CurrentSessionSave == null)
                {
                    return;
                }

                var saves = GetSaves();
                int index = GetCurrentLevelIndex(CurrentSessionSave);

                if (index != -1)
                {
                    saves.RemoveAt(index);
                    Save(saves);
                }
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to clear save: {e.Message}");
            }
        }

        private int GetCurrentLevelIndex(SessionSave sessionSave)
        {
            try
            {
                if (sessionSave == null)
                {
                    return -1;
                }

                // Gives -1 when no stored entry has the same LevelNumber.
                return GetSaves().FindIndex(s => s != null && s.LevelNumber == sessionSave.LevelNumber);
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to get current level index: {e.Message}");
                return -1;
            }
        }

        /// <summary>
        /// Accepts any non-null list, empty ones included.
        /// </summary>
        protected override bool ValidateData(List<SessionSave> data)
        {
            return data != null;
        }

        /// <summary>
        /// Empties only the in-memory undo stack; the persisted sessions are left as they are.
        /// </summary>
        public void ClearCheckpoints()
        {
            try
            {
                _stackSaves?.Clear();
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to clear checkpoints: {e.Message}");
            }
        }
    }
}
