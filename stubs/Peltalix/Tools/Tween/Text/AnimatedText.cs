// Replacement of the maker's Peltalix.Tools.Tween.Text: a floating text made from a prefab that
// moves, scales and fades as set, then destroys itself.
using Peltalix.Tools.Tween.Data;
using Peltalix.Tools.Tween.Text.Data;
using TMPro;
using UnityEngine;

namespace Peltalix.Tools.Tween.Text
{
    public class AnimatedText : MonoBehaviour
    {
        [SerializeField] private TMP_Text _text;

        private Vector3 _startPosition;
        private Vector3? _endPosition;
        private Vector3 _endScale = Vector3.one;
        private Color _startColor = Color.white;
        private Color? _endColor;
        private float _duration = 1f;
        private Easy _easy;

        internal AnimatedText Setup(AnimatedTextSettings settings)
        {
            _text.fontSize = settings.Size;
            return this;
        }

        public AnimatedText SetStartUIPosition(Vector3 position)
        {
            _startPosition = position;
            return this;
        }

        public AnimatedText SetEndUIPosition(Vector3 position)
        {
            _endPosition = position;
            return this;
        }

        /// <summary>
        /// A world point is shown where the main camera sees it.
        /// </summary>
        public AnimatedText SetStartWorldPosition(Vector3 position)
        {
            Vector3 screen = Camera.main.WorldToScreenPoint(position);
            return SetStartUIPosition(new Vector3(screen.x, screen.y));
        }

        public AnimatedText SetParent(Transform parent)
        {
            transform.SetParent(parent, false);
            return this;
        }

        public AnimatedText SetEndLocalScale(Vector3 scale)
        {
            _endScale = scale;
            return this;
        }

        public AnimatedText SetStartColor(Color color)
        {
            _startColor = color;
            return this;
        }

        public AnimatedText SetEndColor(Color color)
        {
            _endColor = color;
            return this;
        }

        public AnimatedText SetDuration(float duration)
        {
            _duration = duration;
            return this;
        }

        public AnimatedText SetEasy(Easy easy)
        {
            _easy = easy;
            return this;
        }

        public AnimatedText SetText(string text)
        {
            _text.SetText(text);
            return this;
        }

        public void Play()
        {
            transform.position = _startPosition;
            _text.color = _startColor;
            PeltalixTween.ToColor(_text, _endColor ?? _startColor, _duration).SetEasy(_easy);
            PeltalixTween.ToTransform(transform, _duration)
                .ToPosition(_endPosition ?? _startPosition)
                .ToScale(_endScale)
                .SetEasy(_easy)
                .OnComplete(() => Destroy(gameObject));
        }
    }

    public class AnimatedTextSpawner
    {
        private readonly AnimatedText _prefab;

        public AnimatedTextSpawner(AnimatedText prefab)
        {
            _prefab = prefab;
        }

        public AnimatedText SpawnText(AnimatedTextSettings settings) => Object.Instantiate(_prefab).Setup(settings);
    }
}
