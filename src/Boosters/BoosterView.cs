/*
 * Shows one booster's charge count on a button, toggles the booster on click and animates each
 * count change. Start looks up the booster by its serialized type, shows the starting count
 * without animation, then subscribes to the booster's amount event; OnDestroy undoes both
 * subscriptions. Each later change rewrites the text, rechecks whether the button can be pressed,
 * spawns a floating delta text and pulses the icon's scale.
 */
using Peltalix.BrickPuzzle.CodeBase.Boosters.Data;
using Peltalix.DI;
using Peltalix.Tools.Tween;
using Peltalix.Tools.Tween.Data;
using Peltalix.Tools.Tween.Text;
using Peltalix.Tools.Tween.Text.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.BrickPuzzle.CodeBase.Boosters
{
    public class BoosterView : MonoBehaviour
    {
        [Inject] private BoostersService _boostersService;
        [Inject] private AnimatedTextSpawner _animatedTextSpawner;
        [Inject] private DefaultAnimatedTextSettings _defaultAnimatedTextSettings;
        [SerializeField] private BoosterType _type;
        [SerializeField] protected Button _button;
        [SerializeField] protected TMP_Text _amount;
        [SerializeField] protected Image _image;
        [SerializeField] protected Image _background;

        protected int _currentAmount;
        protected Booster _booster;
        private Tween _tween;

        protected virtual void Start()
        {
            // _booster is set only here, so it stays null if the object is destroyed before Start
            // runs; OnDestroy checks for that.
            _booster = _boostersService.GetBooster(_type);

            _button.onClick.AddListener(OnClick);
            // _currentAmount is still 0 here, so an animated call would show the whole stock as a
            // gain, such as "+3"; instant skips both animations.
            OnChangeAmountInternal(_booster.Amount, true);
            _booster.OnChangeAmount += OnChangeAmount;
        }

        protected virtual void OnDestroy()
        {
            _button.onClick.RemoveListener(OnClick);

            if (_booster != null)
            {
                _booster.OnChangeAmount -= OnChangeAmount;
            }
        }

        private void OnClick()
        {
            if (!_booster.IsActive)
            {
                _booster.Activate();
            }
            else
            {
                _booster.Deactivate();
            }
        }

        protected void OnChangeAmount(int amount)
        {
            OnChangeAmountInternal(amount);
        }

        private void OnChangeAmountInternal(int amount, bool instant = false)
        {
            // The booster's Amount is compared with the last shown value: with 3 shown and Amount
            // 2, plus is false and difference is -1.
            bool plus = _booster.Amount > _currentAmount;
            int difference = _booster.Amount - _currentAmount;
            _amount.text = amount.ToString();
            _button.interactable = _booster.CanActivate();
            // Stored only after the difference is taken, so the next change is measured against
            // this value.
            _currentAmount = amount;

            if (instant)
            {
                return;
            }

            PlayTextAnimation(difference);
            PlayTweenAnimation(plus);
        }

        private void PlayTextAnimation(int difference)
        {
            // Only positive values need an explicit "+", since ToString already gives negatives
            // their "-"; a zero difference shows "0".
            string toDisplay = difference > 0 ? "+" + difference : difference.ToString();
            // The text starts 60 units below the counter and drifts to 140 units below over half a
            // second, fading from white to transparent.
            _animatedTextSpawner.SpawnText(_defaultAnimatedTextSettings.AnimatedTextSettings)
                .SetStartUIPosition(_amount.transform.position + (Vector3.down * 60))
                .SetStartColor(Color.white)
                .SetDuration(0.5f)
                .SetEndUIPosition(_amount.transform.position + (Vector3.down * 140))
                .SetEndColor(new Color(1, 1, 1, 0))
                .SetText(toDisplay)
                .Play();
        }

        private void PlayTweenAnimation(bool plus)
        {
            // Stopping the running pulse first keeps two tweens from driving the icon's scale at
            // once when changes come quickly.
            _tween?.Stop();
            // The icon grows to 1.2 on a gain, or shrinks to 0.8 otherwise (zero included), over
            // 0.2s. It then eases back to 1 over 0.5s, and _tween is cleared at the end.
            _tween = _image.transform.ToLocalScale(Vector3.one * (plus ? 1.2f : 0.8f), 0.2f).OnComplete(() =>
            {
                _tween = _image.transform.ToLocalScale(Vector3.one, 0.5f).SetEasy(Easy.OutFlash).OnComplete(() => { _tween = null; });
            });
        }
    }
}
