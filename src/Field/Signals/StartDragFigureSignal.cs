/*
 * Declares the signal for the start of a figure drag, plus the payloads for the drag and drop
 * signals. The drop payload also records whether the figure attached to the field.
 */
using Peltalix.BrickPuzzle.CodeBase.Field.Figures;
using Peltalix.DI.Signals;

namespace Peltalix.BrickPuzzle.CodeBase.Field.Signals
{
    public class StartDragFigureSignal : Signal<FigureSignalData>{}
    
    public struct FigureSignalData
    {
        public Figure Figure { get; set; }
    }
    
    public struct DropFigureSignalData
    {
        public Figure Figure { get; set; }
        public bool ItsAttach { get; set; }

        public DropFigureSignalData(Figure figure,bool itsAttach)
        {
            Figure = figure;
            ItsAttach = itsAttach;
        }
    }
}
