/*
 * An undo booster. Activation reloads the last session checkpoint and spends one charge through
 * the change-amount signal. It can be activated only while at least one saved state is stacked.
 */
using Peltalix.BrickPuzzle.CodeBase.Boosters.Data;
using Peltalix.BrickPuzzle.CodeBase.Boosters.Signals;
using Peltalix.BrickPuzzle.CodeBase.GameStates;
using Peltalix.DI;

namespace Peltalix.BrickPuzzle.CodeBase.Boosters.BoostersImpl
{
    public class BackMoveBooster : Booster
    {
        [Inject] private SessionSaveService _sessionSaveService;
        [Inject] private ChangeAmountBoosterSignal _changeAmountBoosterSignal;

        public override void Activate()
        {
            // With the null-conditional calls, a missing injection makes activation do nothing
            // instead of throwing.
            _sessionSaveService?.LoadCheckpoint();
            _changeAmountBoosterSignal?.Fire(BoosterType.BackMove, -1);
        }

        public override bool CanActivate()
        {
            return base.CanActivate() && _sessionSaveService.StackSavesCount > 0;
        }

        /// <summary>
        /// Empty because activation acts at once; Activate never calls base.Activate, so no active
        /// state is set that would need clearing.
        /// </summary>
        public override void Deactivate()
        {
        }
    }
}
