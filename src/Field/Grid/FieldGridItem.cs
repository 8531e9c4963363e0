using Peltalix.BrickPuzzle.CodeBase.Field.Abstractions;
using Peltalix.BrickPuzzle.CodeBase.Field.Figures;
using Peltalix.BrickPuzzle.CodeBase.Field.Grid.Data;
using Peltalix.Tools.Tween;
using Peltalix.Tools.Tween.Data;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Field.Grid
{
    /// <summary>
    /// One board cell. Its collider sits on the layer that bricks aim at when they look for a cell.
    /// </summary>
    public class FieldGridItem : GridItem
    {
        private GameObject _preview;

        public Brick Brick { get; private set; }

        public bool HasBrick => Brick != null;

        public BrickData BrickData => HasBrick ? Brick.BrickData : null;

        public void AttachBrick(Brick brick, bool instant)
        {
            Brick = brick;
            brick.transform.SetParent(transform);

            if (instant)
            {
                brick.transform.localPosition = Vector3.zero;
                brick.transform.localRotation = Quaternion.identity;
                brick.transform.localScale = Vector3.one;
                return;
            }

            PeltalixTween.ToTransform(brick.transform, 0.15f)
                .ToLocalPosition(Vector3.zero)
                .ToRotate(Vector3.zero)
                .ToScale(Vector3.one)
                .SetEasy(Easy.SineOut);
        }

        public void AttachPreview(GameObject preview)
        {
            _preview = preview;
            preview.transform.SetParent(transform, false);
            preview.transform.localPosition = Vector3.zero;
            preview.transform.localScale = Vector3.one;
        }

        public void DestroyPreview()
        {
            if (_preview != null)
            {
                Destroy(_preview);
                _preview = null;
            }
        }

        /// <summary>
        /// A brick with more than one hit left loses one; otherwise it is destroyed and the cell is
        /// free at once, before the deferred Destroy runs.
        /// </summary>
        public void TryDestroyBrick()
        {
            if (!HasBrick)
            {
                return;
            }

            if (Brick.AmountForDestroy > 1)
            {
                Brick.AmountForDestroy--;
                return;
            }

            Destroy(Brick.gameObject);
            Brick = null;
        }
    }
}
