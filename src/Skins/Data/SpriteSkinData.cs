/*
 * A skin entry holding one sprite, tagged with its SkinType through the base constructor.
 */
using System;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Skins.Data
{
    [Serializable]
    public class SpriteSkinData : SkinData
    {
        public SpriteSkinData(SkinType type) : base(type) { }
        [field: SerializeField] public Sprite Sprite { get; set; }
    }
}
