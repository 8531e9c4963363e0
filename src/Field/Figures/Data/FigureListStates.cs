/*
 * Figure list modes: Default for normal play, Booster while the Dot booster is active.
 */
namespace Peltalix.BrickPuzzle.CodeBase.Field.Figures.Data
{
    public enum FigureListStates
    {
        Default,
        Booster,
    }
}
