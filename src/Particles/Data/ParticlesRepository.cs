/*
 * ScriptableObject asset that lists particle prefabs by type. Enumerating it walks ParticlesData
 * in stored order, which lets ParticlesController query it with LINQ and take the first entry
 * whose type matches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Peltalix.BrickPuzzle.CodeBase.Particles.Data
{
    [CreateAssetMenu(fileName = "ParticlesRepository", menuName = "ScriptableObjects/ParticlesRepository")]
    public class ParticlesRepository : ScriptableObject, IEnumerable<ParticleReference>
    {
        public List<ParticleReference> ParticlesData = new List<ParticleReference>();

        public IEnumerator<ParticleReference> GetEnumerator()
        {
            return ParticlesData.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
