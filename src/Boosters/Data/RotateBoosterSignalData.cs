/*
 * Payload struct carrying a single flag that says whether rotation mode is on.
 */
namespace Peltalix.BrickPuzzle.CodeBase.Boosters.Data
{
    public struct RotateBoosterSignalData
    {
        public bool IsRotation { get; set; }
    }
}
