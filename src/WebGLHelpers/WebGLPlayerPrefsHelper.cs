/*
 * Wraps PlayerPrefs calls in try/catch so a failing storage call is logged instead of thrown.
 * Failed reads log a warning and fall back to false or the supplied default. Set, delete and save
 * return true on success and false with an error log on failure, so callers learn from the bool
 * whether the call went through.
 */
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.WebGLHelpers
{
    public static class WebGLPlayerPrefsHelper
    {
        public static bool SafeHasKey(string key)
        {
            try
            {
                return PlayerPrefs.HasKey(key);
            }
            catch (System.Exception ex)
            {
                Debug.LogWarning($"Failed to check PlayerPrefs key '{key}': {ex.Message}");
                // A failed check reports the key as absent, so callers take the same path as for a
                // missing key.
                return false;
            }
        }
        
        /// <summary>
        /// defaultValue comes back both when the key is missing and when the read throws, so
        /// callers cannot tell these cases apart.
        /// </summary>
        public static string SafeGetString(string key, string defaultValue = "")
        {
            try
            {
                return PlayerPrefs.GetString(key, defaultValue);
            }
            catch (System.Exception ex)
            {
                Debug.LogWarning($"Failed to get PlayerPrefs string '{key}': {ex.Message}");
                return defaultValue;
            }
        }
        
        /// <summary>
        /// True only means SetString did not throw; PlayerPrefs writes to storage on Save, for
        /// example through SafeSave, or when the application quits.
        /// </summary>
        public static bool SafeSetString(string key, string value)
        {
            try
            {
                PlayerPrefs.SetString(key, value);
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.LogError($"Failed to set PlayerPrefs string '{key}': {ex.Message}");
                return false;
            }
        }
        
        public static bool SafeDeleteKey(string key)
        {
            try
            {
                PlayerPrefs.DeleteKey(key);
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.LogError($"Failed to delete PlayerPrefs key '{key}': {ex.Message}");
                return false;
            }
        }
        
        public static bool SafeSave()
        {
            try
            {
                PlayerPrefs.Save();
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.LogError($"Failed to save PlayerPrefs: {ex.Message}");
                return false;
            }
        }
    }
}
