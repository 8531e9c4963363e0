// Stand-in for Unity's UI package (UnityEngine.UI) and the pointer-click part of its event system.
// Nothing is laid out or drawn; a click is delivered by the host through OnPointerClick.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] private Color _color = Color.white;

        public Color color
        {
            get => _color;
            set => _color = value;
        }

        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite _sprite;

        public Sprite sprite
        {
            get => _sprite;
            set => _sprite = value;
        }
    }

    public class LayoutGroup : MonoBehaviour
    {
    }

    public class Button : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private bool _interactable = true;

        public bool interactable
        {
            get => _interactable;
            set => _interactable = value;
        }

        public ButtonClickedEvent onClick { get; } = new();

        /// <summary>
        /// As in Unity, a tap does nothing on an inactive or non-interactable button, and a
        /// listener's exception is logged.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            try
            {
                if (isActiveAndEnabled && interactable) onClick.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public class ButtonClickedEvent
        {
            private readonly List<Action> _listeners = new();

            public void AddListener(Action call) => _listeners.Add(call);

            public void RemoveListener(Action call) => _listeners.Remove(call);

            public void Invoke()
            {
                foreach (var listener in _listeners.ToArray()) listener();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
