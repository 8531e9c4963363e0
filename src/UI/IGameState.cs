/*
 * Read-only access to the current GameState for UI code.
 */
using Peltalix.BrickPuzzle.CodeBase.GameStates;

namespace Peltalix.BrickPuzzle.CodeBase.UI
{
    public interface IGameState
    {
        GameState State { get; }
    }
}
