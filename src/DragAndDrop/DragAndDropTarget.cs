/*
 * Declares a MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.DragAndDrop
{
    public class DragAndDropTarget : MonoBehaviour
    {
        
    }
}
