// Replacement of the maker's tween library (Peltalix.Tools.Tween), written from its callers: each
// tween moves its value frame by frame over its duration along its Easy curve, driven by
// PeltalixTweenCore, which also hosts coroutines across scenes.
using System;
using System.Collections.Generic;
using System.Globalization;
using Peltalix.Tools.Tween.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Peltalix.Tools.Tween
{
    public class Tween
    {
        private readonly float _duration;
        private readonly Object _target;
        private readonly List<Func<Action<float>>> _parts = new();
        private List<Action<float>> _setters;
        private Action _onComplete;
        private Easy _easy;
        private bool _cycle;
        private bool _backwards;
        private float _elapsed;

        internal Tween(float duration, Object target)
        {
            _duration = duration;
            _target = target;
            PeltalixTweenCore.Core.Add(this);
        }

        /// <summary>
        /// A part reads its start value on the first frame and returns what sets the value for a share of the change.
        /// </summary>
        internal void AddPart(Func<Action<float>> part) => _parts.Add(part);

        public Tween OnComplete(Action onComplete)
        {
            _onComplete = onComplete;
            return this;
        }

        public Tween SetEasy(Easy easy)
        {
            _easy = easy;
            return this;
        }

        public Tween SetCycle(bool cycle)
        {
            _cycle = cycle;
            return this;
        }

        /// <summary>
        /// Ends the tween where it is; with complete, it jumps to its end and runs OnComplete.
        /// </summary>
        public void Stop(bool complete = false)
        {
            if (!PeltalixTweenCore.Core.Remove(this) || !complete) return;
            if (_target is null || _target) Apply(1f);
            _onComplete?.Invoke();
        }

        internal void Step(float deltaTime)
        {
            if (_target is not null && !_target)
            {
                PeltalixTweenCore.Core.Remove(this);
                return;
            }

            _elapsed += deltaTime;
            float share = _duration <= 0 ? 1f : Mathf.Clamp01(_elapsed / _duration);
            Apply(_backwards ? 1f - share : share);
            if (share < 1f) return;
            if (_cycle)
            {
                _backwards = !_backwards;
                _elapsed = 0;
                return;
            }

            PeltalixTweenCore.Core.Remove(this);
            _onComplete?.Invoke();
        }

        private void Apply(float share)
        {
            _setters ??= _parts.ConvertAll(part => part());
            float eased = _easy.Evaluate(share);
            foreach (var setter in _setters) setter(eased);
        }
    }

    public class TransformTween : Tween
    {
        private readonly Transform _transform;

        internal TransformTween(Transform transform, float duration) : base(duration, transform)
        {
            _transform = transform;
        }

        public TransformTween ToScale(Vector3 scale)
        {
            AddPart(() =>
            {
                Vector3 from = _transform.localScale;
                return t => _transform.localScale = Vector3.LerpUnclamped(from, scale, t);
            });
            return this;
        }

        public TransformTween ToRotate(Vector3 euler)
        {
            AddPart(() =>
            {
                Quaternion from = _transform.rotation;
                Quaternion to = Quaternion.Euler(euler);
                return t => _transform.rotation = Quaternion.LerpUnclamped(from, to, t);
            });
            return this;
        }

        public TransformTween ToPosition(Vector3 position)
        {
            AddPart(() =>
            {
                Vector3 from = _transform.position;
                return t => _transform.position = Vector3.LerpUnclamped(from, position, t);
            });
            return this;
        }

        public TransformTween ToLocalPosition(Vector3 position)
        {
            AddPart(() =>
            {
                Vector3 from = _transform.localPosition;
                return t => _transform.localPosition = Vector3.LerpUnclamped(from, position, t);
            });
            return this;
        }
    }

    /// <summary>
    /// Counts a text from its start value (by default the number it shows) to a number.
    /// </summary>
    public class TextCounterTween : Tween
    {
        private float? _startValue;
        private string _format = "{0:0}";

        internal TextCounterTween(TMP_Text text, float value, float duration, bool wholeNumbers) : base(duration, text)
        {
            AddPart(() =>
            {
                float from = _startValue ?? (float.TryParse(text.text, NumberStyles.Float, CultureInfo.InvariantCulture, out var shown) ? shown : 0f);
                return t =>
                {
                    float current = from + (value - from) * t;
                    text.SetText(string.Format(CultureInfo.InvariantCulture, _format, wholeNumbers ? Mathf.Round(current) : current));
                };
            });
        }

        public TextCounterTween SetStartValue(float startValue)
        {
            _startValue = startValue;
            return this;
        }

        public TextCounterTween SetStringFormat(string format)
        {
            _format = format;
            return this;
        }
    }

    public static class PeltalixTween
    {
        public static Tween ToWait(float duration) => new Tween(duration, null);

        public static TransformTween ToTransform(Transform transform, float duration) => new TransformTween(transform, duration);

        public static Tween ToLocalScale(Transform transform, Vector3 scale, float duration) => ToTransform(transform, duration).ToScale(scale);

        public static Tween ToRotation(Transform transform, Vector3 euler, float duration) => ToTransform(transform, duration).ToRotate(euler);

        public static Tween ToColor(SpriteRenderer renderer, Color color, float duration) =>
            ToValue(renderer, duration, () => renderer.color, c => renderer.color = c, color);

        public static Tween ToColor(Graphic graphic, Color color, float duration) =>
            ToValue(graphic, duration, () => graphic.color, c => graphic.color = c, color);

        public static TextCounterTween ToTextCounter(TMP_Text text, float value, float duration, bool wholeNumbers = false) =>
            new TextCounterTween(text, value, duration, wholeNumbers);

        /// <summary>
        /// Stretches the rect's right anchor to a share of its parent's width.
        /// </summary>
        public static Tween ToImageSize(RectTransform rect, float size, float duration)
        {
            var tween = new Tween(duration, rect);
            tween.AddPart(() =>
            {
                float from = rect.anchorMax.x;
                return t => rect.anchorMax = new Vector2(from + (size - from) * t, rect.anchorMax.y);
            });
            return tween;
        }

        private static Tween ToValue(Object target, float duration, Func<Color> get, Action<Color> set, Color to)
        {
            var tween = new Tween(duration, target);
            tween.AddPart(() =>
            {
                Color from = get();
                return t => set(Color.LerpUnclamped(from, to, t));
            });
            return tween;
        }
    }

    public static class TweenExtensions
    {
        public static TransformTween ToTransform(this Transform transform, float duration) => PeltalixTween.ToTransform(transform, duration);

        public static Tween ToLocalScale(this Transform transform, Vector3 scale, float duration) => PeltalixTween.ToLocalScale(transform, scale, duration);

        public static TextCounterTween ToTextCounter(this TMP_Text text, float value, float duration, bool wholeNumbers = false) =>
            PeltalixTween.ToTextCounter(text, value, duration, wholeNumbers);
    }

    /// <summary>
    /// Runs the tweens every frame and hosts coroutines that outlive a scene.
    /// </summary>
    public class PeltalixTweenCore : MonoBehaviour
    {
        private static PeltalixTweenCore _core;
        private readonly List<Tween> _tweens = new();

        public static PeltalixTweenCore Core
        {
            get
            {
                if (_core == null)
                {
                    _core = new GameObject(nameof(PeltalixTweenCore)).AddComponent<PeltalixTweenCore>();
                    DontDestroyOnLoad(_core.gameObject);
                }

                return _core;
            }
        }

        internal void Add(Tween tween) => _tweens.Add(tween);

        internal bool Remove(Tween tween) => _tweens.Remove(tween);

        private void Update()
        {
            foreach (var tween in _tweens.ToArray())
            {
                if (_tweens.Contains(tween)) tween.Step(Time.deltaTime);
            }
        }
    }
}
