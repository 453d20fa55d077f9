// Stand-in for the Unity engine: application, time, input, screen, console, prefs, resources, analytics, WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Scene loads are handed to Engine, key presses are read from sets swapped in at each frame
    /// start, prefs are saved as a JSON file, resources are read from JSON files, and web requests
    /// go through HttpClient, where Unity uses its own built-in services for each of these.
    /// </summary>
    public static class Application
    {
        public static int loadedLevel { get; internal set; }
        public static string persistentDataPath { get; internal set; }
        /// <summary>
        /// This is a fixed value, whereas Unity returns the version set for the build.
        /// </summary>
        public static string version { get { return "1.0"; } }
        /// <summary>
        /// This is always true, unlike Unity, where it is false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }

        // Loads take effect at the start of the next frame.
        public static void LoadLevel(string name) { Engine.RequestLoad(name, false); }
        public static void LoadLevel(int index) { Engine.RequestLoad(index, false); }
        public static void LoadLevelAdditive(string name) { Engine.RequestLoad(name, true); }
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoad(name, false); }
    }

    public static class Time
    {
        public static float time { get { return (float)Engine.time; } }
        public static float timeSinceLevelLoad { get { return (float)Engine.levelTime; } }
        public static float deltaTime { get; internal set; } = Host.frameTime;
        public static float fixedDeltaTime { get; internal set; } = Host.frameTime;
        public static float timeScale { get; set; } = 1;
    }

    public static class Input
    {
        internal static HashSet<string> nextDown = new HashSet<string>(), nextUp = new HashSet<string>();
        static HashSet<string> down = new HashSet<string>(), up = new HashSet<string>();

        /// <summary>
        /// An unknown key name just gives false here, whereas Unity throws an ArgumentException.
        /// </summary>
        public static bool GetKeyDown(string name) { return down.Contains(name); }
        public static bool GetKeyUp(string name) { return up.Contains(name); }

        internal static void BeginFrame()
        {
            down = nextDown;
            up = nextUp;
            nextDown = new HashSet<string>();
            nextUp = new HashSet<string>();
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }

        internal static void Reset()
        {
            BeginFrame();
            EndFrame();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed unless it is set internally, whereas Unity reports the real window or
        /// screen size.
        /// </summary>
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// This prints to standard output just as Log does, with none of the error level that
        /// Unity's console shows.
        /// </summary>
        public static void LogError(object message) { Console.WriteLine(message); }
        public static void LogException(Exception exception) { Console.WriteLine(exception); }
    }

    // Kept in memory; Save writes them to the file "prefs" under persistentDataPath, which Host.Reset reads back.
    public static class PlayerPrefs
    {
        class Data
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Data data = new Data();

        static string file { get { return Path.Combine(Application.persistentDataPath, "prefs"); } }

        public static int GetInt(string key, int defaultValue = 0) { return data.ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return data.strings.TryGetValue(key, out string v) ? v : defaultValue; }

        public static void SetInt(string key, int value)
        {
            data.strings.Remove(key);
            data.ints[key] = value;
        }

        public static void SetString(string key, string value)
        {
            data.ints.Remove(key);
            data.strings[key] = value;
        }

        public static void Save()
        {
            if (Application.persistentDataPath != null) File.WriteAllText(file, JsonSerializer.Serialize(data));
        }

        internal static void Load()
        {
            data = File.Exists(file) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(file)) : new Data();
        }
    }

    // Reads Resources/<path>.json beside the build: "m_Script" names the ScriptableObject type, every other property
    // a field of it.
    public static class Resources
    {
        internal static Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static Object Load(string path)
        {
            Object asset;
            if (cache.TryGetValue(path, out asset) && asset) return asset;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            using (JsonDocument json = JsonDocument.Parse(File.ReadAllText(file)))
            {
                string script = json.RootElement.GetProperty("m_Script").GetString();
                Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(script)).FirstOrDefault(t => t != null);
                asset = ScriptableObject.CreateInstance(type);
                asset.name = Path.GetFileName(path);
                foreach (JsonProperty p in json.RootElement.EnumerateObject())
                {
                    var f = Engine.Field(type, p.Name);
                    if (f != null) f.SetValue(asset, JsonSerializer.Deserialize(p.Value.GetRawText(), f.FieldType, options));
                }
            }
            return cache[path] = asset;
        }
    }

    public sealed class WWWForm
    {
        internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    // A real HTTP request in the background; a coroutine yielding it resumes once it is done.
    public sealed class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task task;
        string body = "", failure;

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            task = Send(form);
        }

        async Task Send(WWWForm form)
        {
            try
            {
                HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false);
                using (response)
                {
                    body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
        }

        public string url { get; private set; }
        public bool isDone { get { return task.IsCompleted; } }
        public string text { get { return isDone ? body : ""; } }
        public string error { get { return isDone ? failure : null; } }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    // Each event is one console line.
    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName) { return CustomEvent(customEventName, null); }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = eventData == null ? "" : " {" + string.Join(", ", eventData.Select(p => p.Key + ": " + p.Value)) + "}";
            Debug.Log("Analytics: " + customEventName + data);
            // This always returns Ok, whereas Unity can report other results such as
            // NotInitialized.
            return AnalyticsResult.Ok;
        }
    }
}
