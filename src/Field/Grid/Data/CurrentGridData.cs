/*
 * Plain holder for a brick grid and its spacing factor.
 */
namespace Peltalix.BrickPuzzle.CodeBase.Field.Grid.Data
{
    public class CurrentGridData
    {
        public BrickData[,] Grid { get; set; }
        public float SpacingFactor { get; set; }
    }
}
