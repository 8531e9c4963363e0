/*
 * Draws a level's progress bar: a fill that tracks the score as a fraction of the three-star
 * score, two separators at the one- and two-star marks, and three stars each centered in its own
 * segment. Initialize places everything from the level data, syncs to the current score without
 * animation and subscribes. After that, each score change animates the fill over one second and
 * updates the stars whose thresholds are reached.
 */
using Peltalix.BrickPuzzle.CodeBase.Levels.Data;
using Peltalix.DI;
using Peltalix.Tools.Tween;
using Peltalix.Tools.Tween.Data;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.BrickPuzzle.CodeBase.Score
{
    public class ScoreLine : MonoBehaviour
    {
        [Inject] private ScoreService _scoreService;

        [SerializeField] private ProgressStar _firstStar;
        [SerializeField] private ProgressStar _secondStar;
        [SerializeField] private ProgressStar _thirdStar;

        [SerializeField] private RectTransform _firstSeparator;
        [SerializeField] private RectTransform _secondSeparator;
        [SerializeField] private Image _fillLine;
        [SerializeField] private TMP_Text _goalScore;

        /// <summary>
        /// Maps each star to its threshold. SetStarPosition fills it, and every score change reads
        /// it.
        /// </summary>
        private Dictionary<ProgressStar, int> _starByScore = new Dictionary<ProgressStar, int>();
        private LevelData _levelData;
        private Tween _lineProgressTween;

        private void OnDestroy()
        {
            _scoreService.OnChangeScore -= OnSetScore;
        }

        public void Initialize(LevelData levelData)
        {
            // Initialize must run only once per instance: a second call would add the same stars
            // to the dictionary again, which Dictionary.Add rejects with an exception.
            _scoreService.OnChangeScore += OnSetScore;
            
            _levelData = levelData;

            int firstStarScore = levelData.OneStarScore;
            int secondStarScore = levelData.TwoStarScore;
            int thirdStarScore = levelData.ThreeStarScore;
            int maxScore = thirdStarScore;
            int currentScore = _scoreService.Score;
            
            SetStarPosition(_firstStar, firstStarScore, 0, maxScore, currentScore);
            SetStarPosition(_secondStar, secondStarScore, firstStarScore, maxScore, currentScore);
            SetStarPosition(_thirdStar, thirdStarScore, secondStarScore, maxScore, currentScore);

            SetSeparatorPosition(_firstSeparator, firstStarScore, maxScore);
            SetSeparatorPosition(_secondSeparator, secondStarScore, maxScore);
            
            SetScore(_scoreService.Score,instant:true);
            
            _goalScore.text = thirdStarScore.ToString();
        }

        private void SetScore(float score,bool instant = false)
        {
            // Fraction of the three-star score, e.g. 150 of 300 gives 0.5. A score above the
            // three-star mark gives more than 1.
            float currentPercentage = score / _levelData.ThreeStarScore;

            _lineProgressTween?.Stop(false);
            float progressDuration = instant ? 0 : 1f;
            _lineProgressTween = PeltalixTween.ToImageSize(_fillLine.rectTransform, currentPercentage, progressDuration)
                .SetEasy(Easy.Linear);

            foreach (KeyValuePair<ProgressStar, int> star in _starByScore)
            {
                // Stars below their threshold are not told the new score, so a star that has not
                // been reached keeps its last state.
                if (score >= star.Value)
                {
                    star.Key.SetScore(score);
                }
            }
        }

        private void OnSetScore(float score)
        {
            SetScore(score);
        }

        private void SetStarPosition(ProgressStar starImage, int starScore, int previousScore, int maxScore, int currentScore)
        {
            _starByScore.Add(starImage, starScore);
            
            // The star sits midway between the previous threshold and its own. With marks 100, 200
            // and 300, the stars land at 0.167, 0.5 and 0.833 of the width, between separators at
            // 0.333 and 0.667.
            float anchor = (float)(previousScore + starScore) / 2 / maxScore;
                        
            starImage.Initialize(starScore, currentScore);
                        
            RectTransform rect = starImage.GetComponent<RectTransform>();
            rect.anchorMin = new Vector2(anchor, rect.anchorMin.y);
            rect.anchorMax = new Vector2(anchor, rect.anchorMax.y);
            rect.anchoredPosition = new Vector2(0, rect.anchoredPosition.y);
        }

        private void SetSeparatorPosition(RectTransform separator, int starScore, int maxScore)
        {
            float anchor = (float)starScore / maxScore;

            separator.anchorMin = new Vector2(anchor, separator.anchorMin.y);
            separator.anchorMax = new Vector2(anchor, separator.anchorMax.y);
            separator.anchoredPosition = new Vector2(0, separator.anchoredPosition.y);
        }
    }
}
