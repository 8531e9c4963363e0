/*
 * Says whether a grid line runs as a row or as a column.
 */
namespace Peltalix.BrickPuzzle.CodeBase.Field.Grid.Data
{
    public enum LineType
    {
        Row,
        Column,
    }
}
