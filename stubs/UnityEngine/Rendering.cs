// Stand-in for Unity's SpriteRenderer, Sprite, AudioSource and ParticleSystem. Nothing is drawn,
// heard or simulated: they keep their state (colour, sprite, mute, playing).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Holds nothing beyond what Object gives it; Unity's Sprite carries texture, rect and pivot
    /// data.
    /// </summary>
    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        [SerializeField] private Color _color = Color.white;
        [SerializeField] private Sprite _sprite;

        public Color color
        {
            get => _color;
            set => _color = value;
        }

        public Sprite sprite
        {
            get => _sprite;
            set => _sprite = value;
        }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private bool _mute;

        public bool mute
        {
            get => _mute;
            set => _mute = value;
        }

        public bool isPlaying { get; private set; }

        /// <summary>
        /// Play only sets isPlaying, which then stays true for good, even with no clip; in Unity
        /// isPlaying turns false again when the clip ends or the source stops.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public enum ParticleSystemShapeType
    {
        Sphere,
        BoxEdge,
    }

    /// <summary>
    /// Plays for its duration, or until stopped when it loops.
    /// </summary>
    public class ParticleSystem : Component
    {
        [SerializeField] private float _duration = 1f;
        [SerializeField] private bool _loop;
        [SerializeField] private MinMaxGradient _startColor = new(Color.white, Color.white);
        [SerializeField] private ParticleSystemShapeType _shapeType;
        [SerializeField] private Vector3 _shapeScale = Vector3.one;
        private bool _playing;
        private float _startTime;

        public MainModule main => new(this);

        public ShapeModule shape => new(this);

        public bool isPlaying => _playing && (_loop || Time.time < _startTime + _duration);

        public void Play()
        {
            _playing = true;
            _startTime = Time.time;
        }

        public void Stop() => _playing = false;

        [Serializable]
        public struct MinMaxGradient
        {
            public Color colorMin;
            public Color colorMax;

            public MinMaxGradient(Color min, Color max)
            {
                colorMin = min;
                colorMax = max;
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public bool loop
            {
                get => _system._loop;
                set => _system._loop = value;
            }

            public MinMaxGradient startColor
            {
                get => _system._startColor;
                set => _system._startColor = value;
            }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem _system;

            internal ShapeModule(ParticleSystem system)
            {
                _system = system;
            }

            public ParticleSystemShapeType shapeType
            {
                get => _system._shapeType;
                set => _system._shapeType = value;
            }

            public Vector3 scale
            {
                get => _system._shapeScale;
                set => _system._shapeScale = value;
            }
        }
    }
}
