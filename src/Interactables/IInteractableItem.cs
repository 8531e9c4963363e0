/*
 * Default interface methods let any implementer subscribe to an InteractableService and copy each
 * broadcast state into its own IsInteractable. Unregister must get the same service to stop
 * updates.
 */
namespace Peltalix.BrickPuzzle.CodeBase.Interactables
{
    public interface IInteractableItem
    {
        public bool IsInteractable { get; set; }

        public void Register(InteractableService service)
        {
            service.OnChangeState += OnChangeInteractableState;
        }

        public void Unregister(InteractableService service)
        {
            service.OnChangeState -= OnChangeInteractableState;
        }
        
        public void OnChangeInteractableState(bool state)
        {
            IsInteractable = state;
        }
    }
}
