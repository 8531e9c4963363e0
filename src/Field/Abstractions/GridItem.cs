/*
 * Grid cell component that caches its required SpriteRenderer in Awake. Initialize stores the
 * cell's X and Y grid coordinates and appends them to the object's name.
 */
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Field.Abstractions
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class GridItem : MonoBehaviour
    {
        public int X { get; private set; }

        public int Y { get; private set; }

        public SpriteRenderer Sprite;

        private void Awake()
        {
            Sprite = GetComponent<SpriteRenderer>();
        }

        public void Initialize(int x, int y)
        {
            X = x;
            Y = y;
            name = $"{name} [{x},{y}]";
        }
    }
}
