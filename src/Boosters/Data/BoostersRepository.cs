/*
 * Asset listing the BoosterData entries, created from the "ScriptableObjects" asset menu.
 * Enumerating it yields the list's entries in list order, so it can be used directly in foreach or
 * LINQ.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Boosters.Data
{
    [CreateAssetMenu(fileName = nameof(BoostersRepository), menuName = "ScriptableObjects/" + nameof(BoostersRepository))]
    public class BoostersRepository : ScriptableObject, IEnumerable<BoosterData>
    {
        public List<BoosterData> BoosterData = new();

        public IEnumerator<BoosterData> GetEnumerator()
        {
            return BoosterData.GetEnumerator();
        }

        /// <summary>
        /// The non-generic form forwards to the generic enumerator, so both return the same
        /// sequence.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
