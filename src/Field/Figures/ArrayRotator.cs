/*
 * Extension methods that return a new rotated copy of a 2D array and leave the source untouched;
 * the 90-degree variants swap the row and column counts, while the 180-degree one keeps them.
 */
namespace Peltalix.BrickPuzzle.CodeBase.Field.Figures
{
    public static class ArrayRotator
    {
        public static T[,] Rotate90<T>(this T[,] array)
        {
            int rows = array.GetLength(0);
            int cols = array.GetLength(1);
            T[,] rotatedArray = new T[cols, rows];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    // Clockwise turn: element (i, j) lands in row j, column rows-1-i, so in a 2x3
                    // source (0,0) goes to (0,1), the top-right of the 3x2 result.
                    rotatedArray[j, rows - 1 - i] = array[i, j];
                }
            }

            return rotatedArray;
        }

        public static T[,] RotateMinus90<T>(this T[,] array)
        {
            int rows = array.GetLength(0);
            int cols = array.GetLength(1);
            T[,] rotatedArray = new T[cols, rows];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    // Counter-clockwise turn: (i, j) goes to row cols-1-j, column i, so with 3
                    // columns (0,0) lands at (2,0), the bottom-left.
                    rotatedArray[cols - 1 - j, i] = array[i, j];
                }
            }

            return rotatedArray;
        }
        
        public static T[,] Rotate180<T>(this T[,] array)
        {
            int rows = array.GetLength(0);
            int cols = array.GetLength(1);
            T[,] rotatedArray = new T[rows, cols];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    // Both indices are mirrored, so the shape stays rows x cols.
                    rotatedArray[rows - 1 - i, cols - 1 - j] = array[i, j];
                }
            }

            return rotatedArray;
        }
    } 
}
