/*
 * Fluent wrapper around a spawned particle system. Its setters change shape, color, parent and
 * callbacks, and each returns the same instance for chaining. Play starts the system and a watcher
 * coroutine on the tween core. When the system stops on its own, the watcher fires the completion
 * callback and destroys the system's GameObject. Callbacks must be set before Play for OnPlay to
 * fire on that play.
 */
using System;
using System.Collections;
using Peltalix.BrickPuzzle.CodeBase.Particles.Data;
using Peltalix.Tools.Tween;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Peltalix.BrickPuzzle.CodeBase.Particles
{
    public class Particle
    {
        private ParticleSystem _system;
        private Action _onPlay;
        private Action _onComplete;
        private Coroutine _coroutine;

        public Particle(ParticleSystem system)
        {
            _system = system;
        }

        public Particle SetSizeBoxShape(float x, float y)
        {
            // Unity's shape and main modules are structs that write through to the system, so
            // setting properties on the local copy changes the particle system itself.
            var shape = _system.shape;
            shape.shapeType = ParticleSystemShapeType.BoxEdge;
            // z is left at 0, so the emitter is a flat box outline x wide and y high.
            shape.scale = new Vector3(x, y);
            return this;
        }

        public Particle SetStartColor(Color @from, Color to)
        {
            var main = _system.main;
            // Each particle starts with a color chosen at random between the two given colors.
            main.startColor = new ParticleSystem.MinMaxGradient(@from, to);
            return this;
        }
        
        public Particle SetStartColor(Color color)
        {
            var main = _system.main;
            main.startColor = new ParticleSystem.MinMaxGradient(color, color);
            return this;
        }

        public Particle OnPlay(Action onPlay)
        {
            _onPlay = onPlay;
            return this;
        }
        
        public Particle OnComplete(Action onComplete)
        {
            _onComplete = onComplete;
            return this;
        }

        public Particle SetParent(Transform parent)
        {
            _system.transform.parent = parent;
            return this;
        }

        public Particle Play()
        {
            _system.Play();
            
            // Replaying stops the previous watcher first, so only one coroutine waits on the
            // system.
            if(_coroutine != null)
                PeltalixTweenCore.Core.StopCoroutine(_coroutine);
            
            _coroutine = PeltalixTweenCore.Core.StartCoroutine(PlayingCoroutine());
            
            // Fires after the watcher has started. A callback set after Play is not called for
            // this play.
            _onPlay?.Invoke();

            return this;
        }
        
        public Particle Stop()
        {
            _system.Stop();
            // Stop fires OnComplete directly and stops the watcher. Unlike natural completion, it
            // does not destroy the GameObject.
            _onComplete?.Invoke();
            
            if(_coroutine != null)
                PeltalixTweenCore.Core.StopCoroutine(_coroutine);
            
            return this;
        }

        private IEnumerator PlayingCoroutine()
        {
            if(_system == null)
                yield break;

            // Polls once per frame until isPlaying turns false. After the destroy below, this
            // Particle's system is gone and must not be used.
            while (_system.isPlaying)
            {
                yield return null;
            }
            
            _onComplete?.Invoke();
            Object.Destroy(_system.gameObject);
        }
    }
}
