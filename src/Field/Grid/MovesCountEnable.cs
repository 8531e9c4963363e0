/*
 * Hides its GameObject when the moves counter reports a limit of -1, meaning no limit, checking
 * once at Start and again on every moves change. It only deactivates and never turns the object
 * back on.
 */
using Peltalix.BrickPuzzle.CodeBase.Field.Interfaces;
using UnityEngine;
using Peltalix.DI;

namespace Peltalix.BrickPuzzle.CodeBase.Field.Grid
{
    public class MovesCountEnable : MonoBehaviour
    {
        [Inject] private IMovesCounter _movesCounter;

        private void Start()
        {
            _movesCounter.OnChangeMoves += OnChangeMoves;

            if (_movesCounter.MoveLimit == -1)
            {
                gameObject.SetActive(false);
            }
        }

        private void OnDestroy()
        {
            // Unsubscribes so the counter stops calling into a destroyed object.
            _movesCounter.OnChangeMoves -= OnChangeMoves;
        }

        private void OnChangeMoves(int movesLost)
        {
            if (_movesCounter.MoveLimit == -1)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
