// Stand-ins for UnityEngine's static services: Time (a fixed frame step), Application (scene
// loading through World, OpenURL prints, CaptureScreenshot writes a blank image), PlayerPrefs
// (one JSON file), Resources (what the host registered), Debug (standard output), Screen, GUI.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, LinuxPlayer, IPhonePlayer, Android }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale = 1f;

        internal static void Reset()
        {
            deltaTime = time = realtimeSinceStartup = 0f;
            timeScale = 1f;
        }

        internal static void Advance(float step)
        {
            // Real time grows by the fixed step rather than by the wall clock as in Unity, so it
            // stays in step with the simulated frames.
            realtimeSinceStartup += step;
            deltaTime = step * timeScale;
            time += deltaTime;
        }
    }

    public static class Application
    {
        // Set by the host (--platform); desktop by default.
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static string loadedLevelName { get; internal set; }
        public static int loadedLevel { get; internal set; }

        internal static void Reset()
        {
            loadedLevelName = null;
            loadedLevel = -1;
        }

        public static void LoadLevel(string name) { World.RequestLoad(name, null); }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            World.RequestLoad(name, op);
            return op;
        }

        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

        // No renderer: writes a blank 1x1 PNG as the screenshot.
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(filename, Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg=="));
            Console.WriteLine("CaptureScreenshot: " + filename);
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> _values = new Dictionary<string, object>();
        static string _path;

        // Host-facing: the file the prefs live in; what it holds is read at once.
        public static void Open(string path)
        {
            _path = path;
            _values = new Dictionary<string, object>();
            if (!File.Exists(path)) return;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                {
                    if (p.Value.ValueKind == JsonValueKind.String) _values[p.Name] = p.Value.GetString();
                    else _values[p.Name] = p.Value.GetInt32();
                }
        }

        public static IEnumerable<KeyValuePair<string, object>> All { get { return _values.OrderBy(p => p.Key, StringComparer.Ordinal); } }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return _values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static bool HasKey(string key) { return _values.ContainsKey(key); }
        /// <summary>
        /// Each set rewrites the whole file at once. Unity keeps changes in memory until Save is
        /// called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { _values[key] = value; Save(); }
        public static void SetString(string key, string value) { _values[key] = value; Save(); }
        public static void DeleteAll() { _values.Clear(); Save(); }

        public static void Save()
        {
            if (_path == null) return;
            using (FileStream f = File.Create(_path))
            using (Utf8JsonWriter w = new Utf8JsonWriter(f, new JsonWriterOptions { Indented = true }))
            {
                w.WriteStartObject();
                foreach (KeyValuePair<string, object> p in All)
                {
                    if (p.Value is int) w.WriteNumber(p.Key, (int)p.Value);
                    else w.WriteString(p.Key, (string)p.Value);
                }
                w.WriteEndObject();
            }
        }
    }

    public static class Resources
    {
        public static Object Load(string path) { return World.LoadResource(path); }

        /// <summary>
        /// Unloads nothing and returns an operation that is already done. Unity frees unreferenced
        /// assets asynchronously.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { _done = true }; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed size whatever the window, where Unity reports the current screen or window
        /// resolution.
        /// </summary>
        public static int width { get { return 640; } }
        public static int height { get { return 960; } }
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum EventType { MouseDown, MouseUp, MouseDrag, KeyDown, KeyUp, Repaint, Layout }

    public class Event
    {
        public EventType type = EventType.Repaint;
        public static Event current = new Event();
    }

    public static class GUIUtility
    {
        // No GUI matrix: GUI points are screen points.
        public static Vector2 ScreenToGUIPoint(Vector2 screenPoint) { return screenPoint; }
    }

    public static class GUI
    {
        static string _pending, _pressed, _nextName, _focused;
        static readonly List<string> _drawing = new List<string>();

        // What the last OnGUI pass drew, a line a control (the host's `look`).
        public static List<string> Drawn { get; private set; } = new List<string>();

        // Host-facing: the button with this label is pressed in the next frame, or the text field of
        // that control name takes the keyboard focus (until the next mouse press or Press).
        public static void Press(string label)
        {
            _pending = label;
            _focused = null;
        }

        internal static void Reset()
        {
            _pending = _pressed = _nextName = _focused = null;
            Drawn = new List<string>();
        }

        internal static void BeginFrame()
        {
            _pressed = _pending;
            _pending = null;
            if (Input.GetMouseButtonDown(0)) _focused = null;
            _drawing.Clear();
        }

        internal static void EndFrame()
        {
            Drawn = new List<string>(_drawing);
            _pressed = null;
        }

        public static bool Button(Rect position, string text)
        {
            _drawing.Add("[button] " + text);
            return text == _pressed;
        }

        public static string TextField(Rect position, string text)
        {
            if (_nextName != null && _nextName == _pressed) _focused = _nextName;
            bool focused = _nextName != null && _nextName == _focused;
            _drawing.Add("[text field" + (_nextName != null ? " " + _nextName : "") + (focused ? " (focused)" : "") + "] " + text);
            _nextName = null;
            // Returns the text unchanged because typing never edits it, unlike Unity, whose field
            // returns what the user typed.
            return text;
        }

        public static void SetNextControlName(string name) { _nextName = name; }

        public static string GetNameOfFocusedControl() { return _focused ?? ""; }
    }
}
