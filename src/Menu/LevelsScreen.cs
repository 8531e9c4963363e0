/*
 * Level-select window that rebuilds its grid of LevelButton instances every time it is enabled. It
 * injects each clone, unlocks levels whose number is at most the saved-level count, and opens
 * SelectLevelPopup with the level and its save when a button is clicked.
 */
using Peltalix.BrickPuzzle.CodeBase.Levels;
using Peltalix.BrickPuzzle.CodeBase.Levels.Data;
using Peltalix.BrickPuzzle.CodeBase.UI;
using Peltalix.DI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Peltalix.BrickPuzzle.CodeBase.Menu
{
    public class LevelsScreen : BaseWindow
    {
        [Inject] private UIService _uiService;
        [Inject] private LevelService _levelService;
        [Inject] private GameplayPreferencesModel _gameplayPreferencesModel;
        [Inject] private DIContainer _diContainer;

        [SerializeField] private Button _back;

        [SerializeField] private LevelButton _levelButton;

        [SerializeField] private Transform _parent;

        private void OnEnable()
        {
            // Added here and removed in OnDisable, so re-enabling the window never stacks Back
            // handlers.
            _back.onClick.AddListener(Back);
            Redraw();
        }

        private void OnDisable()
        {
            _back.onClick.RemoveListener(Back);
        }

        private void Back()
        {
            _uiService.ShowWindow<MainScreen>(true);
        }
        
        private void Redraw()
        {
            foreach (Transform item in _parent)
            {
                // Unity's Destroy takes effect at the end of the frame, so the old buttons still
                // exist while the new ones are added.
                Destroy(item.gameObject);
            }

            foreach (LevelData levelData in _levelService.GetLevels())
            {
                var btn = Instantiate(_levelButton, _parent);
                // Injection runs before Initialize, so injected fields on the clone are filled
                // before it is set up.
                _diContainer.InjectGameObject(btn.gameObject);
                // With two saved levels CurrentLevelIndex is 2, so levels 0, 1 and 2 are unlocked
                // and the rest are locked.
                btn.Initialize(levelData, _levelService.GetLevelSave(levelData.Number), OpenLevel, levelData.Number <= _levelService.CurrentLevelIndex);
            }
        }

        private void OpenLevel(LevelData levelData)
        {
            var panel = _uiService.ShowWindow<SelectLevelPopup>(false);
            // The save is looked up again at click time rather than taken from the button.
            panel.Init(levelData, _levelService.GetLevelSave(levelData.Number));
        }
    }
}
