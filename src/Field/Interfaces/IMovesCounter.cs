/*
 * Read access to the move limit and to moves made and lost, with OnChangeMoves raised with an int
 * value.
 */
using System;

namespace Peltalix.BrickPuzzle.CodeBase.Field.Interfaces
{
    public interface IMovesCounter
    {
        event Action<int> OnChangeMoves;
        int MoveLimit { get; }
        int MovesCount { get; }
        int MovesLost { get; }
    }
}
