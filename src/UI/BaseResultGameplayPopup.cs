/*
 * Shared base for end-of-game popups. On Show it loads the current level's data into LevelData,
 * animates the score text from 0 to the current score in the format SCORE plus a whole number, and
 * clears the saved session.
 */
using Peltalix.BrickPuzzle.CodeBase.Field.Figures.Data;
using Peltalix.BrickPuzzle.CodeBase.Levels;
using Peltalix.BrickPuzzle.CodeBase.Levels.Data;
using Peltalix.BrickPuzzle.CodeBase.Score;
using Peltalix.DI;
using Peltalix.Tools.Tween;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.BrickPuzzle.CodeBase.UI
{
    public class BaseResultGameplayPopup : BaseGamePlayPopup
    {
        [Inject] protected ScoreService ScoreService;
        [Inject] protected LevelService LevelService;

        [SerializeField] private TMP_Text _scoreText;

        protected LevelData LevelData;

        public override void Show()
        {
            base.Show();
            // Subclasses read LevelData right after base.Show, so it has to be filled here first.
            LevelData = LevelService.GetLevel(GameplayPreferencesModel.LevelNumber);
            _scoreText.ToTextCounter(ScoreService.Score, 1f).SetStartValue(0).SetStringFormat("SCORE: {0:0}");
            SessionSaveService.ClearSave();
        }
    }
}
