/*
 * The booster kinds. Each value is tagged with LinkedType naming the Booster subclass that
 * implements it.
 */
using Peltalix.BrickPuzzle.CodeBase.Boosters.BoostersImpl;
using Peltalix.Tools;

namespace Peltalix.BrickPuzzle.CodeBase.Boosters.Data
{
    public enum BoosterType
    {
        [LinkedType(typeof(RotateBooster))]
        Rotate,
        [LinkedType(typeof(BackMoveBooster))]
        BackMove,
        [LinkedType(typeof(DotBooster))]
        Dot,
    }
}
