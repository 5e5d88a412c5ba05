// Stand-in for Unity's core services (Time, Application, Input, Debug, PlayerPrefs, Resources,
// JsonUtility, yield instructions and attributes): a plain replacement, not Unity's code.
// PlayerPrefs persist in the JSON file that PLAYERPREFS_FILE names (default PlayerPrefs.json in
// the working folder); Resources reads the Resources folder beside the built program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }

        /// <summary>
        /// Time moves only by the step the host passes for each frame, so realtimeSinceStartup here
        /// is the sum of those steps rather than the wall-clock time Unity reports, though like
        /// Unity's it ignores timeScale.
        /// </summary>
        internal static void advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            realtimeSinceStartup += dt;
        }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// isEditor is always true here, while Unity gives true only when running inside the
        /// Editor.
        /// </summary>
        public static bool isEditor { get { return true; } }
        /// <summary>
        /// OpenURL only logs the address here, while Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
    }

    public enum KeyCode { None = 0, Space = 32, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Escape = 27, Return = 13 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_PendingKeys = new HashSet<KeyCode>();
        internal static readonly HashSet<int> s_PendingMouse = new HashSet<int>();
        internal static float s_Horizontal;
        private static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        private static readonly HashSet<int> s_Mouse = new HashSet<int>();

        public static bool GetKeyDown(KeyCode key) { return s_Keys.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return s_Mouse.Contains(button); }
        /// <summary>
        /// Only the Horizontal axis has a value, set directly by the host with no smoothing, and
        /// any other name gives 0, whereas Unity reads the axes defined in its Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) { return axisName == "Horizontal" ? s_Horizontal : 0f; }

        internal static void beginFrame()
        {
            s_Keys.UnionWith(s_PendingKeys);
            s_Mouse.UnionWith(s_PendingMouse);
            s_PendingKeys.Clear();
            s_PendingMouse.Clear();
        }

        internal static void endFrame()
        {
            s_Keys.Clear();
            s_Mouse.Clear();
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        private static void write(string level, object message) { Console.Out.WriteLine(level + ": " + message); }
        public static void Log(object message) { write("Log", message); }
        public static void LogFormat(string format, params object[] args) { write("Log", string.Format(format, args)); }
        public static void LogWarning(object message) { write("Warning", message); }
        public static void LogError(object message) { write("Error", message); }
        public static void LogErrorFormat(string format, params object[] args) { write("Error", string.Format(format, args)); }
        public static void LogException(Exception exception) { write("Exception", exception); }
    }

    public static class PlayerPrefs
    {
        private static JObject s_Data;

        private static string path { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.json"; } }

        private static JObject data
        {
            get
            {
                if (s_Data == null) s_Data = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
                return s_Data;
            }
        }

        private static void set(string key, JToken value)
        {
            data[key] = value;
            // Every Set call here writes the whole file at once, while Unity keeps changes in
            // memory until PlayerPrefs.Save is called or the application quits.
            File.WriteAllText(path, s_Data.ToString());
        }

        public static int GetInt(string key, int defaultValue = 0) { return data.TryGetValue(key, out JToken v) ? v.Value<int>() : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return data.TryGetValue(key, out JToken v) ? v.Value<float>() : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return data.TryGetValue(key, out JToken v) ? v.Value<string>() : defaultValue; }
        public static void SetInt(string key, int value) { set(key, value); }
        public static void SetFloat(string key, float value) { set(key, value); }
        public static void SetString(string key, string value) { set(key, value); }
        public static bool HasKey(string key) { return data.ContainsKey(key); }

        public static void DeleteAll()
        {
            s_Data = new JObject();
            File.WriteAllText(path, s_Data.ToString());
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            // Only a .json or .txt file in the Resources folder beside the program is read: a
            // TextAsset gets its text and any other type becomes a new ScriptableObject filled
            // from the JSON. Unity instead loads assets of any kind that were built into the
            // player.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            file = File.Exists(file + ".json") ? file + ".json" : file + ".txt";
            if (!File.Exists(file)) return null;
            string text = File.ReadAllText(file);
            // The asset's name here is the whole path given to Load, while in Unity it is the
            // asset's file name alone.
            if (typeof(T) == typeof(TextAsset)) return (T)(Object)new TextAsset { name = path, text = text };
            Object asset = ScriptableObject.CreateInstance(typeof(T));
            asset.name = path;
            JsonUtility.FromJsonOverwrite(text, asset);
            return (T)asset;
        }
    }

    /// <summary>Public and [SerializeField] fields; a prefab is written as the name of a prefab the host made.</summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Converters = { new PrefabConverter() },
        };

        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, s_Settings); }
        public static void FromJsonOverwrite(string json, object objectToOverwrite) { JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings); }
        public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj, s_Settings); }

        private class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (!field.IsNotSerialized && !field.IsInitOnly && (field.IsPublic || field.IsDefined(typeof(SerializeField), false))) members.Add(field);
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }

        private class PrefabConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) { return typeof(Component).IsAssignableFrom(objectType) || objectType == typeof(GameObject); }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.Value == null || !Engine.s_Prefabs.TryGetValue((string)reader.Value, out GameObject prefab)) return null;
                return objectType == typeof(GameObject) ? prefab : (object)prefab.GetComponent(objectType);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { writer.WriteValue(((Object)value)?.name); }
        }
    }

    public class WaitForSeconds
    {
        internal float m_Seconds;
        internal float m_Until;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// The bounds are dropped here, while Unity keeps them in the attribute's min and max
        /// fields for the Inspector's slider.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal readonly Type m_Type;
        public RequireComponent(Type type) { m_Type = type; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }
}
