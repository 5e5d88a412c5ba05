// Stand-in for the Firebase Remote Config SDK (the static API the game calls): a plain
// replacement, not Firebase's code. A fetch serves the JSON object in the file that
// REMOTE_CONFIG_FILE names (unset: nothing new is fetched); an activated value wins over its default.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        private readonly string m_Value;
        internal ConfigValue(string value) { m_Value = value; }
        public string StringValue { get { return m_Value ?? string.Empty; } }
        public long LongValue { get { return long.TryParse(m_Value, out long l) ? l : 0; } }
        public bool BooleanValue { get { return bool.TryParse(m_Value, out bool b) && b; } }
    }

    public static class FirebaseRemoteConfig
    {
        private static readonly Dictionary<string, string> s_Defaults = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> s_Fetched = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> s_Active = new Dictionary<string, string>();

        public static void SetDefaults(IDictionary<string, object> defaults)
        {
            foreach (KeyValuePair<string, object> pair in defaults) s_Defaults[pair.Key] = Convert.ToString(pair.Value);
        }

        public static Task FetchAsync()
        {
            string path = Environment.GetEnvironmentVariable("REMOTE_CONFIG_FILE");
            if (!string.IsNullOrEmpty(path))
            {
                foreach (KeyValuePair<string, JToken> pair in JObject.Parse(File.ReadAllText(path)))
                {
                    s_Fetched[pair.Key] = pair.Value.Type == JTokenType.Boolean ? pair.Value.ToString().ToLowerInvariant() : pair.Value.ToString();
                }
            }
            // The returned task is already complete and nothing goes over the network, unlike
            // Firebase, where the fetch finishes later.
            return Task.CompletedTask;
        }

        public static bool ActivateFetched()
        {
            foreach (KeyValuePair<string, string> pair in s_Fetched) s_Active[pair.Key] = pair.Value;
            return s_Fetched.Count > 0;
        }

        public static ConfigValue GetValue(string key)
        {
            return new ConfigValue(s_Active.TryGetValue(key, out string value) ? value : s_Defaults.TryGetValue(key, out value) ? value : null);
        }
    }
}
