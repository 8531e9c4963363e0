/*
 * Spawns a short burst of particles around this object. Play instantiates a random number of
 * copies of a prefab and gives each a random move, spin, scale and fade within the ranges set in
 * the inspector. It then starts a coroutine that stops and destroys that burst after its longest
 * tween has run.
 */
using System.Collections;
using System.Collections.Generic;
using Peltalix.Tools.Tween;
using Peltalix.Tools.Tween.Data;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Peltalix.BrickPuzzle.CodeBase.Score
{
    public class StarParticle : MonoBehaviour
    {
        [Header("General")]
        [SerializeField] private GameObject _particle;
        /// <summary>
        /// Integer range for the particle count. Unity's integer Random.Range excludes its upper
        /// bound, so 3 to 6 gives 3, 4 or 5 particles.
        /// </summary>
        [SerializeField] private int _amountFrom;
        [SerializeField] private int _amountTo;
        [SerializeField] private Easy _easy;

        
        [Header("Time")]
        [SerializeField] private float _timeFrom;
        [SerializeField] private float _timeTo;
        
        [Header("Scale")]
        [SerializeField] private float _scaleFrom;
        [SerializeField] private float _scaleTo;
        
        [Header("Rotation")]
        [SerializeField] private float _rotationFrom;
        [SerializeField] private float _rotationTo;
        
        [Header("Position")]
        [SerializeField] private Vector2 _targetFrom;
        [SerializeField] private Vector2 _targetTo;

        [Header("Color")]
        [SerializeField] private float _alphaFrom;
        [SerializeField] private float _alphaTo;
        [SerializeField] private float _timeColorFrom;
        [SerializeField] private float _timeColorTo;
        [SerializeField] private Easy _easyColor;
        
        private List<Transform> _particles = new List<Transform>();
        private List<Tween> _tweens = new List<Tween>();
        
        public void Play()
        {
            // Each burst gets lists of its own, so a new Play before the previous finishes leaves
            // the earlier particles to that burst's own coroutine.
            _particles = new List<Transform>();
            _tweens = new List<Tween>();

            // The count is drawn once per burst.
            int amount = GetAmount();
            for (int i = 0; i < amount; i++)
            {
                GameObject inst = Instantiate(_particle, transform);
                _particles.Add(inst.transform);
            }

            // Longest of all move and fade durations in the burst, so cleanup waits for every
            // tween.
            float maxDuration = float.MinValue;
            
            foreach (Transform particle in _particles)
            {
                float duration = GetTime();
                
                maxDuration = Mathf.Max(maxDuration, duration);
                
                particle.gameObject.SetActive(true);
                
                // Move, rotation and scale share one random duration. The position target is the
                // spawn point plus a random offset, and the rotation is about the z axis only.
                Tween particleTween = PeltalixTween.ToTransform(particle, duration)
                    .ToPosition(particle.position + GetPosition())
                    .ToRotate(new Vector3(0,0,GetRotation()))
                    .ToScale(Vector3.one * GetScale())
                    .SetEasy(_easy);

                float alphaDuration = GetAlphaDuration();
                maxDuration = Mathf.Max(maxDuration, alphaDuration);
                // The fade has its own random duration and ends at white with a random alpha. Only
                // the transform tween goes into the tween list.
                PeltalixTween.ToColor(particle.GetComponent<UnityEngine.UI.Image>(),new Color(1,1,1,GetAlpha()),alphaDuration)
                    .SetEasy(_easyColor);
                
                _tweens.Add(particleTween);
            }
            
            StartCoroutine(DestroyParticles(maxDuration));
        }

        private IEnumerator DestroyParticles(float duration)
        {
            // Taken before the wait, while the fields still refer to this burst.
            List<Transform> particles = _particles;
            List<Tween> tweens = _tweens;
            // Pads the wait slightly past the longest duration.
            yield return new WaitForSeconds(duration+0.01f);

            Stop(particles, tweens);
        }

        private void Stop(List<Transform> particles, List<Tween> tweens)
        {
            // Particles and tweens were added in pairs, so index i of each list belongs to the
            // same particle.
            for (int i = 0; i < particles.Count; i++)
            {
                tweens[i].Stop(false);
                
                Destroy(particles[i].gameObject);
            }
        }
        
        public int GetAmount()  =>  Random.Range(_amountFrom, _amountTo);
        /// <summary>
        /// The float ranges include both ends.
        /// </summary>
        public float GetTime()  =>  Random.Range(_timeFrom, _timeTo);
        public float GetScale() =>  Random.Range(_scaleFrom, _scaleTo);
        public float GetRotation() =>  Random.Range(_rotationFrom, _rotationTo);

        public Vector3 GetPosition()
        {
            // The z component is 0, so particles move only in x and y.
            return new Vector2(Random.Range(_targetFrom.x, _targetTo.x), Random.Range(_targetFrom.y, _targetTo.y));
        }

        public float GetAlpha() => Random.Range(_alphaFrom, _alphaTo);
        public float GetAlphaDuration() => Random.Range(_timeColorFrom, _timeColorTo);
    }
}
