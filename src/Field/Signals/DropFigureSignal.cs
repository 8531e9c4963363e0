/*
 * Signal raised when a dragged figure is dropped, carrying DropFigureSignalData.
 */
using Peltalix.BrickPuzzle.CodeBase.Field.Figures;
using Peltalix.DI.Signals;

namespace Peltalix.BrickPuzzle.CodeBase.Field.Signals
{
    public class DropFigureSignal : Signal<DropFigureSignalData>{}
}
