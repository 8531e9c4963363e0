/*
 * Figure orientations with explicit values 0 to 3; the booster's spare dot is drawn with None.
 */
namespace Peltalix.BrickPuzzle.CodeBase.Field.Figures.Data
{
    public enum RotateDirection
    {
        None = 0,
        Right = 1,
        TopDown = 2,
        Left = 3,
    }
}
