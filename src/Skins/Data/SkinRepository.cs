/*
 * Asset listing all skins and the Id of the selected one. Enumerating it walks the SkinData list
 * in order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Skins.Data
{
    [CreateAssetMenu(fileName = "SkinRepository", menuName = "ScriptableObjects/SkinRepository")]
    public class SkinRepository : ScriptableObject, IEnumerable<Skin>
    {
        /// <summary>
        /// Must equal some skin's Id, or SkinService.Initialize fails.
        /// </summary>
        public string SelectedSkin;

        public IEnumerator<Skin> GetEnumerator()
        {
            return SkinData.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public List<Skin> SkinData = new List<Skin>();
    }
}
