/*
 * Loss popup for level mode that also shows the level number one-based, so Number 0 displays Level
 * 1.
 */
using TMPro;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.UI
{
    public class LoseLevelPopup : BaseResultGameplayPopup
    {
        [SerializeField] private TMP_Text _levelNumberText;

        public override void Show()
        {
            base.Show();
            _levelNumberText.SetText("Level {0}", LevelData.Number + 1);
        }
    }
}
