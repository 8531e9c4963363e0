/*
 * Decides win or loss for a numbered level from the star thresholds in its level data. A score
 * that reaches the three-star mark wins at once. When the game reports no moves left, a score at
 * or above the one-star mark wins and a lower one loses. Either win first saves the level with its
 * current score.
 */
using Peltalix.BrickPuzzle.CodeBase.GameStates;
using Peltalix.BrickPuzzle.CodeBase.Levels;
using Peltalix.BrickPuzzle.CodeBase.Levels.Data;
using Peltalix.DI;
using Peltalix.DI.Interfaces;

namespace Peltalix.BrickPuzzle.CodeBase.Score
{
    public class LevelScoreHandler: IInitializable
    {
        [Inject] private GlobalSavesService _globalSavesService;
        [Inject] private LevelsRepository _levelsRepository;
        [Inject] private GameplayPreferencesModel _gameplayPreferencesModel;
        [Inject] private ScoreService _scoreService;
        [Inject] private GameStateService _stateService;
        [Inject] private SessionSaveService _sessionSaveService;

        private int _maxTargetScore;
        private int _minTargetScore;

        public void Initialize()
        {
            // In infinity mode neither threshold is read and no handler is subscribed, so this
            // class never changes the game state.
            if(_gameplayPreferencesModel.IsInfinity)
                return;

            _maxTargetScore = _levelsRepository.GetLevelData(_gameplayPreferencesModel.LevelNumber).ThreeStarScore;
            _minTargetScore = _levelsRepository.GetLevelData(_gameplayPreferencesModel.LevelNumber).OneStarScore;

            _scoreService.OnChangeScore += OnChangeScore;
            _stateService.OnStateChanged += OnStateChanged;
        }

        private void OnStateChanged(GameState state)
        {
            if(state != GameState.NoMoves)
                return;

            // Example with a one-star mark of 500: a score of 700 at no moves gives Win, and 400
            // gives Loose.
            bool isWin = _scoreService.Score >= _minTargetScore;
            
            if (isWin)
            {
                SaveLevel();
                _stateService.GameState = GameState.Win;
            }
            else
            {
                _stateService.GameState = GameState.Loose;
            }
        }

        private void OnChangeScore(float score)
        {
            bool winGame = _maxTargetScore <= score;

            if (!winGame)
                return;

            // Saving comes before setting Win, the same order as the no-moves path.
            SaveLevel();

            _stateService.GameState = GameState.Win;
        }

        private void SaveLevel()
        {
            _globalSavesService.AddSaveLevel(new LevelSave(_gameplayPreferencesModel.LevelNumber, _scoreService.Score));
        }
    }
}
