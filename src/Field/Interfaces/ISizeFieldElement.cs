/*
 * The field's shared cell size and relative spacing; OnSizeChanged reports new size values.
 */
using System;

namespace Peltalix.BrickPuzzle.CodeBase.Field.Interfaces
{
    public interface ISizeFieldElement
    {
        event Action<float> OnSizeChanged;
        float Size { get; set; }
        float RelativeSpacing { get; set; }
    }
}
