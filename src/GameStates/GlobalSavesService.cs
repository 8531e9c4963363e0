/*
 * Stores the global save record under one storage key. It replaces the booster list and keeps only
 * the best score for each level. Both methods fetch the cached record through GetSaves, change it
 * in place and then call Save to write the whole record back.
 */
using Peltalix.BrickPuzzle.CodeBase.Boosters.Data;
using Peltalix.BrickPuzzle.CodeBase.GameStates.Data;
using Peltalix.BrickPuzzle.CodeBase.Levels.Data;
using System.Linq;

namespace Peltalix.BrickPuzzle.CodeBase.GameStates
{
    public class GlobalSavesService : SaveModel<GlobalSaves> 
    {
        protected override string SavesKey => "GlobalSaves";

        public void SaveBoosters(BoosterSave[] boosters)
        {
            // A null or empty array is ignored, so this method can never clear the stored
            // boosters.
            if(boosters == null || boosters.Length == 0)
                return;
            
            var save = GetSaves();
            save.BoosterSaves = boosters;
            Save();
        }
        
        public void AddSaveLevel(LevelSave level)
        {
            if(level == null)
                return;
            
            var save = GetSaves();

            if (save.LevelSaves == null)
                save.LevelSaves = new ();
            
            var sameLevel = save.LevelSaves.FirstOrDefault(l => l.Number == level.Number);
            
            if (sameLevel != null)
            {
                // A replay replaces the stored entry only when its score is strictly higher. For
                // example, with 120 stored, a new 150 replaces it but a new 120 is dropped. Save
                // still runs in both cases.
                if (sameLevel.Score < level.Score)
                {
                    int listIndex = save.LevelSaves.IndexOf(sameLevel);
                    save.LevelSaves[listIndex] = level;
                }
            }
            else
            {
                save.LevelSaves.Add(level);
            }

            Save();
        }
    }
}
