/*
 * Sets up one level-select button from a level definition and its save. It shows the one-based
 * level number and passes the level data to the click callback. It then either shows stars filled
 * according to the score thresholds, or shows a lock and disables the button.
 */
using System;
using Peltalix.BrickPuzzle.CodeBase.Levels.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

namespace Peltalix.BrickPuzzle.CodeBase.Menu
{
    [RequireComponent(typeof(Button))]
    public class LevelButton : MonoBehaviour
    {
        private Button _button;
        
        [SerializeField] private TMPro.TMP_Text _levelNumber;

        [SerializeField] private GameObject _starsContainer;
        [SerializeField] private GameObject _lockContainer;
        [SerializeField] private Image[] _stars;
        
        [SerializeField] private Sprite _fillStar;
        [SerializeField] private Sprite _emptyStar;

        private LevelData _levelData;

        public void Initialize(LevelData levelData, LevelSave save, Action<LevelData> onClick, bool hasSave)
        {
            _button = GetComponent<Button>();
            
            _levelData = levelData;
            // Level numbers are zero-based in the data, so level 0 is shown as 1.
            _levelNumber.text = (_levelData.Number + 1).ToString(); 
            
            // The closure captures levelData, so a click always reports the level that was given
            // here.
            _button.onClick.AddListener(() => onClick?.Invoke(levelData));
            
            // hasSave decides between unlocked and locked. An unlocked level can still have a null
            // save, which shows all stars empty.
            if(hasSave)
                SetDefaultState(save);
            else
                SetLockState();
        }

        void SetDefaultState(LevelSave levelSave)
        {
            _starsContainer.SetActive(true);
            _lockContainer.SetActive(false);

            foreach (var star in _stars)
            {
                star.sprite = _emptyStar;
            }

            if(levelSave == null)
                return;
            
            // Thresholds are checked from the highest down. With thresholds 100/200/300, a score
            // of 300 fills three stars and 250 fills two. Any lower score, including one below
            // OneStarScore, fills one.
            if (levelSave.Score >= _levelData.ThreeStarScore)
            {
                // Needs at least three entries in _stars, or the indexing throws.
                for (int i = 0; i <= 2; i++)
                {
                    _stars[i].sprite = _fillStar;
                }
                return;
            }

            if (levelSave.Score >= _levelData.TwoStarScore && levelSave.Score < _levelData.ThreeStarScore)
            {
                for (int i = 0; i <= 1; i++)
                {
                    _stars[i].sprite = _fillStar;
                }
                return;
            }

            _stars[0].sprite = _fillStar;
        }

        void SetLockState()
        {
            _starsContainer.SetActive(false);
            _lockContainer.SetActive(true);

            _button.interactable = false;
        }
    }
}
