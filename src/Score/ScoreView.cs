/*
 * Shows the current score. Start writes it at once and subscribes. Each later score change event
 * stops any running count and counts the text up to the new value over one second.
 */
using Peltalix.DI;
using Peltalix.Tools.Tween;
using Peltalix.Tools.Tween.Data;
using TMPro;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Score
{
    public class ScoreView : MonoBehaviour
    {
        [Inject] private ScoreService _scoreService;

        [SerializeField] private TMP_Text _scoreText;
        private Tween _tween;

        private void Start()
        {
            _scoreService.OnChangeScore += OnChangeScore;
            _scoreText.SetText($"{_scoreService.Score}");
        }

        private void OnDestroy()
        {
            _scoreService.OnChangeScore -= OnChangeScore;
        }

        private void OnChangeScore(float scoreValue)
        {
            _tween?.Stop(false);
            
            _tween = PeltalixTween.ToTextCounter(_scoreText, scoreValue, 1f);
        }
    }
}
