/*
 * Defines the saved data. GlobalSaves holds booster saves and level saves. SessionSave holds one
 * level's session: its brick grid, score, figure list, temp figure and move count. The copy
 * constructor gives the copy its own grid and figure arrays, so replacing cells in one does not
 * change the other.
 */
using System.Collections.Generic;
using Peltalix.BrickPuzzle.CodeBase.Boosters.Data;
using Peltalix.BrickPuzzle.CodeBase.Field.Figures.Data;
using Peltalix.BrickPuzzle.CodeBase.Field.Grid.Data;
using Peltalix.BrickPuzzle.CodeBase.Levels.Data;

namespace Peltalix.BrickPuzzle.CodeBase.GameStates.Data
{ 
    public class GlobalSaves
    {
        public BoosterSave[] BoosterSaves { get; set; }
        public List<LevelSave> LevelSaves { get; set; }
    }

    [System.Serializable]
    public class SessionSave
    {
        // Grid properties
        public BrickData[,] Grid { get; set; }
        public int Score { get; set; }
        
        // Figures properties
        public FigureSave[] FiguresList { get; set; }
        /// <summary>
        /// Null means no temp figure is stored.
        /// </summary>
        public FigureSave? TempFigure { get; set; }
        
        // Level properties
        public int LevelNumber { get; set; }
        public int MovesCount { get; set; }


        public SessionSave() { }
        public SessionSave(SessionSave sessionSave)
        {
            Grid = CopyGridState(sessionSave.Grid);
            Score = sessionSave.Score;
            FiguresList = CopyFiguresSave(sessionSave.FiguresList);
            TempFigure = sessionSave.TempFigure;
            LevelNumber = sessionSave.LevelNumber;
            MovesCount = sessionSave.MovesCount;
        }

        private BrickData[,] CopyGridState(BrickData[,] gridState)
        {
            // A null grid stays null in the copy.
            if (gridState == null) return null;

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

        private FigureSave[] CopyFiguresSave(FigureSave[] figuresList)
        {
            // A null figure list becomes an empty array, so a copy never has a null FiguresList.
            if (figuresList == null) return System.Array.Empty<FigureSave>();
            
            FigureSave[] copy = new FigureSave[figuresList.Length];
            for (int i = 0; i < figuresList.Length; i++) copy[i] = figuresList[i];
            
            return copy;
        }
    }
}
