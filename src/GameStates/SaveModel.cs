/*
 * Generic base for a record kept as JSON in player prefs under a key that each subclass supplies.
 * The first GetSaves call loads lazily: LoadSave reads the key, screens the text with a brace
 * check and deserializes it. It falls back to a fresh TData whenever the key is missing, the text
 * is malformed or anything throws. The loaded instance is cached in _currentSave and handed out by
 * reference, so callers change it and then call Save to serialize and write it back. ClearSave
 * drops both the cache and the stored key.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;
using Peltalix.BrickPuzzle.CodeBase.WebGLHelpers;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.GameStates
{
    public abstract class SaveModel<TData> where TData : class, new()
    {
        protected TData _currentSave;

        /// <summary>
        /// Set after the first load attempt, so later GetSaves calls reuse the cache instead of
        /// reading storage again.
        /// </summary>
        private bool _isInitialized;

        protected abstract string SavesKey { get; }
        
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            NullValueHandling = NullValueHandling.Ignore,
            DefaultValueHandling = DefaultValueHandling.Ignore,
            PreserveReferencesHandling = PreserveReferencesHandling.None,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };
        
        private void EnsureInitialized()
        {
            if (!_isInitialized)
            {
                InitializeSave();
                _isInitialized = true;
            }
        }
        
        public virtual TData GetSaves()
        {
            EnsureInitialized();
            
            // Covers a cache that is null after loading, such as after ClearSave, which nulls the
            // cache but leaves _isInitialized true. In that case a new default is created here and
            // storage is not read again.
            if (_currentSave == null)
            {
                InitializeDefaults();
            }

            return _currentSave;
        }
        
        public virtual void ClearSave()
        {
            // The cache is cleared first, so the next GetSaves returns a fresh TData even if
            // deleting the key fails.
            _currentSave = null;
            
            try
            {
                WebGLPlayerPrefsHelper.SafeDeleteKey(SavesKey);
                WebGLPlayerPrefsHelper.SafeSave();
            }
            catch (Exception ex)
            {
                Debug.LogError($"Failed to clear save for {SavesKey}: {ex.Message}");
            }
        }

        private void InitializeSave()
        {
            try
            {
                LoadSave();
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogError($"Target invocation error loading save for {SavesKey}: {ex.InnerException?.Message ?? ex.Message}");
                InitializeDefaults();
            }
            catch (Exception ex)
            {
                Debug.LogError($"Unexpected error loading save for {SavesKey}: {ex.Message}");
                InitializeDefaults();
            }
        }
        
        protected void LoadSave()
        {
            try
            {
                // A missing key, empty text and text that fails the brace check all produce a
                // fresh default rather than an error.
                if (!WebGLPlayerPrefsHelper.SafeHasKey(SavesKey))
                {
                    InitializeDefaults();
                    return;
                }

                var json = WebGLPlayerPrefsHelper.SafeGetString(SavesKey, string.Empty);
                if (string.IsNullOrEmpty(json))
                {
                    InitializeDefaults();
                    return;
                }

                // This is only a shape check, not a parse, so text that passes can still throw
                // during deserialization and be caught below.
                if (!IsValidJson(json))
                {
                    InitializeDefaults();
                    return;
                }

                _currentSave = WebGLSafeJsonDeserializer.SafeDeserialize<TData>(json);
                
                // A null result from the deserializer is treated the same as missing data.
                if (_currentSave == null)
                {
                    InitializeDefaults();
                }
            }
            catch (JsonException ex)
            {
                // Every failure path logs and resets to defaults. The corrupt text stays in
                // storage until the next Save overwrites it.
                Debug.LogError($"JSON deserialization error for {SavesKey}: {ex.Message}");
                InitializeDefaults();
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogError($"Target invocation error for {SavesKey}: {ex.InnerException?.Message ?? ex.Message}");
                InitializeDefaults();
            }
            catch (Exception ex)
            {
                Debug.LogError($"Unexpected error loading save for {SavesKey}: {ex.Message}");
                InitializeDefaults();
            }
        }
        
        protected void Save()
        {
            // Nothing is written before the first GetSaves or after ClearSave, because the cache
            // is null then.
            if (_currentSave == null)
                return;

            try
            {
                string json = WebGLSafeJsonDeserializer.SafeSerialize(_currentSave);
                
                // An empty serialization result is skipped, so the stored record is never
                // overwritten with empty text.
                if (string.IsNullOrEmpty(json))
                    return;

                WebGLPlayerPrefsHelper.SafeSetString(SavesKey, json);
                // The prefs are saved right after the string is set, in the same delete-then-save
                // order that ClearSave uses.
                WebGLPlayerPrefsHelper.SafeSave();
            }
            catch (JsonException ex)
            {
                Debug.LogError($"JSON serialization error for {SavesKey}: {ex.Message}");
            }
            catch (Exception ex)
            {
                Debug.LogError($"Unexpected error saving data for {SavesKey}: {ex.Message}");
            }
        }

        protected void Save(TData save)
        {
            if (save == null)
                return;
                
            // The given instance becomes the cache before it is written. A null argument leaves
            // both the cache and storage untouched.
            _currentSave = save;
            Save();
        }
        
        private void InitializeDefaults()
        {
            try
            {
                // Needs TData's parameterless constructor. If it throws, the cache stays null and
                // GetSaves returns null to its caller.
                _currentSave = new TData();
            }
            catch (Exception ex)
            {
                Debug.LogError($"Failed to initialize defaults for {SavesKey}: {ex.Message}");
                _currentSave = null;
            }
        }
        
        private static bool IsValidJson(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                return false;

            json = json.Trim();
            // Accepts trimmed text whose first and last characters are a matching pair of braces
            // or brackets. For example, {"a":1} passes and abc fails.
            return (json.StartsWith("{") && json.EndsWith("}")) || 
                   (json.StartsWith("[") && json.EndsWith("]"));
        }

        /// <summary>
        /// Subclasses can override this to add checks; the base version rejects only null.
        /// </summary>
        protected virtual bool ValidateData(TData data)
        {
            return data != null;
        }
        
        /// <summary>
        /// Writes the cached record unchanged, and does nothing if no record is cached yet.
        /// </summary>
        public void ForceSave()
        {
            Save();
        }

        public bool IsDataValid()
        {
            // Reads the cache without loading, so it returns false before the first GetSaves.
            return _currentSave != null && ValidateData(_currentSave);
        }
    }
}
