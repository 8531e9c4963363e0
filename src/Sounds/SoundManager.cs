/*
 * Plays audio sources by SoundType from a serialized table and mutes or unmutes all of them
 * together. On Start it restores the on/off state from PlayerPrefs, then starts the background
 * sound.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.Sounds
{
    public class SoundManager : MonoBehaviour
    {
        [SerializeField] private AudioSourceByType[] _sounds;
        public bool SoundsEnabled { get; private set; }

        private string SaveKey => "Sounds";
        private void Start()
        {
            // A missing key yields 1, so sounds start enabled; any stored value other than 1 means
            // off.
            SetSoundState(PlayerPrefs.GetInt(SaveKey, 1) == 1);
            Play(SoundType.Background);
        }

        public void Play(SoundType type)
        {
            var sound = GetSound(type);
            sound.Play();
        }

        public void SetSoundState(bool state)
        {
            SoundsEnabled = state;
            // The choice is written at once, so the next Start restores it.
            PlayerPrefs.SetInt(SaveKey, state ? 1 : 0);
            foreach (var sound in _sounds)
            {
                sound.Source.mute = !state;
            }
        }
        
        private AudioSource GetSound(SoundType type)
        {
            // Only the first entry with a matching type is used, and duplicates are never reached.
            var sourceByType = _sounds.FirstOrDefault(s => s.Type == type);
            if (sourceByType == null)
            {
                Debug.LogError("Sound Type is not found");
                // An unlisted type logs an error and gives the caller null instead of a source.
                return null;
            }

            return sourceByType.Source;
        }
    }

    [System.Serializable]
    public class AudioSourceByType
    {
        public SoundType Type;
        public AudioSource Source;
    }
}
