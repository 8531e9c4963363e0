/*
 * Loss popup for infinity mode: after the shared result setup it sets the best-score text to 0 and
 * animates it toward ScoreService.MaxScore.
 */
using Peltalix.Tools.Tween;
using TMPro;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.UI
{
    public class LoseInfinityPopup : BaseResultGameplayPopup
    {
        [SerializeField] private TMP_Text _bestScoreText;

        public override void Show()
        {
            base.Show();
            _bestScoreText.SetText("0");
            _bestScoreText.ToTextCounter(ScoreService.MaxScore, 1f, true);
        }
    }
}
