/*
 * A skin entry holding a single color, tagged with its SkinType through the base constructor.
 */
using System;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Skins.Data
{
    [Serializable]
    public class ColorSkinData : SkinData
    {
        [field: SerializeField] public Color Color { get; set; }

        public ColorSkinData(SkinType type) : base(type) { }
    }
}
