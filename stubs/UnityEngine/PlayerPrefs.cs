// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in memory and written to one JSON file when the host sets FilePath.
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string filePath;

        // null = in memory only; setting it loads that file if it exists, and every change is written back to it.
        public static string FilePath
        {
            get => filePath;
            set
            {
                filePath = value;
                values.Clear();
                if (value == null || !File.Exists(value)) return;
                using var doc = JsonDocument.Parse(File.ReadAllText(value));
                foreach (var group in doc.RootElement.EnumerateObject())
                    foreach (var p in group.Value.EnumerateObject())
                        values[p.Name] = group.Name == "ints" ? p.Value.GetInt32() : group.Name == "floats" ? p.Value.GetSingle() : (object)p.Value.GetString();
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) { if (values.Remove(key)) Save(); }
        public static void DeleteAll() { values.Clear(); Save(); }

        static void Set(string key, object value)
        {
            if (values.TryGetValue(key, out var old) && old.Equals(value)) return;
            values[key] = value;
            Save();
        }

        public static void Save()
        {
            // Without a FilePath, Save writes nothing, unlike Unity's Save, which writes the
            // stored preferences to disk.
            if (filePath == null) return;
            var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                w.WriteStartObject();
                foreach (var group in new[] { "ints", "floats", "strings" })
                {
                    w.WriteStartObject(group);
                    foreach (var pair in values)
                        if (pair.Value is int i && group == "ints") w.WriteNumber(pair.Key, i);
                        else if (pair.Value is float f && group == "floats") w.WriteNumber(pair.Key, f);
                        else if (pair.Value is string s && group == "strings") w.WriteString(pair.Key, s);
                    w.WriteEndObject();
                }
                w.WriteEndObject();
            }
            File.WriteAllBytes(filePath, stream.ToArray());
        }
    }
}
