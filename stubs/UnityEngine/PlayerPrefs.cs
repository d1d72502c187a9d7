// Stand-in for Unity's engine: PlayerPrefs, kept in one JSON file under Application.persistentDataPath.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static JObject prefs;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static JObject Prefs
        {
            get
            {
                if (prefs == null)
                {
                    try { prefs = File.Exists(FilePath) ? JsonConvert.DeserializeObject<JObject>(File.ReadAllText(FilePath), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }) : new JObject(); }
                    catch (Exception e) { Debug.LogException(e); prefs = new JObject(); }
                }
                return prefs;
            }
        }

        static JToken Get(string key, JTokenType type)
        {
            JToken t;
            return Prefs.TryGetValue(key, out t) && t.Type == type ? t : null;
        }
        static void Set(string key, JToken value)
        {
            Prefs[key] = value;
            // Every set writes the file at once; Unity keeps changes in memory until Save or quit.
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0) { JToken t = Get(key, JTokenType.Integer); return t != null ? (int)t : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { JToken t = Get(key, JTokenType.String); return t != null ? (string)t : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, new JValue(value)); }
        public static void SetString(string key, string value) { Set(key, new JValue(value ?? "")); }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

        public static void Save()
        {
            try
            {
                Directory.CreateDirectory(Application.persistentDataPath);
                File.WriteAllText(FilePath, Prefs.ToString(Formatting.Indented));
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // After EngineLoop.Reset the values are read again from the file (a restart)
        internal static void Reload() { prefs = null; }
    }
}
