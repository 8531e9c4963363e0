/*
 * Base of every skin entry. It carries the SkinType tag that lookups match on; the tag is set in
 * the constructor and serialized with the asset.
 */
using System;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Skins.Data
{
    [Serializable]
    public class SkinData
    {
        [field: SerializeField] public SkinType Type { get; private set; }

        public SkinData(SkinType type)
        {
            Type = type;
        }
    }
}
