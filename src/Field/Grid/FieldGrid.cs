/*
 * Builds the playing board from a brick grid and watches attaching drops for completed lines.
 * SpawnGrid sizes the cells so that all columns plus their gaps span the set width, then leaves
 * drawing to the base grid, whose GridItems array the other methods read. CanPlaceFigureAnywhere
 * slides a figure over every offset and asks Fits whether it lands only on free cells. The drop
 * handler, subscribed from Start until OnDestroy, gathers every full row and column, raises
 * OnFullLine for each and then OnAttachFigure once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peltalix.BrickPuzzle.CodeBase.Field.Abstractions;
using Peltalix.BrickPuzzle.CodeBase.Field.Grid.Data;
using Peltalix.BrickPuzzle.CodeBase.Field.Interfaces;
using Peltalix.BrickPuzzle.CodeBase.Field.Signals;
using Peltalix.DI;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Field.Grid
{
    /// <summary>
    /// The board: one cell per grid cell that is not None, sized to fit its width. After each
    /// attaching drop it reports the full rows and columns, then the attach itself.
    /// </summary>
    public class FieldGrid : AdaptiveGrid, ISizeFieldElement
    {
        [Inject] private CurrentGridData _currentGridData;
        [Inject] private DropFigureSignal _dropFigureSignal;

        [SerializeField] private float _width = 8f;

        private float _size;
        private float _relativeSpacing;

        public event Action<float> OnSizeChanged;
        public event Action<FieldGridItem[], LineType> OnFullLine;
        /// <summary>
        /// The number of full lines and the middle of the cells they broke.
        /// </summary>
        public event Action<int, Vector3> OnAttachFigure;

        public float Size
        {
            get => _size;
            set
            {
                _size = value;
                OnSizeChanged?.Invoke(_size);
            }
        }

        public float RelativeSpacing
        {
            get => _relativeSpacing;
            set
            {
                _relativeSpacing = value;
                OnSizeChanged?.Invoke(_size);
            }
        }

        private void Start()
        {
            _dropFigureSignal.Subscribe(OnDropFigure);
        }

        private void OnDestroy()
        {
            _dropFigureSignal.Unsubscribe(OnDropFigure);
        }

        protected override bool HasItem(BrickData cell)
        {
            // Unlike the base rule, Empty cells get a board item too, so only None and null cells
            // are left as holes in GridItems.
            return cell != null && cell.Type != BrickType.None;
        }

        public void SpawnGrid(BrickData[,] grid)
        {
            int columns = grid.GetLength(1);
            // The field is written directly, so no OnSizeChanged fires here; the Size setter below
            // fires it once. Example: width 8, 8 columns and factor 0.1 give 8 / (8 + 0.7) ≈ 0.92,
            // and 8 cells plus 7 gaps of 0.092 add back up to 8.
            _relativeSpacing = _currentGridData.SpacingFactor;
            Size = _width / (columns + (columns - 1) * _relativeSpacing);
            SetCustomGrid(grid, Size, RelativeSpacing);
        }

        /// <summary>
        /// True when some position puts every non-Empty cell of the figure on a board cell without
        /// a brick.
        /// </summary>
        public bool CanPlaceFigureAnywhere(BrickData[,] figure)
        {
            // Offsets start negative, so a figure whose leading rows or columns are Empty can hang
            // off the top or left edge; Fits still rejects any filled cell that lands off the
            // board.
            for (int row = 1 - figure.GetLength(0); row < GridItems.GetLength(0); row++)
            {
                for (int column = 1 - figure.GetLength(1); column < GridItems.GetLength(1); column++)
                {
                    if (Fits(figure, row, column))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool Fits(BrickData[,] figure, int row, int column)
        {
            for (int i = 0; i < figure.GetLength(0); i++)
            {
                for (int j = 0; j < figure.GetLength(1); j++)
                {
                    if (figure[i, j].Type == BrickType.Empty)
                    {
                        continue;
                    }

                    int r = row + i, c = column + j;
                    // A filled figure cell fails when it lands outside the board, on a hole with
                    // no FieldGridItem, or on a cell that already holds a brick.
                    if (r < 0 || c < 0 || r >= GridItems.GetLength(0) || c >= GridItems.GetLength(1) ||
                        GridItems[r, c] is not FieldGridItem item || item.HasBrick)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private void OnDropFigure(DropFigureSignalData data)
        {
            if (!data.ItsAttach)
            {
                return;
            }

            int rows = GridItems.GetLength(0);
            int columns = GridItems.GetLength(1);
            var lines = new List<(FieldGridItem[] Line, LineType Type)>();
            for (int i = 0; i < rows; i++)
            {
                // Hole cells stay null in the line and are ignored when fullness is judged.
                lines.Add((Enumerable.Range(0, columns).Select(j => GridItems[i, j] as FieldGridItem).ToArray(), LineType.Row));
            }

            for (int j = 0; j < columns; j++)
            {
                lines.Add((Enumerable.Range(0, rows).Select(i => GridItems[i, j] as FieldGridItem).ToArray(), LineType.Column));
            }

            // Every full line is found before any breaks, so a cell shared by a full row and
            // column counts for both.
            lines.RemoveAll(l => !l.Line.Any(item => item != null) || l.Line.Any(item => item != null && !item.HasBrick));

            // With no full lines, the reported point stays at the board's own position.
            Vector3 position = transform.position;
            // A cell where a full row and a full column cross appears twice, so it weighs twice in
            // the average; a full row and a full column on an 8 by 8 board give 16 entries.
            FieldGridItem[] broken = lines.SelectMany(l => l.Line).Where(item => item != null).ToArray();
            if (broken.Length > 0)
            {
                position = broken.Aggregate(Vector3.zero, (sum, item) => sum + item.transform.position) / broken.Length;
            }

            foreach (var line in lines)
            {
                OnFullLine?.Invoke(line.Line, line.Type);
            }

            // Fires even when no line is full, with a count of 0.
            OnAttachFigure?.Invoke(lines.Count, position);
        }
    }
}
