/*
 * Rotates a 2D grid by the quarter-turn step chosen by a RotateDirection, using the grid's
 * rotation extension methods.
 */
using Peltalix.BrickPuzzle.CodeBase.Field.Figures;
using Peltalix.BrickPuzzle.CodeBase.Field.Figures.Data;

namespace Peltalix.BrickPuzzle.CodeBase.Utils
{
    public class BrickUtils
    {
        public static T[,] RotateGrid<T>(T[,] grid, RotateDirection direction)
        {
            switch (direction)
            {
                // None returns the same array instance, not a copy.
                case RotateDirection.None: return grid;
                case RotateDirection.Left: return grid.RotateMinus90();
                case RotateDirection.Right: return grid.Rotate90();
                case RotateDirection.TopDown: return grid.Rotate180();
            }
            // This is reached only by values outside the four named directions, such as an integer
            // cast to the enum.
            throw new System.Exception("Invalid RotateDirection");
        }
    }
}
