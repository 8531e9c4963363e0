using Peltalix.BrickPuzzle.CodeBase.Field.Grid.Data;
using Peltalix.DI;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Field.Abstractions
{
    /// <summary>
    /// Draws one item per cell of a brick grid under the field transform, rows going down and
    /// columns going right, centred on the field. Cells are a square size apart plus the spacing,
    /// which is a share of that size.
    /// </summary>
    public class AdaptiveGrid : MonoBehaviour
    {
        [Inject] protected DIContainer _container;

        [SerializeField] protected Transform _field;
        [SerializeField] private GridItem _itemPrefab;

        private float _spacing;

        public Transform FieldTransform => _field;

        public BrickData[,] Grid { get; private set; }

        /// <summary>
        /// Null where a cell has no item.
        /// </summary>
        public GridItem[,] GridItems { get; private set; }

        protected virtual float Spacing => _spacing;

        /// <summary>
        /// Plain and fill bricks get an item; empty and missing cells stay blank.
        /// </summary>
        protected virtual bool HasItem(BrickData cell)
        {
            return cell != null && (cell.Type == BrickType.Brick || cell.Type == BrickType.Fill);
        }

        public void SetCustomGrid(BrickData[,] grid, float squareSize, float spacing)
        {
            _spacing = spacing;
            Grid = grid;

            // The old items leave at once, though Destroy waits for the end of the frame.
            foreach (Transform item in _field)
            {
                item.gameObject.SetActive(false);
                Destroy(item.gameObject);
            }

            int rows = grid.GetLength(0);
            int columns = grid.GetLength(1);
            float step = squareSize * (1 + Spacing);
            GridItems = new GridItem[rows, columns];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                    if (!HasItem(grid[i, j]))
                    {
                        continue;
                    }

                    GridItem item = Instantiate(_itemPrefab, _field);
                    item.transform.localPosition = new Vector3((j - (columns - 1) / 2f) * step, ((rows - 1) / 2f - i) * step, 0);
                    item.transform.localRotation = Quaternion.identity;
                    item.transform.localScale = Vector3.one * squareSize;
                    item.Initialize(j, i);
                    _container.InjectGameObject(item.gameObject);
                    GridItems[i, j] = item;
                }
            }
        }

        /// <summary>
        /// Swaps the grid data and keeps the drawn items where they are.
        /// </summary>
        public void UpdateGridWithoutRedraw(BrickData[,] grid)
        {
            Grid = grid;
        }
    }
}
