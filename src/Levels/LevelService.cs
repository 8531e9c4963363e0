/*
 * Combines level definitions from the repository asset with progress from the global save. It
 * gives the menus the level list, per-level saves and the index of the highest unlocked level.
 */
using System.Collections.Generic;
using System.Linq;
using Peltalix.BrickPuzzle.CodeBase.GameStates;
using Peltalix.BrickPuzzle.CodeBase.Levels.Data;
using Peltalix.DI;

namespace Peltalix.BrickPuzzle.CodeBase.Levels
{
    public class LevelService
    {
        [Inject] private LevelsRepository _levelsRepository;
        [Inject] private GlobalSavesService _globalSavesService;

        public int CurrentLevelIndex
        {
            get
            {
                var savedLevels = LevelSaves;
                
                if(savedLevels == null || savedLevels.Count <= 0)
                    return 0;
                
                // Counts saved entries rather than reading their numbers. For example, saves for
                // levels 0 and 1 give 2, so LevelsScreen unlocks levels 0 through 2.
                return LevelSaves.Count;
            }
        }
        
        private List<LevelSave> LevelSaves => _globalSavesService.GetSaves().LevelSaves;

        public List<LevelData> GetLevels()
        {
            return _levelsRepository.LevelData;
        }

        public LevelData GetLevel(int level)
        {
            return _levelsRepository.FirstOrDefault(l => l.Number == level);
        }

        public LevelSave GetLevelSave(int level)
        {
            // The null-conditional covers a record whose LevelSaves list was never created. The
            // method returns null when the level has no save.
            return LevelSaves?.FirstOrDefault(l => l.Number == level);
        }
    }
}
