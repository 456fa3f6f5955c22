// Stand-in for Unity's player services: Time, Input, Screen, Application, PlayerPrefs (a string
// dictionary kept in a file the host names), Debug, LayerMask, Gizmos and WWW (no network here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        static float frameDelta = 1f / 60f;
        internal static bool inFixed;
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : frameDelta; } }
        /// <summary>
        /// Returns the raw frame delta with no smoothing, whereas Unity averages it over recent
        /// frames.
        /// </summary>
        public static float smoothDeltaTime { get { return frameDelta; } }
        /// <summary>
        /// Fixed at 0.02 with no setter, whereas in Unity this interval can be set and 0.02 is only
        /// its default.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        internal static void BeginFrame(float dt) { frameDelta = dt; time += dt; realtimeSinceStartup += dt; }
        internal static void Reset() { time = 0; realtimeSinceStartup = 0; frameDelta = 1f / 60f; inFixed = false; }
    }

    public enum KeyCode { None = 0, Escape = 27, Space = 32, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    /// <summary>The host sets a mouse-button-down, touches and keys for exactly one frame.</summary>
    public static class Input
    {
        static readonly HashSet<int> buttons = new HashSet<int>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly List<Touch> touches = new List<Touch>();
        public static void SetMouseButtonDown(int button) { buttons.Add(button); }
        public static void SetKeyDown(KeyCode key) { keys.Add(key); }
        public static void AddTouch(Touch t) { touches.Add(t); }
        internal static void Clear()
        {
            buttons.Clear(); keys.Clear(); touches.Clear();
            if (EventSystems.EventSystem.current != null) EventSystems.EventSystem.current.currentSelectedGameObject = null;
        }
        public static bool GetMouseButtonDown(int button) { return buttons.Contains(button); }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public enum RuntimePlatform { WindowsEditor = 7, Android = 11 }

    public static class Application
    {
        /// <summary>
        /// Always reports Android, even on the host machine, whereas Unity reports the platform the
        /// player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        /// <summary>
        /// Always true, whereas Unity gives false while the editor is not in play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate = -1;
        /// <summary>The folder holding Resources/: the program's own folder, where the build copies it.</summary>
        public static string dataPath = AppContext.BaseDirectory;
        public static string loadedLevelName { get; internal set; }
        public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.LoadLevelAsync(levelName); }
    }

    /// <summary>PlayerPrefs: strings by key, read from and saved to the file the host names.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        public static string FilePath;

        public static void LoadFrom(string path)
        {
            FilePath = path;
            values.Clear();
            if (path != null && File.Exists(path))
                foreach (KeyValuePair<string, string> kv in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)))
                    values[kv.Key] = kv.Value;
        }
        internal static void Clear() { values.Clear(); FilePath = null; }
        public static IDictionary<string, string> All { get { return values; } }
        public static string GetString(string key, string defaultValue)
        {
            string v;
            return values.TryGetValue(key, out v) ? v : defaultValue;
        }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void Save()
        {
            // Nothing is written unless a file was named through LoadFrom, whereas Unity always
            // persists to its own store.
            if (FilePath == null) return;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
        }
    }

    public static class Debug
    {
        public static readonly List<string> Errors = new List<string>();
        public static void Log(object message) { if (Engine.Verbose) Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { if (Engine.Verbose) Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message)
        {
            Errors.Add(message + "");
            if (Engine.Verbose) Console.Error.WriteLine("Error: " + message);
        }
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
    }

    /// <summary>Editor scene-view drawing: nothing is drawn; the last line is kept.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static int linesDrawn;
        public static void DrawLine(Vector3 from, Vector3 to) { linesDrawn++; }
    }

    /// <summary>No network here: every request ends at once with an empty text.</summary>
    public sealed class WWW : IDisposable
    {
        public readonly string url;
        public WWW(string url) { this.url = url; }
        public string text { get { return ""; } }
        public void Dispose() { }
    }
}
