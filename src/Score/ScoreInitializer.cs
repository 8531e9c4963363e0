/*
 * Sets up the gameplay header for the chosen mode. Infinity mode shows its own container and an
 * Infinity title. A level shows the level container, a one-based level title and a score line
 * built from that level's data. Both modes wire the pause button to open the pause popup.
 */
using Peltalix.BrickPuzzle.CodeBase.Levels.Data;
using Peltalix.BrickPuzzle.CodeBase.Levels;
using Peltalix.BrickPuzzle.CodeBase.UI;
using Peltalix.DI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Peltalix.BrickPuzzle.CodeBase.Score
{
    public class ScoreInitializer : MonoBehaviour
    {
        [Inject] private LevelsRepository _levelsRepository;
        [Inject] private GameplayPreferencesModel _gameplayPreferencesModel;
        [Inject] private UIService _uiService;
        
        [SerializeField] private GameObject _infinityContainer;
        [SerializeField] private GameObject _levelContainer;
        [SerializeField] private ScoreLine _scoreLine;
        [SerializeField] private TMP_Text _title;
        [SerializeField] private Button _pauseButton;

        private void Start()
        {
            if (_gameplayPreferencesModel.IsInfinity)
            {
                _levelContainer.gameObject.SetActive(false);
                _infinityContainer.gameObject.SetActive(true);
                _title.SetText("Infinity");
            }
            else
            {
                _infinityContainer.gameObject.SetActive(false);
                _levelContainer.gameObject.SetActive(true);
                // LevelNumber is zero-based here, so level 0 is titled Level 1, and the same index
                // is passed to the repository.
                _title.SetText("Level " + (_gameplayPreferencesModel.LevelNumber + 1));
                // The score line is initialized only for levels, so in infinity mode it never
                // subscribes to score changes.
                _scoreLine.Initialize(_levelsRepository.GetLevelData(_gameplayPreferencesModel.LevelNumber));
            }
            
            _pauseButton.onClick.AddListener(OnPause);
        }

        private void OnDestroy()
        {
            _pauseButton.onClick.RemoveListener(OnPause);
        }

        private void OnPause()
        {
            _uiService.ShowWindow<PausePopup>(true);
        }
    }
}
