/*
 * Holds the session score and the best score. Setting Score notifies listeners, saves it to the
 * session and raises the best when exceeded. The best is stored in PlayerPrefs and announced only
 * when nonzero. Initialize loads the stored best, then the session score, and reloads the score
 * whenever the session save service reports a load.
 */
using Peltalix.BrickPuzzle.CodeBase.GameStates;
using Peltalix.DI;
using Peltalix.DI.Interfaces;
using System;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Score
{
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

                // Setting the best to zero, such as the default 0 when no best is stored, writes
                // it but raises no event.
                if (_maxScore != 0)
                {
                    OnChangeMaxScore?.Invoke(value);
                }
            }
        }

        public void Initialize()
        {
            _sessionSaveService.OnLoadSave += LoadSave;
            // The stored best is loaded before the session score, which raises it only when
            // higher; loaded after, the session score would already have overwritten it.
            MaxScore = PlayerPrefs.GetInt("MaxScore", 0);
            LoadSave();
        }
        
        private void LoadSave(bool instant = false)
        {
            Score = _sessionSaveService.GetCurrentLevelSaves().Score;
        }
    }
}
