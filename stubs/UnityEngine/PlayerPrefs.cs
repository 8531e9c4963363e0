// Stand-in for Unity's PlayerPrefs: ints and strings kept in memory and written to one JSON file
// on Save; the host names the file and loads it before the first scene.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new();
            public Dictionary<string, string> Strings { get; set; } = new();
        }

        private static Store _store = new();
        private static string _path;

        /// <summary>
        /// Host side: reads the file if it exists; Save writes back to it.
        /// </summary>
        public static void Load(string path)
        {
            _path = path;
            _store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
        }

        public static int GetInt(string key, int defaultValue = 0) => _store.Ints.TryGetValue(key, out var value) ? value : defaultValue;

        public static void SetInt(string key, int value)
        {
            _store.Strings.Remove(key);
            _store.Ints[key] = value;
        }

        public static string GetString(string key, string defaultValue = "") => _store.Strings.TryGetValue(key, out var value) ? value : defaultValue;

        public static void SetString(string key, string value)
        {
            _store.Ints.Remove(key);
            _store.Strings[key] = value;
        }

        public static bool HasKey(string key) => _store.Ints.ContainsKey(key) || _store.Strings.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            _store.Ints.Remove(key);
            _store.Strings.Remove(key);
        }

        public static void Save()
        {
            if (_path != null) File.WriteAllText(_path, JsonSerializer.Serialize(_store));
        }
    }
}
