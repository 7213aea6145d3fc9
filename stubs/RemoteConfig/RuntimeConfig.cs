// Stand-in for Unity.RemoteConfig.RuntimeConfig: answers a key from the fetched settings, or the
// default when the key is missing or does not convert.
using Newtonsoft.Json.Linq;

namespace Unity.RemoteConfig
{
    public class RuntimeConfig
    {
        readonly JObject config;

        public RuntimeConfig(JObject config)
        {
            this.config = config;
        }

        public int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public float GetFloat(string key, float defaultValue = 0f)
        {
            return Get(key, defaultValue);
        }

        public string GetString(string key, string defaultValue = "")
        {
            return Get(key, defaultValue);
        }

        public bool GetBool(string key, bool defaultValue = false)
        {
            return Get(key, defaultValue);
        }

        T Get<T>(string key, T defaultValue)
        {
            try
            {
                JToken token = config[key];
                return token == null ? defaultValue : token.Value<T>();
            }
            catch
            {
                return defaultValue;
            }
        }
    }
}
