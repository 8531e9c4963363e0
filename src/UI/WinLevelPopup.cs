/*
 * Win popup for level mode that shows the one-based level number and starts a coroutine that fills
 * three progress stars one after another.
 */
using System.Collections;
using Peltalix.BrickPuzzle.CodeBase.Score;
using TMPro;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.UI
{
    public class WinLevelPopup : BaseResultGameplayPopup
    {
        [SerializeField] private ProgressStar _progressFirstStar;
        [SerializeField] private ProgressStar _progressSecondStar;
        [SerializeField] private ProgressStar _progressThirdStar;
        [SerializeField] private TMP_Text _levelNumberText;

        public override void Show()
        {
            base.Show();
            _levelNumberText.SetText("Level {0}", LevelData.Number + 1);
            StartCoroutine(PlayScoreAnimation());
        }

        private IEnumerator PlayScoreAnimation()
        {
            int oneStarScore = LevelData.OneStarScore;
            int twoStarScore = LevelData.TwoStarScore;
            int threeStarScore = LevelData.ThreeStarScore;
            
            // All three stars are set to 0 of 100 before the delays begin.
            _progressFirstStar.Initialize(100, 0, true);
            _progressSecondStar.Initialize(100, 0, true);
            _progressThirdStar.Initialize(100, 0, true);

            // The score is read once and compared with each star's threshold; with thresholds 100,
            // 200 and 300 and a score of 250, the third star gets 250 of 300.
            int currentScore = ScoreService.Score;
            // The half-second gaps fill the stars in order, about 1.5 seconds in all.
            yield return new WaitForSeconds(0.5f);
            _progressFirstStar.Initialize(oneStarScore, currentScore);
            yield return new WaitForSeconds(0.5f);
            _progressSecondStar.Initialize(twoStarScore, currentScore);
            yield return new WaitForSeconds(0.5f);
            _progressThirdStar.Initialize(threeStarScore, currentScore);
        }
    }
}
