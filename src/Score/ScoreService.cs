using Peltalix.BrickPuzzle.CodeBase.GameStates;
using Peltalix.DI;
using Peltalix.DI.Interfaces;
using System;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Score
{
    /// <summary>
    /// Holds the current and best score; every score change is saved to the session and may raise
    /// the best score.
    /// </summary>
    public class ScoreService : IInitializable
    {
        [Inject] private SessionSaveService _sessionSaveService;

        private int _score;
        private int _maxScore;

        public event Action<float> OnChangeScore;
        public event Action<float> OnChangeMaxScore;
        
        public int Score
        {
            get => _score;
            set
            {
                _score = value;
                OnChangeScore?.Invoke(value);
                _sessionSaveService.SaveScore(_score);
                
                // The best score only ever increases through this setter.
                if (_score > _maxScore)
                    MaxScore = _score;
            }
        }

        public int MaxScore
        {
            get => _maxScore;
            private set
            {
                _maxScore = value;
                PlayerPrefs.SetInt("MaxScore", _maxScore);

                // A zero best score raises no event, so loading an empty record stays silent.
                if (_maxScore != 0)
                {
                    OnChangeMaxScore?.Invoke(value);
                }
            }
        }

        public void Initialize()
        {
            _sessionSaveService.OnLoadSave += LoadSave;
            // The session score is loaded before the stored best, so it may first raise the best
            // score, which the stored value then overwrites.
            LoadSave();
            MaxScore = PlayerPrefs.GetInt("MaxScore", 0);
        }
        
        private void LoadSave(bool instant = false)
        {
            Score = _sessionSaveService.GetCurrentLevelSaves().Score;
        }
    }
}
