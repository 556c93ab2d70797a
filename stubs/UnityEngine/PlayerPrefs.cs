// Stand-in for the engine's UnityEngine.PlayerPrefs: kept in a JSON file, $UNITY_PLAYERPREFS or
// ~/.cardgame/playerprefs.json; written by Save() and when the program ends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> Int { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Float { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> String { get; set; } = new Dictionary<string, string>();
        }

        static Store s_Store;
        static readonly object s_Lock = new object();

        internal static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
                if (!string.IsNullOrEmpty(path)) return path;
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".cardgame", "playerprefs.json");
            }
        }

        static Store Data
        {
            get
            {
                if (s_Store != null) return s_Store;
                string path = FilePath;
                s_Store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
                AppDomain.CurrentDomain.ProcessExit += (s, e) => Save();
                return s_Store;
            }
        }

        public static bool HasKey(string key)
        {
            lock (s_Lock) return Data.Int.ContainsKey(key) || Data.Float.ContainsKey(key) || Data.String.ContainsKey(key);
        }
        public static void DeleteKey(string key)
        {
            lock (s_Lock) { Data.Int.Remove(key); Data.Float.Remove(key); Data.String.Remove(key); }
        }
        public static void DeleteAll()
        {
            lock (s_Lock) { Data.Int.Clear(); Data.Float.Clear(); Data.String.Clear(); }
        }
        static void Set<T>(Dictionary<string, T> into, string key, T value)
        {
            lock (s_Lock) { DeleteKey(key); into[key] = value; }
        }
        static T Get<T>(Dictionary<string, T> from, string key, T defaultValue)
        {
            lock (s_Lock) { T v; return from.TryGetValue(key, out v) ? v : defaultValue; }
        }
        public static void SetInt(string key, int value) { Set(Data.Int, key, value); }
        public static int GetInt(string key) { return Get(Data.Int, key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(Data.Int, key, defaultValue); }
        public static void SetFloat(string key, float value) { Set(Data.Float, key, value); }
        public static float GetFloat(string key) { return Get(Data.Float, key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(Data.Float, key, defaultValue); }
        public static void SetString(string key, string value) { Set(Data.String, key, value ?? ""); }
        public static string GetString(string key) { return Get(Data.String, key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(Data.String, key, defaultValue); }

        public static void Save()
        {
            lock (s_Lock)
            {
                if (s_Store == null) return;
                string path = FilePath;
                string dir = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                File.WriteAllText(path, JsonSerializer.Serialize(s_Store, new JsonSerializerOptions { WriteIndented = true }));
            }
        }
    }
}
