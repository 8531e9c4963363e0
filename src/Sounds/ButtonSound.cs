/*
 * Plays the button sound through the injected SoundManager on each click of the Button on the same
 * object, subscribing in Start and unsubscribing in OnDestroy.
 */
using Peltalix.DI;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.BrickPuzzle.CodeBase.Sounds
{
    [RequireComponent(typeof(Button))]
    public class ButtonSound : MonoBehaviour
    {
        [Inject] private SoundManager _soundManager;
        private Button _button;


        private void Start()
        {
            _button = GetComponent<Button>();
            _button.onClick.AddListener(OnClick);
        }

        private void OnDestroy()
        {
            // This guards the case where the object is destroyed before Start assigned _button.
            if (_button != null)
            {
                _button.onClick.RemoveListener(OnClick);
            }
        }

        private void OnClick()
        {
            _soundManager.Play(SoundType.Button);   
        }
    }
}
