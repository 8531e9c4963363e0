/*
 * Shows or hides a window by toggling its GameObject; subclasses override Show to fill in content.
 */
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.UI
{
    public class BaseWindow : MonoBehaviour
    {
        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
