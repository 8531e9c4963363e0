/*
 * Keeps a 2D brick grid as a flat row-major array plus its row and column counts, because Unity
 * serialization does not store multidimensional arrays. Every read of Grid rebuilds a new 2D
 * array, so replacing cells in the returned array changes nothing stored until the whole grid is
 * assigned back.
 */
using System;
using Peltalix.BrickPuzzle.CodeBase.Field.Grid;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Field.Grid.Data
{
    [Serializable]
    public class GridData
    {
        [SerializeField] private BrickData[] _serializedGrid;
        [SerializeField] private int _rows;
        [SerializeField] private int _columns;

        public BrickData[,] Grid
        {
            get
            {
                return DeserializeGrid(_serializedGrid, _rows, _columns);
            }
            set
            {
                // The counts must be set first: SerializeGrid sizes and indexes its output from
                // these fields, not from its argument.
                _rows = value.GetLength(0);
                _columns = value.GetLength(1);
                _serializedGrid = SerializeGrid(value);
            }
        }
        
        /// <summary>
        /// Default spacing used when no other value is assigned.
        /// </summary>
        public float SpacingFactor = -0.39f;

        private BrickData[] SerializeGrid(BrickData[,] grid)
        {
            BrickData[] serializedGrid = new BrickData[_rows * _columns];
            for (int i = 0; i < _rows; i++)
            {
                for (int j = 0; j < _columns; j++)
                {
                    // Row-major layout: cell (i, j) sits at i*_columns+j, so with 4 columns (2,1)
                    // is at index 9.
                    serializedGrid[i * _columns + j] = grid[i, j];
                }
            }
            return serializedGrid;
        }

        private BrickData[,] DeserializeGrid(BrickData[] serializedGrid, int rows, int columns)
        {
            BrickData[,] grid = new BrickData[rows, columns];
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                    // Reads back with the same formula, using the counts passed in.
                    grid[i, j] = serializedGrid[i * columns + j];
                }
            }
            return grid;
        }
    }
}
