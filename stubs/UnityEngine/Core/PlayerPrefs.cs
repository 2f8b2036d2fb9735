// Stand-in for Unity's PlayerPrefs (not the engine): kept in PlayerPrefs.json in Application.persistentDataPath; Save writes it.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { WriteIndented = true, NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals };
        static Store s_store;
        static string s_file;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Store Data
        {
            get
            {
                string file = FilePath;
                if (s_store == null || s_file != file)
                {
                    s_file = file;
                    s_store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file), s_options) ?? new Store() : new Store();
                }
                return s_store;
            }
        }

        internal static void Clear() { s_store = null; s_file = null; }

        public static void SetInt(string key, int value) { DeleteKey(key); Data.Ints[key] = value; }
        public static void SetFloat(string key, float value) { DeleteKey(key); Data.Floats[key] = value; }
        public static void SetString(string key, string value) { DeleteKey(key); Data.Strings[key] = value ?? ""; }
        public static int GetInt(string key, int defaultValue = 0) { return Data.Ints.TryGetValue(key, out var v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Data.Floats.TryGetValue(key, out var v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Data.Strings.TryGetValue(key, out var v) ? v : defaultValue; }
        public static bool HasKey(string key) { var d = Data; return d.Ints.ContainsKey(key) || d.Floats.ContainsKey(key) || d.Strings.ContainsKey(key); }
        public static void DeleteKey(string key) { var d = Data; d.Ints.Remove(key); d.Floats.Remove(key); d.Strings.Remove(key); }
        public static void DeleteAll() { var d = Data; d.Ints.Clear(); d.Floats.Clear(); d.Strings.Clear(); }
        /// <summary>
        /// The file is written only here, and only once the store has been read. Unity also writes
        /// its prefs to disk when the application quits.
        /// </summary>
        public static void Save()
        {
            if (s_store == null) return;
            File.WriteAllText(s_file, JsonSerializer.Serialize(s_store, s_options));
        }
    }
}
