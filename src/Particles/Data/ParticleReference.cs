/*
 * Serializable pairing of a particle type with the particle system prefab spawned for it.
 */
using System;
using UnityEngine;
namespace Peltalix.BrickPuzzle.CodeBase.Particles.Data
{
    [Serializable]
    public class ParticleReference
    {
        public ParticleType Type;
        public ParticleSystem ParticleSystem;
    }
}
