/*
 * Collects every BaseWindow below this object once in Awake, inactive ones included, and shows or
 * hides them by their exact type.
 */
using System.Linq;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.UI
{
    public class UIService : MonoBehaviour
    {
        private BaseWindow[] _windows;

        private void Awake()
        {
            _windows = GetComponentsInChildren<BaseWindow>(true);
        }

        public T ShowWindow<T>(bool hideOther = true) where T : BaseWindow
        {
            // The match is on exact runtime type, so asking for a base class such as
            // BaseResultGameplayPopup finds none of its subclasses; the first match wins.
            var window = _windows.FirstOrDefault(w => w.GetType() == typeof(T));
            if (window != null)
            {
                if (hideOther)
                {
                    HideAll();
                }

                window.Show();
            }
            else
            {
                Debug.LogError($"Window {typeof(T)} not found");
            }

            // When no window of that type exists, this returns null after the error is logged.
            return window as T;
        }

        public void HideWindow<T>() where T : BaseWindow
        {
            var window = _windows.FirstOrDefault(w => w.GetType() == typeof(T));
            if (window != null)
            {
                window.Hide();
            }
            else
            {
                Debug.LogError($"Window {typeof(T)} not found");
            }
        }

        public void HideAll()
        {
            foreach (var window in _windows)
            {
                window.Hide();
            }
        }
    }
}
