// Stand-in for Unity's UnityEngine.PlayerPrefs (engine not available here): kept in a JSON file under persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    var stored = JsonConvert.DeserializeObject<Dictionary<string, Entry>>(File.ReadAllText(FilePath));
                    foreach (var kv in stored)
                        values[kv.Key] = kv.Value.type == "int" ? (object)System.Convert.ToInt32(kv.Value.value)
                            : kv.Value.type == "float" ? System.Convert.ToSingle(kv.Value.value) : (object)System.Convert.ToString(kv.Value.value);
                }
                return values;
            }
        }

        class Entry { public string type; public object value; }

        public static void Save()
        {
            var stored = new Dictionary<string, Entry>();
            foreach (var kv in Values)
                stored[kv.Key] = new Entry { type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string", value = kv.Value };
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(stored));
        }

        /// <summary>
        /// Every Set writes the whole file at once in this stub, and DeleteKey and DeleteAll do the
        /// same. Unity keeps changes in memory until Save is called or the application quits.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }

        internal static void Reload() => values = null;
    }
}
