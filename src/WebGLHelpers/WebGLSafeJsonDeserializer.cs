/*
 * Wraps Newtonsoft.Json with one shared settings object so save data is read and written without
 * throwing to callers. SafeDeserialize returns a new default instance for null, empty, unparsable
 * or null-result input, and SafeSerialize returns an empty JSON object if serialization throws.
 * The Error callback logs each member error and marks it handled, so parsing goes on past it.
 * RegisterAOTTypes sends empty SessionSave and FigureSave lists through a
 * serialize-then-deserialize round trip with these settings.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Peltalix.BrickPuzzle.CodeBase.Field.Figures.Data;
using Peltalix.BrickPuzzle.CodeBase.GameStates.Data;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.WebGLHelpers
{
    public static class WebGLSafeJsonDeserializer
    {
        /// <summary>
        /// Setting Handled makes the serializer skip the failing member and continue, so one bad
        /// field leaves that member as constructed instead of stopping the whole load.
        /// </summary>
        private static void OnDeserializationError(object sender, ErrorEventArgs e)
        {
            Debug.LogWarning("JSON Deserialization Error: " + e.ErrorContext.Error.Message);
            e.ErrorContext.Handled = true;
        }
        
        /// <summary>
        /// With TypeNameHandling None no $type metadata is read or written; nulls are left out on
        /// write, unknown JSON members are ignored on read, and reference loops are skipped instead
        /// of throwing.
        /// </summary>
        private static readonly JsonSerializerSettings WebGLSettings = new()
        {
            TypeNameHandling = TypeNameHandling.None,
            NullValueHandling = NullValueHandling.Ignore,
            DefaultValueHandling = DefaultValueHandling.Include,
            PreserveReferencesHandling = PreserveReferencesHandling.None,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            Error = OnDeserializationError
        };

        /// <summary>
        /// This method forces registration of generic types to prevent AOT issues on WebGL
        /// </summary>
        public static void RegisterAOTTypes()
        {
            // Force registration of generic types that might be stripped during linking
            var sessionSaveList = new System.Collections.Generic.List<SessionSave>();
            var figureSaveList = new System.Collections.Generic.List<FigureSave>();
            var figureSaveArray = new FigureSave[0];
            
            // Force instantiation to prevent stripping
            var sessionSave = new SessionSave();
            var figureSave = new FigureSave();
            
            // This ensures AOT compiler knows about these generic instantiations
            try
            {
                // Each empty list becomes "[]" and is read back, so both serialization and
                // deserialization run for these element types.
                JsonConvert.DeserializeObject<System.Collections.Generic.List<SessionSave>>(
                    JsonConvert.SerializeObject(sessionSaveList, WebGLSettings), WebGLSettings);
                JsonConvert.DeserializeObject<System.Collections.Generic.List<FigureSave>>(
                    JsonConvert.SerializeObject(figureSaveList, WebGLSettings), WebGLSettings);
            }
            catch (Exception ex)
            {
                Debug.LogWarning($"AOT type registration warning (expected): {ex.Message}");
            }
        }
        
        public static T SafeDeserialize<T>(string json) where T : class, new()
        {
            if (string.IsNullOrEmpty(json))
            {
                // Null or empty input gives a fresh instance instead of null.
                return new T();
            }
            
            try
            {
                // Create default instance first to ensure type is registered for AOT
                var defaultInstance = new T();
                var deserialized = JsonConvert.DeserializeObject<T>(json, WebGLSettings);
                // The JSON literal null deserializes to null, which is replaced here by the
                // instance built beforehand.
                return deserialized ?? defaultInstance;
            }
            catch (Exception ex)
            {
                Debug.LogError($"Failed to deserialize {typeof(T).Name}: {ex.Message}");
                // A failure that the Error callback does not absorb is logged and also gives a
                // fresh default instance.
                return new T();
            }
        }
        
        public static string SafeSerialize<T>(T obj)
        {
            try
            {
                return JsonConvert.SerializeObject(obj, WebGLSettings);
            }
            catch (Exception ex)
            {
                Debug.LogError($"Failed to serialize {typeof(T).Name}: {ex.Message}");
                // An empty object reads back through SafeDeserialize as an instance with no
                // members set from JSON.
                return "{}";
            }
        }
    }
}
