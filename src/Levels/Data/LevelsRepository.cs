/*
 * ScriptableObject asset that lists level definitions. Enumerating it walks LevelData in stored
 * order, which is what callers' LINQ lookups run over.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace Peltalix.BrickPuzzle.CodeBase.Levels.Data
{
    [CreateAssetMenu(fileName = "LevelsRepository", menuName = "ScriptableObjects/LevelsRepository")]
    public class LevelsRepository : ScriptableObject, IEnumerable<LevelData>
    {
        public List<LevelData> LevelData = new List<LevelData>();

        public LevelData GetLevelData(int number)
        {
            // Returns the first level with that number, or null if none matches; any later
            // duplicates are ignored.
            return LevelData.FirstOrDefault(d => d.Number == number);
        }
        
        public IEnumerator<LevelData> GetEnumerator()
        {
            return this.LevelData.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
