/*
 * ScriptableObject asset that exposes a grid and a spacing factor by forwarding both to its
 * serialized GridData, so every read and write goes through GridData's flattening.
 */
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Field.Grid.Data
{
    [CreateAssetMenu(fileName = "GridSettings", menuName = "ScriptableObjects/GridSettings")]
    public class GridSettings : ScriptableObject
    {
        public BrickData[,] Grid
        {
            get { return GridData.Grid; }
            set { GridData.Grid = value; }
        }

        public float SpacingFactor
        {
            get { return GridData.SpacingFactor; }
            set { GridData.SpacingFactor = value; }
        }
        
        public GridData GridData = new GridData();
    }
}
