// Stand-in for the Unity engine: PlayerPrefs, kept in PlayerPrefs.json in Engine.DataDirectory (written by Save).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store _store;
        static string FilePath { get { return Path.Combine(Engine.DataDirectory, "PlayerPrefs.json"); } }

        static Store S
        {
            get
            {
                if (_store == null)
                    _store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) ?? new Store() : new Store();
                return _store;
            }
        }

        internal static void Forget() { _store = null; }

        public static void SetInt(string key, int value) { Remove(key); S.ints[key] = value; }
        public static void SetString(string key, string value) { Remove(key); S.strings[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return S.ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return S.strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static bool HasKey(string key) { return S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key); }
        public static void DeleteKey(string key) { Remove(key); }
        /// <summary>
        /// Nothing else writes the file, and this writes nothing until the store has been loaded;
        /// Unity also saves preferences when the application quits.
        /// </summary>
        public static void Save()
        {
            if (_store == null) return;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(_store, new JsonSerializerOptions { WriteIndented = true }));
        }

        static void Remove(string key) { S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key); }
    }
}
