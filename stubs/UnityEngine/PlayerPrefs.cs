// Stand-in for UnityEngine.PlayerPrefs: the file PlayerPrefs.json in the working directory, one
// JSON object from key to value (numbers for ints and floats, strings for strings), read at
// first use and written by Save() (Engine.Quit saves too).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> data;

        static string FilePath => Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.json");

        static Dictionary<string, object> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (JProperty p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
                        data[p.Name] = p.Value.Type == JTokenType.Integer ? (object)(int)p.Value
                            : p.Value.Type == JTokenType.Float ? (float)p.Value : (string)p.Value;
                return data;
            }
        }

        public static void Save()
        {
            var o = new JObject();
            foreach (KeyValuePair<string, object> kv in Data) o[kv.Key] = new JValue(kv.Value);
            File.WriteAllText(FilePath, o.ToString(Formatting.Indented));
        }

        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => Data[key] = value;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => Data[key] = value ?? "";
    }
}
