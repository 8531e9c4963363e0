/*
 * Spawns particle effects by type. It looks up the first matching prefab in the repository,
 * instantiates it at the given position with no rotation, wraps it in a Particle and plays it
 * unless autoPlay is false.
 */
using System.Collections.Generic;
using System.Linq;
using Peltalix.BrickPuzzle.CodeBase.Particles.Data;
using Peltalix.DI;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Particles
{
    public class ParticlesController
    {
        [Inject] private ParticlesRepository _particlesRepository;

        public Particle SpawnParticle(ParticleType type, Vector3 position, bool autoPlay = true)
        {
            ParticleReference reference = _particlesRepository.FirstOrDefault(p => p.Type == type);
            
            // A type with no entry throws instead of returning null.
            if(reference == null)
                throw new KeyNotFoundException();
            
            Particle particle = new Particle(Object.Instantiate(reference.ParticleSystem, position, Quaternion.identity));
            
            // With autoPlay false, the caller sets up the Particle and calls Play itself.
            if(autoPlay)
                particle.Play();
            
            return particle;
        }
    }
}
