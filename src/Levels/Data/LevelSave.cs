/*
 * Stored result for one level, pairing its number with the best score that GlobalSavesService
 * keeps.
 */
using System;

namespace Peltalix.BrickPuzzle.CodeBase.Levels.Data
{
    [Serializable]
    public class LevelSave
    {
        public int Number { get; set; }
        public int Score { get; set; }
        
        public LevelSave(int number, int score)
        {
            Number = number;
            Score = score;
        }
    }
}
