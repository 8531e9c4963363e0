/*
 * Writes the moves value from the counter's change event into a text field. With a limit of -1 the
 * view deactivates itself and writes no text, both at Start and on each change.
 */
using Peltalix.BrickPuzzle.CodeBase.Field.Interfaces;
using UnityEngine;
using TMPro;
using Peltalix.DI;

namespace Peltalix.BrickPuzzle.CodeBase.Field.Grid
{
    public class MovesCountView : MonoBehaviour
    {
        [Inject] private IMovesCounter _movesCounter;
        [SerializeField] private TMP_Text _movesCountText;

        private void Start()
        {
            _movesCounter.OnChangeMoves += OnChangeMoves;

            if (_movesCounter.MoveLimit == -1)
            {
                gameObject.SetActive(false);
                // Returning here skips seeding text on a hidden view.
                return;
            }

            // Seeds the text with the limit itself before any change event arrives.
            OnChangeMoves(_movesCounter.MoveLimit);
        }

        private void OnDestroy()
        {
            _movesCounter.OnChangeMoves -= OnChangeMoves;
        }

        private void OnChangeMoves(int moveLost)
        {
            if (_movesCounter.MoveLimit == -1)
            {
                gameObject.SetActive(false);
                return;
            }

            // Prints the value the event passes as it stands, with no further calculation.
            _movesCountText.SetText(moveLost.ToString());
        }
    }
}
