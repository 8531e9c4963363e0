/*
 * Scores line clears as figures are attached to the grid. Each attach event reports how many lines
 * broke. A move that breaks no line resets the combo. A clear adds its lines to a running combo
 * that raises the points and, once above one, spawns a floating combo label at the cleared spot.
 */
using Peltalix.BrickPuzzle.CodeBase.Field.Grid;
using Peltalix.BrickPuzzle.CodeBase.Skins;
using Peltalix.BrickPuzzle.CodeBase.Skins.Data;
using Peltalix.BrickPuzzle.CodeBase.UI;
using Peltalix.DI;
using Peltalix.Tools.Tween.Data;
using Peltalix.Tools.Tween.Text;
using Peltalix.Tools.Tween.Text.Data;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Score
{
    public class ScoreHandler : MonoBehaviour
    {
        /// <summary>
        /// Points per broken line before the combo bonus.
        /// </summary>
        private const float LineScore = 100;
        private const float ComboMultiplier = 0.1f;
        
        [SerializeField] private Transform _comboParent;
        
        [Inject] private FieldGrid _fieldGrid;
        [Inject] private UIService _uiService;
        [Inject] private ScoreService _scoreService;
        [Inject] private AnimatedTextSpawner _animatedTextSpawner;
        [Inject] private DefaultAnimatedTextSettings _defaultAnimatedTextSettings;
        [Inject] private SkinService _skinService;

        private int _comboAmount;
        private int _baseMaxScore;

        private void Start()
        {
            _fieldGrid.OnAttachFigure += OnAttachFigure;
            _scoreService.OnChangeMaxScore += OnChangeMaxScore;
            
            _baseMaxScore = _scoreService.MaxScore;
        }

        private void OnDestroy()
        {
            _fieldGrid.OnAttachFigure -= OnAttachFigure;
            _scoreService.OnChangeMaxScore -= OnChangeMaxScore;
        }

        private void OnChangeMaxScore(float maxScore)
        {
            if(_baseMaxScore==0)
                return;
            
            _scoreService.OnChangeMaxScore -= OnChangeMaxScore;
        }

        private void OnAttachFigure(int amountBrokenLine, Vector3 destroyedPosition)
        {
            // An attach that breaks no line ends the combo streak.
            if (amountBrokenLine == 0)
            {
                _comboAmount = 0;
                return;
            }

            
            // The combo counts lines, not moves: clearing two lines in one move already makes it
            // 2.
            _comboAmount += amountBrokenLine;

            float multiplier = 0;
            
            if (_comboAmount > 1)
            {
                multiplier = ComboMultiplier;
                AnimatedTextSettings animatedTextSettings = _defaultAnimatedTextSettings.AnimatedTextSettings;
                animatedTextSettings.Size = 95;
                
                Color color = _skinService.GetSelectedSkin<ColorSkinData>(SkinType.FontsIconsColor).Color;
                // The same color with zero alpha, so the label fades out while it scales up to
                // twice its size.
                Color colorTransparent = new Color(color.r, color.g, color.b, 0.0f);
                
                _animatedTextSpawner.SpawnText(animatedTextSettings)
                    .SetStartWorldPosition(destroyedPosition)
                    .SetParent(_comboParent)
                    .SetText($"{_comboAmount}X COMBO")
                    .SetDuration(1f)
                    .SetStartColor(color)
                    .SetEndLocalScale(Vector3.one * 2)
                    .SetEasy(Easy.OutExpo)
                    .SetEndColor(colorTransparent)
                    .Play();
            }

            // Points are (combo × 0.1 + 1) × 100 × lines, truncated to int, and the bonus applies
            // only past a combo of 1. Example: one line from a fresh streak gives combo 1 and 100
            // points. A second line on the next move gives combo 2 and 120. A first move clearing
            // two lines gives combo 2 and 240.
            _scoreService.Score += (int)((_comboAmount * multiplier + 1) * LineScore * amountBrokenLine);
        }
    }
}
