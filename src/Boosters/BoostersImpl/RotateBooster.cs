/*
 * A rotation-mode toggle. Activating and deactivating each play the button sound and fire
 * RotateBoosterSignal with true or false for listeners. Both do nothing while InteractableService
 * reports the game as not interactable.
 */
using Peltalix.BrickPuzzle.CodeBase.Boosters.Signals;
using Peltalix.BrickPuzzle.CodeBase.Interactables;
using Peltalix.BrickPuzzle.CodeBase.Sounds;
using Peltalix.DI;

namespace Peltalix.BrickPuzzle.CodeBase.Boosters.BoostersImpl
{
    public class RotateBooster : Booster
    {
        [Inject] private RotateBoosterSignal _rotateBoosterSignal;
        [Inject] private SoundManager _soundManager;
        [Inject] private InteractableService _interactableService;

        public override void Activate()
        {
            // The guard comes before base.Activate, so a blocked press changes neither the active
            // state nor the signal. BoosterView picks the action from IsActive, so the same action
            // is tried on the next press.
            if (!_interactableService.IsInteractable)
            {
                return;
            }

            base.Activate();
            _soundManager.Play(SoundType.Button);
            _rotateBoosterSignal.Fire(true);
        }

        public override void Deactivate()
        {
            if (!_interactableService.IsInteractable)
            {
                return;
            }

            base.Deactivate();
            _soundManager.Play(SoundType.Button);
            _rotateBoosterSignal.Fire(false);
        }
    }
}
