/*
 * Main menu window with two actions. One starts infinity mode by resetting the shared preferences
 * and loading scene index 1. The other switches to the level-select screen.
 */
using Peltalix.BrickPuzzle.CodeBase.Levels;
using Peltalix.BrickPuzzle.CodeBase.UI;
using Peltalix.DI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Peltalix.BrickPuzzle.CodeBase.Menu
{
    public class MainScreen: BaseWindow
    {
        [Inject] private UIService _uiService;
        [Inject] private GameplayPreferencesModel _gameplayPreferencesModel;
        
        [SerializeField] private Button _playInfinity;
        [SerializeField] private Button _openLevelPanel;

        private void OnEnable()
        {
            // Listeners are added on enable and removed on disable, so toggling the window never
            // registers duplicate handlers.
            _playInfinity.onClick.AddListener(PlayInfinity);
            _openLevelPanel.onClick.AddListener(OpenLevelPanel);
        }

        private void OnDisable()
        {
            _playInfinity.onClick.RemoveListener(PlayInfinity);
            _openLevelPanel.onClick.RemoveListener(OpenLevelPanel);
        }

        private void PlayInfinity()
        {
            // LevelNumber is reset to -1 so a level picked earlier does not carry into infinity
            // mode. Both values are written before LoadScene.
            _gameplayPreferencesModel.IsInfinity = true;
            _gameplayPreferencesModel.LevelNumber = -1;
            SceneManager.LoadScene(1);
        }

        private void OpenLevelPanel()
        {
            _uiService.ShowWindow<LevelsScreen>(true);
        }
    }
}
