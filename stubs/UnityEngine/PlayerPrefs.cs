// Stand-in for Unity's engine (UnityEngine): PlayerPrefs kept in memory, written by Save to playerprefs.json in Engine.DataFolder.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> s_Values;

        private static string FilePath => Path.Combine(Engine.DataFolder, "playerprefs.json");

        /// <summary>Loaded on first use, so a test that points GAME_DATA_DIR elsewhere and calls Engine.Reset starts clean.</summary>
        private static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    var reader = new JsonTextReader(new StringReader(File.ReadAllText(FilePath))) { DateParseHandling = DateParseHandling.None };
                    JObject root = JObject.Load(reader);
                    foreach (var p in (JObject)root["ints"] ?? new JObject()) s_Values[p.Key] = (int)p.Value;
                    foreach (var p in (JObject)root["floats"] ?? new JObject()) s_Values[p.Key] = (float)p.Value;
                    foreach (var p in (JObject)root["strings"] ?? new JObject()) s_Values[p.Key] = (string)p.Value;
                }
                return s_Values;
            }
        }

        internal static void ResetCache() => s_Values = null;

        /// <summary>
        /// No main-thread check is made here or in any other method of this class, unlike Unity,
        /// whose PlayerPrefs calls throw a UnityException when made off the main thread.
        /// </summary>
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value ?? "";

        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();

        public static void Save()
        {
            var ints = new JObject();
            var floats = new JObject();
            var strings = new JObject();
            foreach (var p in Values)
            {
                if (p.Value is int i) ints[p.Key] = i;
                else if (p.Value is float f) floats[p.Key] = f;
                else strings[p.Key] = (string)p.Value;
            }
            var root = new JObject { ["ints"] = ints, ["floats"] = floats, ["strings"] = strings };
            Directory.CreateDirectory(Engine.DataFolder);
            string tmp = FilePath + ".tmp";
            File.WriteAllText(tmp, root.ToString());
            File.Move(tmp, FilePath, true);
        }
    }
}
