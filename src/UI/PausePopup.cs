/*
 * Pause window that adds resume, close and sound-toggle buttons to the gameplay popup. Resume and
 * close both just hide this popup through UIService. The toggle flips SoundManager's state and
 * then redraws two indicator objects so that exactly one of them is active.
 */
using Peltalix.BrickPuzzle.CodeBase.Sounds;
using Peltalix.DI;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.BrickPuzzle.CodeBase.UI
{
    public class PausePopup : BaseGamePlayPopup
    {
        [Inject] private SoundManager _soundManager;
        [SerializeField] private Button _closeButton;
        [SerializeField] private Button _playButton;
        [SerializeField] private Button _soundButton;
        [SerializeField] private GameObject _soundActive;
        [SerializeField] private GameObject _soundDisable;

        protected override void Start()
        {
            base.Start();
            _playButton.onClick.AddListener(OnPlay);
            _closeButton.onClick.AddListener(OnPlay);
            _soundButton.onClick.AddListener(OnChangeSoundState);
            // This matches the indicators to the sound state that is already set before the first
            // toggle.
            UpdateSoundStateButton();
        }

        protected override void OnDestroy()
        {
            _playButton.onClick.RemoveListener(OnPlay);
            _closeButton.onClick.RemoveListener(OnPlay);
            _soundButton.onClick.RemoveListener(OnChangeSoundState);
            // Its own listeners are removed before the base cleanup, the reverse of the order used
            // in Start.
            base.OnDestroy();
        }

        private void OnChangeSoundState()
        {
            // SetSoundState also writes the new state to PlayerPrefs, so the choice lasts across
            // restarts.
            _soundManager.SetSoundState(!_soundManager.SoundsEnabled);
            UpdateSoundStateButton();
        }

        private void UpdateSoundStateButton()
        {
            _soundActive.SetActive(_soundManager.SoundsEnabled);
            _soundDisable.SetActive(!_soundManager.SoundsEnabled);
        }

        private void OnPlay()
        {
            UiService.HideWindow<PausePopup>();
        }
    }
}
