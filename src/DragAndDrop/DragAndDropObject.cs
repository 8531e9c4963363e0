using System;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.DragAndDrop
{
    /// <summary>
    /// A press on the object's collider starts a drag; the object then follows the pointer in
    /// front of the board, keeping where it was grabbed, until release drops it.
    /// </summary>
    public class DragAndDropObject : MonoBehaviour
    {
        public event Action OnStartDrag;
        public event Action OnDrag;
        public event Action OnDrop;

        [SerializeField] private float _dragDepth = -1f;

        private bool _isActive = true;
        private bool _isDragging;
        private Vector3 _grabOffset;

        public void SetState(bool state)
        {
            _isActive = state;
        }

        private void OnMouseDown()
        {
            if (!_isActive)
            {
                return;
            }

            _isDragging = true;
            _grabOffset = transform.position - PointerPosition();
            OnStartDrag?.Invoke();
        }

        private void OnMouseDrag()
        {
            if (!_isDragging)
            {
                return;
            }

            Vector3 position = PointerPosition() + _grabOffset;
            transform.position = new Vector3(position.x, position.y, _dragDepth);
            OnDrag?.Invoke();
        }

        private void OnMouseUp()
        {
            if (!_isDragging)
            {
                return;
            }

            _isDragging = false;
            OnDrop?.Invoke();
        }

        private static Vector3 PointerPosition()
        {
            return Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
    }
}
