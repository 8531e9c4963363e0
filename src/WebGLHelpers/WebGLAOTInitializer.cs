using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Peltalix.BrickPuzzle.CodeBase.Field.Figures.Data;
using Peltalix.BrickPuzzle.CodeBase.GameStates.Data;
using UnityEngine;

namespace Peltalix.BrickPuzzle.CodeBase.WebGLHelpers
{
    /// <summary>
    /// Helper class to ensure AOT compatibility for WebGL compilation.
    /// This preserves generic types and their methods that would otherwise be stripped during linking.
    /// </summary>
    public class WebGLAOTInitializer : MonoBehaviour
    {
        /// <summary>
        /// Runs once before the first scene loads, so the generic JSON paths exist before any save
        /// is read.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void InitializeAOTTypes()
        {
            // Force registration of JSON serialization types
            try
            {
                // JSON types are registered before the list warm-up; a failure in either is only
                // logged so startup continues.
                WebGLSafeJsonDeserializer.RegisterAOTTypes();
                
                // Pre-instantiate all generic types to ensure AOT compilation
                ForceRegisterGenericTypes();
            }
            catch (Exception ex)
            {
                Debug.LogWarning($"AOT initialization warning: {ex.Message}");
            }
        }
        
        /// <summary>
        /// Force registration of generic types that might be stripped during linking
        /// </summary>
        private static void ForceRegisterGenericTypes()
        {
            // Explicitly instantiate all generic types used in the application
            var sessionSaveList = new List<SessionSave>();
            // The lists and the empty array are never used after this method; they exist only so
            // the generic types are referenced.
            var figureSaveList = new List<FigureSave>();
            var figureSaveArray = new FigureSave[0];
            
            // Force method registration for AOT compilation
            var sessionSave = new SessionSave();
            var figureSave = new FigureSave();
            
            // Use these to prevent dead code elimination
            sessionSaveList.Add(sessionSave);
            // Add, Remove and Clear are called so their generic bodies are kept, leaving the list
            // empty at the end.
            sessionSaveList.Remove(sessionSave);
            sessionSaveList.Clear();
            var count1 = sessionSaveList.Count;
            count1.ToString(); // Prevent unused variable warning
            
            // Same warm-up for FigureSave lists; the calls have no lasting effect.
            figureSaveList.Add(figureSave);
            figureSaveList.Remove(figureSave);
            figureSaveList.Clear();
            var count2 = figureSaveList.Count;
            count2.ToString(); // Prevent unused variable warning
            
            // Force instantiation of FindIndex methods
            sessionSaveList.FindIndex(x => x != null);
            // FindIndex, FirstOrDefault and ToArray are called on the empty list only to reference
            // these generic methods; results are discarded.
            sessionSaveList.FirstOrDefault();
            sessionSaveList.ToArray();
        }
    }
}
