// Stands in for the Unity engine's runtime classes: Time, Input, Application, Screen, SystemInfo,
// PlayerPrefs (in memory, or kept in the host's folder), Debug (printed), Resources (registered assets, else blank placeholders).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return (float)Engine.time; } }
        public static float deltaTime { get { return Engine.deltaTime; } }
        /// <summary>
        /// The level-load and real-time clocks read the same engine time as Time.time here, whereas
        /// in Unity the first restarts at each scene load and the second runs on regardless of time
        /// scale.
        /// </summary>
        public static float timeSinceLevelLoad { get { return (float)Engine.time; } }
        public static float realtimeSinceStartup { get { return (float)Engine.time; } }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static readonly List<KeyCode> pendingKeys = new List<KeyCode>();
        internal static readonly List<Touch> pendingTouches = new List<Touch>();
        static readonly List<KeyCode> keys = new List<KeyCode>();
        static Touch[] frameTouches = new Touch[0];

        internal static void BeginFrame()
        {
            keys.Clear(); keys.AddRange(pendingKeys); pendingKeys.Clear();
            frameTouches = pendingTouches.ToArray(); pendingTouches.Clear();
        }

        internal static void EndFrame() { keys.Clear(); frameTouches = new Touch[0]; }

        internal static void Clear() { pendingKeys.Clear(); pendingTouches.Clear(); EndFrame(); }

        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

        public static int touchCount { get { return frameTouches.Length; } }

        public static Touch[] touches { get { return (Touch[])frameTouches.Clone(); } }

        public static Vector3 mousePosition
        {
            get { return frameTouches.Length > 0 ? (Vector3)frameTouches[0].position : Vector3.zero; }
        }
    }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        internal static string dataPath;

        /// <summary>
        /// Always Android here, unlike Unity, which reports the running platform.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static int targetFrameRate { get; set; }

        // the folder the host keeps the saved data in (Host.SaveIn), else a directory of this process's own under the temporary folder
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Path.Combine(Path.GetTempPath(), "memeda-" + System.Diagnostics.Process.GetCurrentProcess().Id);
                    Directory.CreateDirectory(dataPath);
                }
                return dataPath;
            }
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Host.QuitRequested = true;
            Engine.SendToAll("OnApplicationQuit", null);
        }

        /// <summary>
        /// Only logs the address; Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }

        // the screen is blank here: a blank picture of the screen's size
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
            File.WriteAllBytes(path, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 720 by 1280 screen, where Unity reports the actual display.
        /// </summary>
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
        public static int sleepTimeout { get; set; }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed string here, where Unity gives an identifier of the device.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return "memeda-test-device-0001"; } }
    }

    // in memory; with a file (Host.SaveIn), read from it and written to it as each value is set, a line a value
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        internal static void Keep(string path)
        {
            lock (values)
            {
                file = path;
                if (path == null || !File.Exists(path)) return;
                foreach (string line in File.ReadAllLines(path))
                {
                    string[] p = line.Split('\t');
                    string v = Uri.UnescapeDataString(p[2]);
                    values[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(v) : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                }
            }
        }

        static void Write()
        {
            if (file == null) return;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> kv in values)
                lines.Add((kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t"
                    + Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
            File.WriteAllLines(file, lines);
        }

        static T Get<T>(string key, T defaultValue)
        {
            lock (values) { object v; return values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue; }
        }

        static void Set(string key, object value) { lock (values) { values[key] = value; Write(); } }

        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static bool HasKey(string key) { lock (values) return values.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (values) { values.Remove(key); Write(); } }
        public static void DeleteAll() { lock (values) { values.Clear(); Write(); } }
        public static void Save() { }
    }

    public static class Debug
    {
        static void Print(string level, object message, bool always)
        {
            if (always || !Host.Quiet) Console.WriteLine(level + (message == null ? "Null" : Convert.ToString(message, CultureInfo.InvariantCulture)));
        }

        public static void Log(object message) { Print("", message, false); }
        public static void Log(object message, Object context) { Print("", message, false); }
        public static void LogWarning(object message) { Print("Warning: ", message, false); }
        public static void LogWarning(object message, Object context) { Print("Warning: ", message, false); }
        public static void LogError(object message) { Print("Error: ", message, true); }
        public static void LogError(object message, Object context) { Print("Error: ", message, true); }
        /// <summary>
        /// Does nothing here; in the Unity editor it pauses play.
        /// </summary>
        public static void Break() { }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        // what the host registered, else a blank placeholder kept under the path (a prefab for GameObject)
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object found;
            if (registered.TryGetValue(path, out found) && found) return systemTypeInstance.IsInstanceOfType(found) ? found : null;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            Type t = systemTypeInstance == typeof(Object) ? typeof(GameObject) : systemTypeInstance == typeof(Texture) ? typeof(Texture2D) : systemTypeInstance;
            if (t == typeof(GameObject)) found = Engine.NewPlaceholder(name, null);
            else if (typeof(Component).IsAssignableFrom(t)) found = Engine.NewPlaceholder(name, null).GetComponent(t);
            else if (!t.IsAbstract) { found = (Object)Activator.CreateInstance(t, true); found.name = name; }
            else return null;
            registered[path] = found;
            return found;
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public struct LayerMask
    {
        /// <summary>
        /// Only the UI and Default names are known; Unity looks the name up among the project's
        /// layers, also giving -1 for unknown ones.
        /// </summary>
        public static int NameToLayer(string layerName) { return layerName == "UI" ? 5 : layerName == "Default" ? 0 : -1; }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max) { lock (random) return max <= min ? min : random.Next(min, max); }

        /// <summary>
        /// NextDouble is below 1, so max is never returned, unlike Unity's float Range, which
        /// includes max.
        /// </summary>
        public static float Range(float min, float max) { lock (random) return min + (float)random.NextDouble() * (max - min); }

    }
}

namespace UnityEngine.SceneManagement
{
    // the scene is the host's: the scripts only name this namespace
    public static class SceneManager { }
}
