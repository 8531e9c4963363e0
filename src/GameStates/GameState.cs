/*
 * Game session phases: playing, lost, won, or out of available moves.
 */
namespace Peltalix.BrickPuzzle.CodeBase.GameStates
{
    public enum GameState
    {
        Gameplay,
        Loose,
        Win,
        NoMoves,
    }
}
