/*
 * Popup that shows one level's star progress, number and goal. Its Play button writes the level
 * into the shared gameplay preferences and loads scene index 1, and its exit button hides the
 * popup. Init must run before Play is pressed, because OnPlay reads the level that Init stores.
 */
using Peltalix.BrickPuzzle.CodeBase.Levels;
using Peltalix.BrickPuzzle.CodeBase.Levels.Data;
using Peltalix.BrickPuzzle.CodeBase.Score;
using Peltalix.BrickPuzzle.CodeBase.UI;
using Peltalix.DI;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Peltalix.BrickPuzzle.CodeBase.Menu
{
    public class SelectLevelPopup: BaseWindow
    {
        [Inject] private UIService _uiService;
        [Inject] private GameplayPreferencesModel _gameplayPreferencesModel;
        
        [SerializeField] private Button _exitButton;
        [SerializeField] private Button _playButton;

        [SerializeField] private ProgressStar _progressFirstStar;
        [SerializeField] private ProgressStar _progressSecondStar;
        [SerializeField] private ProgressStar _progressThirdStar;
        
        [SerializeField] private TMP_Text _levelNumberText;
        [SerializeField] private TMP_Text _goal;

        private LevelData _levelData;

        protected virtual void Start()
        {
            // Either button may be left unassigned. Listeners last from Start until OnDestroy
            // rather than being tied to enable and disable.
            if (_exitButton != null)
            {
                _exitButton.onClick.AddListener(OnExit);
            }

            if (_playButton != null)
            {
                _playButton.onClick.AddListener(OnPlay);
            }
        }

        protected virtual void OnDestroy()
        {
            if (_exitButton != null)
            {
                _exitButton.onClick.RemoveListener(OnExit);
            }

            if (_playButton != null)
            {
                _playButton.onClick.RemoveListener(OnPlay);
            }
        }

        public void Init(LevelData levelData, LevelSave save)
        {
            _levelData = levelData;
            
            // -1 stands for no recorded score, so a level without a save passes -1 to all three
            // stars instead of a null save.
            int score = -1;
            if (save != null)
                score = save.Score;
            
            _progressFirstStar.Initialize(levelData.OneStarScore, score, true);
            _progressSecondStar.Initialize(levelData.TwoStarScore, score, true);
            _progressThirdStar.Initialize(levelData.ThreeStarScore, score, true);
            
            // Number is zero-based, so level 0 reads LEVEL 1.
            _levelNumberText.SetText("LEVEL " + (levelData.Number + 1));
            // The goal shown is the three-star threshold, not the one-star one.
            _goal.SetText("GOAL: " + levelData.ThreeStarScore);
        }
        
        private void OnPlay()
        {
            _gameplayPreferencesModel.IsInfinity = false;
            // Both fields are set before loading, the opposite of MainScreen's infinity setup,
            // which writes true and -1.
            _gameplayPreferencesModel.LevelNumber = _levelData.Number;
            
            SceneManager.LoadScene(1);
        }
        
        private void OnExit()
        {
            _uiService.HideWindow<SelectLevelPopup>();
        }
    }
}
