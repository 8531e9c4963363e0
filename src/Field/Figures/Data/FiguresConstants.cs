/*
 * Scale factors for a figure sitting in a place, for the preview shown in the temporary place, and
 * for collider size.
 */
namespace Peltalix.BrickPuzzle.CodeBase.Field.Figures.Data
{
    public class FiguresConstants
    {
        public const float FigureInPlaceSizeMultiplier = 0.8f;
        public const float FigurePreviewInTempPlaceSizeMultiplier = 0.6f;
        public const float SizeColliderMultiplier = 2.5f;
    }
}
