/*
 * Carries the chosen mode and level number from the menus into gameplay. It defaults to infinity
 * mode with no level selected (-1).
 */
namespace Peltalix.BrickPuzzle.CodeBase.Levels
{
    public class GameplayPreferencesModel
    {
        public bool IsInfinity { get; set; } = true;
        
        public int LevelNumber { get; set; } = -1;
    }
}
