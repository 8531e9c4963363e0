// Stand-in for Unity's UnityEngine.SceneManagement: the host registers a builder for each build
// index; LoadScene swaps scenes at the end of the frame, keeping DontDestroyOnLoad objects.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Dictionary<int, Action> Builders = new();
        private static int? _pending;

        /// <summary>
        /// Host side: the code that builds the scene with this build index.
        /// </summary>
        public static void AddScene(int buildIndex, Action build) => Builders[buildIndex] = build;

        public static void LoadScene(int sceneBuildIndex) => _pending = sceneBuildIndex;

        internal static void LoadPending()
        {
            if (_pending is not int index) return;
            _pending = null;
            EngineLoop.UnloadScene();
            try
            {
                Builders[index]();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
