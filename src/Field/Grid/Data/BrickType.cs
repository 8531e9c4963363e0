/*
 * Kinds of field grid cell; None is the default value of the enum.
 */
namespace Peltalix.BrickPuzzle.CodeBase.Field.Grid.Data
{
    public enum BrickType
    {
        None,
        Empty,
        Brick,
        Fill,
    }
}
