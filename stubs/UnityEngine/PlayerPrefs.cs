// Stand-in for Unity's engine (UnityEngine): PlayerPrefs, kept in memory and written by Save to prefs.json in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        /// <summary>Loaded from the file on first use after NewScene.</summary>
        static Dictionary<string, object> values;

        static string FilePath => Path.Combine(Engine.DataFolder, "prefs.json");

        sealed class Stored
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return values;
                try
                {
                    Stored stored = JsonSerializer.Deserialize<Stored>(File.ReadAllText(FilePath)) ?? new Stored();
                    foreach (var p in stored.ints ?? new Dictionary<string, int>()) values[p.Key] = p.Value;
                    foreach (var p in stored.floats ?? new Dictionary<string, float>()) values[p.Key] = p.Value;
                    foreach (var p in stored.strings ?? new Dictionary<string, string>()) values[p.Key] = p.Value;
                }
                catch (Exception e) when (e is JsonException || e is IOException)
                {
                    Debug.LogWarning("PlayerPrefs: cannot read " + FilePath + ": " + e.Message);
                }
                return values;
            }
        }

        /// <summary>
        /// Drops values that were set but not saved, and the next access reads prefs.json again;
        /// Unity keeps set values in memory for the whole run.
        /// </summary>
        internal static void Reload() => values = null;

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;

        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value ?? "";

        /// <summary>Writes every value, with its type, to prefs.json in Engine.DataFolder.</summary>
        public static void Save()
        {
            var stored = new Stored();
            foreach (var p in Values)
            {
                if (p.Value is int i) stored.ints[p.Key] = i;
                else if (p.Value is float f) stored.floats[p.Key] = f;
                else stored.strings[p.Key] = (string)p.Value;
            }
            // Only this call writes the file here; Unity also writes preferences by itself when
            // the application quits.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(stored, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
