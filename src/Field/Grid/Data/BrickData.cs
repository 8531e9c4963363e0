/*
 * Serializable brick description holding a type and a fill amount, with a parameterless
 * constructor for serialization and one that sets both values.
 */
using System;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Field.Grid.Data
{
    [Serializable]
    public class BrickData
    {
        [field:SerializeField] public BrickType Type { get; set; }
        [field:SerializeField] public int FillAmount { get; set; }

        public BrickData() { }

        public BrickData(BrickType type, int fillAmount)
        {
            Type = type;
            FillAmount = fillAmount;
        }
    }
}
