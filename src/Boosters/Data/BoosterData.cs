/*
 * Configuration entry for one booster type, holding its Score and the amount it starts with.
 */
using System;
using UnityEngine.Serialization;

namespace Peltalix.BrickPuzzle.CodeBase.Boosters.Data
{
    [Serializable]
    public class BoosterData
    {
        public BoosterType Type;
        public int Score;
        public int DefaultAmount;
    }
}
