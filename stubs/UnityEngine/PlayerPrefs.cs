// Stand-in for Unity's UnityEngine.PlayerPrefs: int/float/string values kept in
// <EngineHost.persistentDataPath>/PlayerPrefs.json, written through on every Set/DeleteKey/Save, loaded on first use
// (and again after EngineHost.Reset or when persistentDataPath changes).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Entry { public string type; public string value; }
        static Dictionary<string, Entry> s_Values;
        static string s_LoadedFrom;

        internal static string FilePath => Path.Combine(EngineHost.persistentDataPath, "PlayerPrefs.json");

        internal static void Reload() { s_Values = null; s_LoadedFrom = null; }

        static Dictionary<string, Entry> Values
        {
            get
            {
                string path = FilePath;
                if (s_Values != null && s_LoadedFrom == path) return s_Values;
                s_LoadedFrom = path;
                s_Values = new Dictionary<string, Entry>();
                try
                {
                    if (File.Exists(path))
                        s_Values = JsonConvert.DeserializeObject<Dictionary<string, Entry>>(File.ReadAllText(path)) ?? new Dictionary<string, Entry>();
                }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message); }
                return s_Values;
            }
        }

        /// <summary>
        /// Write runs from every Set and DeleteKey as well as from Save, so every change reaches
        /// the file at once, whereas Unity keeps changes in memory until PlayerPrefs.Save is called
        /// or the application quits.
        /// </summary>
        static void Write()
        {
            string path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }

        static void Set(string key, string type, string value)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            Values[key] = new Entry { type = type, value = value };
            Write();
        }

        public static void SetInt(string key, int value) => Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "string", value ?? "");

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue)
            => key != null && Values.TryGetValue(key, out Entry e) && e.type == "int" && int.TryParse(e.value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue)
            => key != null && Values.TryGetValue(key, out Entry e) && e.type == "float" && float.TryParse(e.value, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue)
            => key != null && Values.TryGetValue(key, out Entry e) && e.type == "string" ? e.value : defaultValue;

        public static bool HasKey(string key) => key != null && Values.ContainsKey(key);
        public static void DeleteKey(string key)
        {
            if (key != null && Values.Remove(key)) Write();
        }
        public static void Save() => Write();
    }
}
