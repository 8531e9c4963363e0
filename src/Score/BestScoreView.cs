/*
 * Shows the best score in a text field. Start writes the current best at once and subscribes. Each
 * later best-score event counts the text up to the new value over one second, with the layout
 * group switched off while the number animates.
 */
using Peltalix.DI;
using Peltalix.Tools.Tween;
using Peltalix.Tools.Tween.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.BrickPuzzle.CodeBase.Score
{
    public class BestScoreView : MonoBehaviour
    {
        [Inject] private ScoreService _scoreService;

        [SerializeField] private TMP_Text _scoreText;
        [SerializeField] private LayoutGroup _layoutGroup;

        private Tween _tween;

        private void Start()
        {
            _scoreService.OnChangeMaxScore += OnChangeScore;
            _scoreText.SetText($"{_scoreService.MaxScore}");
        }

        private void OnDestroy()
        {
            _scoreService.OnChangeMaxScore -= OnChangeScore;
        }

        private void OnChangeScore(float scoreValue)
        {
            _tween?.Stop(false);
            // The layout stays frozen during the count and is turned back on by the tween's
            // completion callback.
            _layoutGroup.enabled = false;
            
            _tween = PeltalixTween.ToTextCounter(_scoreText, scoreValue, 1f)
                .OnComplete(() =>
                {
                    _layoutGroup.enabled = true;
                });
        }
    }
}
