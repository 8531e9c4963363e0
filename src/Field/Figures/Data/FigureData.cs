/*
 * Serializable definition of a figure: its id, its brick grid held inside a GridData, and its
 * rotation flags. FigureSave records a spawned figure's id, place index and direction for the
 * session save.
 */
using System;
using Peltalix.BrickPuzzle.CodeBase.Field.Grid.Data;
using Peltalix.BrickPuzzle.CodeBase.Utils;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Field.Figures.Data
{
    [Serializable]
    public class FigureData
    {
        public string Id;
        public GridData GridData;
        public BrickData[,] Grid
        {
            get => GridData.Grid;
            set => GridData.Grid = value;
        }
        public bool CanRotate = true;
        public bool Semetric = true;

        /// <summary>
        /// Copies Id and CanRotate from data, but stores the given grid in a new GridData, so the
        /// copy holds that grid and not the source's.
        /// </summary>
        public FigureData(FigureData data, BrickData[,] grid)
        {
            GridData = new GridData();
            Id = data.Id;
            Grid = grid;
            CanRotate = data.CanRotate;
        }

        public FigureData()
        {
            GridData = new GridData();
        }
    }

    public struct FigureSave
    {
        public string FigureId { get; set; }
        public int PlaceIndex { get; set; }
        public RotateDirection Rotate { get; set; }
    }
}
