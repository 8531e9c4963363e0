/*
 * Asset, created from the editor's ScriptableObjects menu, that lists the figure definitions from
 * which figures are dealt and restored by id.
 */
using System.Collections.Generic;
using Peltalix.BrickPuzzle.CodeBase.Field.Grid.Data;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Field.Figures.Data
{
    [CreateAssetMenu(fileName = "FiguresRepository", menuName = "ScriptableObjects/FiguresRepository")]
    public class FiguresRepository : ScriptableObject
    {
        public List<FigureData> FiguresData;
    }
}
