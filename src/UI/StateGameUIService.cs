/*
 * Maps game state changes to windows: it subscribes to GameStateService in Start, unsubscribes in
 * OnDestroy, and on each change asks UIService to hide or show popups. Gameplay hides every
 * window, and a loss shows the level or infinity loss popup depending on the preferences model.
 */
using Peltalix.BrickPuzzle.CodeBase.GameStates;
using Peltalix.BrickPuzzle.CodeBase.Levels;
using Peltalix.DI;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.UI
{
    public class StateGameUIService : MonoBehaviour
    {
        [Inject] private UIService _uiService = null;
        [Inject] private GameStateService _gameStateService = null;
        [Inject] private GameplayPreferencesModel _gameplayPreferencesModel = null;
        
        private void Start()
        {
            _gameStateService.OnStateChanged += OnStateGameChanged;
        }

        private void OnDestroy()
        {
            _gameStateService.OnStateChanged -= OnStateGameChanged;
        }

        private void OnStateGameChanged(GameState state)
        {
            switch (state)
            {
                case GameState.Gameplay:
                    _uiService.HideAll();
                    break;
                case GameState.Loose:
                    if (!_gameplayPreferencesModel.IsInfinity)
                    {
                        // ShowWindow hides all other windows by default, so the loss popup
                        // replaces any open pause popup.
                        _uiService.ShowWindow<LoseLevelPopup>();   
                    }
                    else
                    {
                        _uiService.ShowWindow<LoseInfinityPopup>();
                    }
                    break;
                // A win in infinity mode opens no window, since only level mode has a win popup.
                case GameState.Win:
                    if (!_gameplayPreferencesModel.IsInfinity)
                    {
                        _uiService.ShowWindow<WinLevelPopup>();
                    }
                    break;
            }
        }
    }
}
