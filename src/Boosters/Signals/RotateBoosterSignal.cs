/*
 * Signal carrying a flag: true when the rotate booster activates, false when it deactivates.
 */
using Peltalix.DI.Signals;

namespace Peltalix.BrickPuzzle.CodeBase.Boosters.Signals
{
    public class RotateBoosterSignal : Signal<bool>
    {
    }
}
