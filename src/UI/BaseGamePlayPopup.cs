/*
 * Base window for gameplay popups that wires optional exit, reload and next-level buttons to scene
 * loads. Any of the three fields may be left empty: a null button is skipped both when adding
 * listeners in Start and when removing them in OnDestroy. Reload and next level clear the saved
 * session and load scene 1, and next level first increments the level number in the shared
 * preferences model. Exit loads scene 0 and keeps the saved session only while the game state is
 * still Gameplay.
 */
using Peltalix.BrickPuzzle.CodeBase.GameStates;
using Peltalix.BrickPuzzle.CodeBase.Levels;
using Peltalix.DI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Peltalix.BrickPuzzle.CodeBase.UI
{
    public class BaseGamePlayPopup : BaseWindow
    {
        [Inject] protected UIService UiService;
        [Inject] protected SessionSaveService SessionSaveService;
        [Inject] protected GameplayPreferencesModel GameplayPreferencesModel;

        [Inject] protected GameStateService GameStateService;

        [SerializeField] private Button _exitButton;
        [SerializeField] private Button _reloadButton;
        [SerializeField] private Button _nextLevelButton;

        /// <summary>
        /// Subclass overrides must call base.Start, or these three buttons get no listeners.
        /// </summary>
        protected virtual void Start()
        {
            if (_exitButton != null)
            {
                _exitButton.onClick.AddListener(OnExit);
            }

            if (_reloadButton != null)
            {
                _reloadButton.onClick.AddListener(OnReload);
            }

            if (_nextLevelButton != null)
            {
                _nextLevelButton.onClick.AddListener(OnNextLevel);
            }
        }
        
        protected virtual void OnDestroy()
        {
            if (_exitButton != null)
            {
                _exitButton.onClick.RemoveListener(OnExit);
            }

            if (_reloadButton != null)
            {
                _reloadButton.onClick.RemoveListener(OnReload);
            }

            if (_nextLevelButton != null)
            {
                _nextLevelButton.onClick.RemoveListener(OnNextLevel);
            }
        }

        private void OnNextLevel()
        {
            SessionSaveService.ClearSave();
            GameplayPreferencesModel.LevelNumber++;
            SceneManager.LoadScene(1);
        }

        private void OnReload()
        {
            SessionSaveService.ClearSave();
            SceneManager.LoadScene(1);
        }

        private void OnExit()
        {
            // Leaving mid-game keeps the save; after a win or loss the save is discarded before
            // the scene changes.
            if (GameStateService.GameState != GameState.Gameplay)
            {
                SessionSaveService.ClearSave();
            }

            SceneManager.LoadScene(0);
        }
    }
}
