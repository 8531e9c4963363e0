/*
 * One star on the level's progress bar, filled once the score reaches its target. Initialize sets
 * the target and score and by default applies the sprite without animation. Later SetScore calls
 * animate the first fill with a grow-and-settle scale tween, a particle burst and a sound.
 */
using Peltalix.BrickPuzzle.CodeBase.Sounds;
using Peltalix.DI;
using Peltalix.Tools.Tween;
using Peltalix.Tools.Tween.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.BrickPuzzle.CodeBase.Score
{
    public class ProgressStar : MonoBehaviour
    {
        [Inject] private SoundManager _soundManager;
        
        [SerializeField] private Image _star;
        [SerializeField] private Sprite _emptyStarSprite;
        [SerializeField] private Sprite _fillStarSprite;
        [SerializeField] private StarParticle _starParticle;

        private float _target;
        private float _currentScore;

        public bool State { get; private set; }

        public void Initialize(float target, float score, bool instant = true)
        {
            _target = target;
            _currentScore = score;

            CheckState(instant);
        }

        public void SetScore(float score)
        {
            _currentScore = score;
            CheckState(false);
        }

        private void CheckState(bool instant)
        {
            // Once the star is filled, non-instant checks stop here, so the animation, particles
            // and sound play only once per fill. An instant check still re-evaluates and can
            // switch the star back to empty.
            if (State && !instant)
                return;
            
            State = _currentScore >= _target;

            if (State)
            {
                if (!instant)
                {
                    float animationDuration = 1f;
                    _star.sprite = _fillStarSprite;
                    // The star starts at 0.8 scale, grows to 1.4 in half a second, then eases back
                    // to 1 over the other half.
                    _star.transform.localScale = Vector3.one*0.8f;

                
                    PeltalixTween.ToLocalScale(_star.transform, Vector3.one * 1.4f, animationDuration / 2f)
                        .SetEasy(Easy.OutCubic)
                        .OnComplete(() =>
                        {
                            PeltalixTween.ToLocalScale(_star.transform, Vector3.one * 1f, animationDuration / 2f)
                                .SetEasy(Easy.OutExpo);
                        });

                    _starParticle.Play();
                    _soundManager.Play(SoundType.Star);
                    return;
                }
                
                _star.sprite = _fillStarSprite;
                return;
            }
            
            _star.sprite = _emptyStarSprite;
        }
    }
}
