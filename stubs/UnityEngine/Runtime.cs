// Plain stand-in for Unity's runtime services (Debug, Time, Application, PlayerPrefs, Screen,
// SystemInfo, QualitySettings, the inspector attributes, ScriptableObject, WWW), written for this
// project. PlayerPrefs live in memory; the host loads and saves them as a phone keeps them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's runtime services with in-memory state that the host sets and reads, such as
    /// Time, PlayerPrefs, opened URLs and the quit flag.
    /// </summary>
    public static class Debug
    {
        /// <summary>Host: set false to keep the game's log lines off standard output.</summary>
        public static bool Enabled = true;
        public static void Log(object message) { if (Enabled) Console.WriteLine(message); }
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Log("Warning: " + message);
        public static void LogError(object message) => Log("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception e) => EngineHost.LogException(e);
        /// <summary>
        /// Draws nothing here.
        /// </summary>
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
        public static void DrawRay(Vector3 a, Vector3 d, Color c) { }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; } = EngineHost.FrameTime;
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime => EngineHost.FrameTime;
        public static float fixedDeltaTime { get; set; } = EngineHost.FrameTime;
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad => time;
        public static int frameCount => EngineHost.Frame;
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float frame)
        {
            // deltaTime is the host's frame length times timeScale, not a measured frame time as
            // in Unity.
            deltaTime = frame * timeScale;
            time += deltaTime;
            unscaledTime += frame;
        }
        internal static void Reset() { time = 0; unscaledTime = 0; timeScale = 1f; deltaTime = EngineHost.FrameTime; }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>Host: the platform the game believes it runs on.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isEditor => false;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static string version => "1.0";
        public static string identifier => "com.example.marbles";
        public static string persistentDataPath => Path.Combine(Path.GetTempPath(), "marbles");
        /// <summary>
        /// Always reports a network here, unlike Unity, which reports the device's real state.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>Host: the URLs the game asked to open.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>Host: set by Quit; the host clears it for a fresh start.</summary>
        public static bool QuitRequested { get; set; }

        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("OpenURL: " + url); }
        public static void Quit() { QuitRequested = true; Debug.Log("Application.Quit"); }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static void DeleteKey(string key) => prefs.Remove(key);
        public static void DeleteAll() => prefs.Clear();
        /// <summary>
        /// Does nothing here; prefs reach disk only when the host calls SaveToFile, unlike Unity,
        /// which writes them out.
        /// </summary>
        public static void Save() { }
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetFloat(string key, float value) => prefs[key] = value;
        public static void SetString(string key, string value) => prefs[key] = value ?? "";
        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        /// <summary>Host: loads the prefs saved by SaveToFile (nothing when the file is missing).</summary>
        public static void LoadFromFile(string path)
        {
            prefs.Clear();
            if (!File.Exists(path)) return;
            var stored = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path));
            foreach (var pair in stored)
            {
                string kind = pair.Value[0], text = pair.Value[1];
                prefs[pair.Key] = kind == "i" ? int.Parse(text) : kind == "f" ? float.Parse(text, System.Globalization.CultureInfo.InvariantCulture) : (object)text;
            }
        }

        /// <summary>Host: writes every pref to a file.</summary>
        public static void SaveToFile(string path)
        {
            var stored = new Dictionary<string, string[]>();
            foreach (var pair in prefs)
                stored[pair.Key] = pair.Value switch
                {
                    int i => new[] { "i", i.ToString() },
                    float f => new[] { "f", f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) },
                    _ => new[] { "s", (string)pair.Value },
                };
            File.WriteAllText(path, JsonSerializer.Serialize(stored));
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class SystemInfo
    {
        /// <summary>Host: the device's id, used by the login.</summary>
        public static string deviceUniqueIdentifier { get; set; } = "local-device-0001";
        public static string deviceModel => "stand-in";
    }

    public static class QualitySettings { public static int vSyncCount { get; set; } }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int min, int max) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type type) { m_Type0 = type; }
    }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            EngineHost.ApplySerializerDefaults(so);
            so.name = type.Name;
            return so;
        }
    }

    public class WWW : IDisposable
    {
        public string url { get; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public byte[] bytes { get; private set; } = Array.Empty<byte>();
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        public WWW(string url)
        {
            this.url = url;
            // Unlike Unity's WWW, which downloads in the background, the constructor blocks until
            // the download ends or fails (five-second timeout), so isDone is already true when it
            // returns.
            try
            {
                using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
                bytes = client.GetByteArrayAsync(url).GetAwaiter().GetResult();
            }
            catch (Exception e) { error = e.Message; }
            isDone = true;
        }

        public void LoadImageIntoTexture(Texture2D target) => target.LoadImage(bytes);

        public void Dispose() { }
    }
}
