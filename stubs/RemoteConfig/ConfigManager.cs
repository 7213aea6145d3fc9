// Stand-in for Unity Remote Config (Unity.RemoteConfig): FetchConfigs reads RemoteConfig.json in the
// working directory when present (one flat JSON object, key -> value) into appConfig at once, then
// raises FetchCompleted.
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace Unity.RemoteConfig
{
    public struct ConfigResponse
    {
    }

    public static class ConfigManager
    {
        public static RuntimeConfig appConfig = new RuntimeConfig(new JObject());

        public static event Action<ConfigResponse> FetchCompleted;

        public static void FetchConfigs<T, T2>(T userAttributes, T2 appAttributes) where T : struct where T2 : struct
        {
            if (File.Exists("RemoteConfig.json"))
            {
                appConfig = new RuntimeConfig(JObject.Parse(File.ReadAllText("RemoteConfig.json")));
            }
            FetchCompleted?.Invoke(new ConfigResponse());
        }
    }
}
