/*
 * A booster view that also tracks active state. It subscribes to the booster's state event and
 * tints the background grey (0.7) while active and back to white when inactive, over 0.3s.
 */
using Peltalix.Tools.Tween;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Boosters
{
    public class DurationBoosterView : BoosterView
    {
        private Tween _colorTween;

        protected override void Start()
        {
            base.Start();

            _booster.OnChangeState += OnChangeState;
        }

        protected override void OnDestroy()
        {
            // The null check covers destruction before Start ran; unsubscribing happens before
            // base.OnDestroy releases the amount handler.
            if (_booster != null)
            {
                _booster.OnChangeState -= OnChangeState;
            }

            base.OnDestroy();
        }

        private void OnChangeState(bool state)
        {
            // Stopping the previous tint makes quick toggles finish on the latest state's color.
            _colorTween?.Stop();

            _colorTween = PeltalixTween.ToColor(_background, state ? new Color(0.7f, 0.7f, 0.7f, 1) : new Color(1, 1, 1, 1), 0.3f);
        }
    }
}
