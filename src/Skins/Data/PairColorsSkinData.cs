/*
 * A skin entry holding two colors, tagged with its SkinType. Skin uses it for the brick
 * destruction particles.
 */
using System;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Skins.Data
{
    [Serializable]
    public class PairColorsSkinData : SkinData
    {
        public PairColorsSkinData(SkinType type) : base(type) { }

        [field: SerializeField] public Color ColorOne { get; set; }
        [field: SerializeField] public Color ColorSecond { get; set; }
    }
}
