/*
 * Sound effect identifiers with fixed values; boosters play Button when toggled.
 */
namespace Peltalix.BrickPuzzle.CodeBase.Sounds
{
    public enum SoundType
    {
        Background = 0,
        SetFigure = 1,
        Star = 2,
        Button = 3,
        BrockLine = 4,
    }
}
