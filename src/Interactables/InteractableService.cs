/*
 * Holds a shared interactable flag and broadcasts every SetState call, repeated values included,
 * to subscribers such as registered IInteractableItem implementers.
 */
using System;

namespace Peltalix.BrickPuzzle.CodeBase.Interactables
{
    public class InteractableService
    {
        public bool IsInteractable { get; private set; }

        public event Action<bool> OnChangeState;

        public void SetState(bool isInteractable)
        {
            IsInteractable = isInteractable;
            OnChangeState?.Invoke(IsInteractable);
        }
    }
}
