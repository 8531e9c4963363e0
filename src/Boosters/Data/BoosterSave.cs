/*
 * Saved state for one booster: its type, current amount and RequireBeforeAddNew counter.
 */
using System;

namespace Peltalix.BrickPuzzle.CodeBase.Boosters.Data
{
    [Serializable]
    public class BoosterSave
    {
        public BoosterType Type;
        public int Amount;
        public int RequireBeforeAddNew;
    }
}
