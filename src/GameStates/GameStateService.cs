/*
 * Holds the current game state and raises OnStateChanged with the new value on every assignment,
 * even when it equals the old one.
 */
using System;

namespace Peltalix.BrickPuzzle.CodeBase.GameStates
{
    public class GameStateService
    {
        private GameState _gameState;
        public event Action<GameState> OnStateChanged;

        public GameState GameState
        {
            get => _gameState;
            set
            {
                _gameState = value;
                OnStateChanged?.Invoke(_gameState);
            }
        }
    }
}
