/*
 * A grid piece that casts a ray forward to find an empty grid cell it can attach to, and that can
 * be blocked from attaching. Initialize stores its data and, only for Fill bricks, shows the
 * counter text and sets the hit amount. The preview state only fades the sprite.
 */
using System;
using Peltalix.BrickPuzzle.CodeBase.Field.Abstractions;
using Peltalix.BrickPuzzle.CodeBase.Field.Grid;
using Peltalix.BrickPuzzle.CodeBase.Field.Grid.Data;
using TMPro;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Field.Figures
{
    public class Brick : GridItem
    {
        private int _amountForDestroy;
        
        [SerializeField] private LayerMask _targetLayer;
        [SerializeField] private TMP_Text _textField;
        
        public int AmountForDestroy
        {
            get => _amountForDestroy;
            set
            {
                // At 1 the counter text is hidden, but the text is still updated below; nothing in
                // this setter shows it again.
                if (value == 1)
                {
                    _textField.gameObject.SetActive(false);
                }
                
                _textField.text = value.ToString();
                _amountForDestroy = value;
            }
        }
        
        public BrickData BrickData { get; private set; }
        
        public bool CanAttach(out FieldGridItem gridItem)
        {
            Ray ray = new Ray(transform.position, Vector3.forward);
            
            // Attaching needs all three: the brick is interactable, a ray along +Z from the brick
            // hits a collider on _targetLayer that carries a FieldGridItem, and that cell has no
            // brick yet. Short-circuiting means HasBrick is read only after TryGetComponent has
            // assigned gridItem.
            if (_isInteractable && Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, _targetLayer) &&
                hit.collider.TryGetComponent(out gridItem) && !gridItem.HasBrick)
            {
                return true;
            }
            
            // The out parameter must be set on every path, so failure yields null.
            gridItem = null;
            return false;
        }

        private bool _isInteractable = true;
        public void SetInteractable(bool interactable) => _isInteractable = interactable;

        public void Initialize(BrickData brick)
        {
            BrickData = brick;
            
            if (brick.Type == BrickType.Fill)
            {
                _textField.gameObject.SetActive(true);
                // The setter runs after the text is switched on, so a fill amount of 1 hides it
                // again at once.
                AmountForDestroy = brick.FillAmount;
            }
        }

        public void SetPreviewState()
        {
            // White at half alpha, keeping the sprite's own colours at half opacity.
            Sprite.color = new Color(1,1,1, 0.5f);
        }
    }
}
