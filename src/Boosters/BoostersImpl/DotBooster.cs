/*
 * A booster that puts the figure list into its Booster state while active and returns it to
 * Default when the booster is deactivated. It also returns the list to Default when the amount
 * drops to zero or below. Each manual toggle plays the button sound.
 */
using Peltalix.BrickPuzzle.CodeBase.Boosters.Data;
using Peltalix.BrickPuzzle.CodeBase.Field.Figures;
using Peltalix.BrickPuzzle.CodeBase.Field.Figures.Data;
using Peltalix.BrickPuzzle.CodeBase.Sounds;
using Peltalix.DI;

namespace Peltalix.BrickPuzzle.CodeBase.Boosters.BoostersImpl
{
    public class DotBooster : Booster
    {
        [Inject] private SoundManager _soundManager;
        [Inject] private FigureListStatesController _figureListStatesController;

        public override void Initialize(BoosterData data, BoosterSave save)
        {
            base.Initialize(data, save);
            // Subscribing after base.Initialize means the handler attaches once the booster holds
            // its data and save.
            OnChangeAmount += AmountChanged;
        }

        private void AmountChanged(int amount)
        {
            // For example, placing the last dot fires -1, the amount reaches 0 and the list leaves
            // Booster mode. This does not call Deactivate, so no sound plays.
            if (amount <= 0)
            {
                _figureListStatesController.SetState(FigureListStates.Default);
            }
        }

        public override void Activate()
        {
            base.Activate();
            _soundManager.Play(SoundType.Button);
            _figureListStatesController.SetState(FigureListStates.Booster);
        }

        public override void Deactivate()
        {
            base.Deactivate();
            _soundManager.Play(SoundType.Button);
            _figureListStatesController.SetState(FigureListStates.Default);
        }
    }
}
