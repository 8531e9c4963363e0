/*
 * Signal carrying a booster type and a signed change to its amount; the shown callers fire -1 to
 * spend a charge.
 */
using Peltalix.BrickPuzzle.CodeBase.Boosters.Data;
using Peltalix.DI.Signals;

namespace Peltalix.BrickPuzzle.CodeBase.Boosters.Signals
{
    public class ChangeAmountBoosterSignal : Signal<BoosterType, int>
    {
    }
}
