using Peltalix.BrickPuzzle.CodeBase.Boosters;
using Peltalix.BrickPuzzle.CodeBase.Field.Signals;
using UnityEngine;
using Peltalix.DI;

namespace Peltalix.BrickPuzzle.CodeBase.Field.Figures
{
    public class BackMoveBoosterView : BoosterView
    {
        [Inject] private DropFigureSignal _dropFigureSignal;
        
        protected override void Start()
        {
            base.Start();
            _dropFigureSignal.Subscribe(OnDropFigure);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _dropFigureSignal.Unsubscribe(OnDropFigure);
        }

        private void OnDropFigure(DropFigureSignalData figureData)
        {
            // Refreshes the displayed amount if the booster count changed since the last update.
            if(_booster.Amount != _currentAmount) 
                OnChangeAmount(_booster.Amount);
            
            // Every drop pushed a checkpoint, the one back to its slot too, so each re-evaluates
            // whether the undo button can be pressed.
            _button.interactable = _booster.CanActivate();
        }
    }
}
