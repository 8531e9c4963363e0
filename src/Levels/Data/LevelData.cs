/*
 * Serializable description of one level: its number, move budget, brick grid and star score
 * thresholds.
 */
using System;
using Peltalix.BrickPuzzle.CodeBase.Field.Grid;
using Peltalix.BrickPuzzle.CodeBase.Field.Grid.Data;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Levels.Data
{
    [Serializable]
    public class LevelData
    {
        public int Number;
        public int MovesAmount;

        /// <summary>
        /// Forwards to GridData, so reading Grid or assigning it reads or replaces GridData's
        /// array. GridData starts as a new instance.
        /// </summary>
        public BrickData[,] Grid
        {
            get => GridData.Grid;
            set => GridData.Grid = value;
        }
        
        public GridData GridData = new();

        public int OneStarScore;
        public int TwoStarScore;
        public int ThreeStarScore;
    }
}
