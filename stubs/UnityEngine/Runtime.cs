// Stand-in for Unity's run-time statics: Time (a fixed step a frame, repeatable), Application (the
// editor's play mode on Linux; persistentDataPath from the host; Quit ends the host; log callbacks),
// Debug (prints to the console and raises the log callbacks), PlayerPrefs (kept in a JSON file under
// persistentDataPath), a seedable Random, Input set by the host (keys and mouse buttons for one frame;
// the pointer, mouse button 0, also held down from frame to frame until the host lets go), and Screen
// (1920x1080). Input.mousePosition is the last point the host put the pointer at.
// Left out: everything these types have that the game does not call.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale = 1f;

        internal static void Reset()
        {
            time = 0f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * timeScale;
            time += deltaTime;
        }
    }

    public enum RuntimePlatform
    {
        LinuxEditor,
        Android,
        IPhonePlayer
    }

    public enum SystemLanguage
    {
        English
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxEditor; }
        }

        public static bool isEditor
        {
            get { return true; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        /// <summary>The project's version setting; the stand-in has no project settings.</summary>
        public static string version
        {
            get { return "1.0.0"; }
        }

        public static SystemLanguage systemLanguage
        {
            get { return SystemLanguage.English; }
        }

        public static string persistentDataPath
        {
            get
            {
                var path = Engine.Current.PersistentDataPath;
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit()
        {
            // This ends the host even in editor mode, unlike Unity, which ignores Application.Quit
            // in the Editor.
            Engine.Current.RequestQuit();
        }

        internal static bool HasLogListeners
        {
            get { return logMessageReceived != null || logMessageReceivedThreaded != null; }
        }

        internal static void CallLogCallbacks(string condition, string stackTrace, LogType type)
        {
            var threaded = logMessageReceivedThreaded;
            if (threaded != null) threaded(condition, stackTrace, type);
            if (Engine.Current.OnMainThread)
            {
                var handler = logMessageReceived;
                if (handler != null) handler(condition, stackTrace, type);
            }
            else
            {
                Engine.Current.RunOnMainThread(() =>
                {
                    var handler = logMessageReceived;
                    if (handler != null) handler(condition, stackTrace, type);
                });
            }
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild
        {
            get { return true; }
        }

        public static void Log(object message)
        {
            Write(LogType.Log, message);
        }

        public static void Log(object message, Object context)
        {
            // The context is ignored here; in Unity it ties the console message to that object in
            // the Editor.
            Write(LogType.Log, message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(LogType.Log, string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message);
        }

        public static void LogWarning(object message, Object context)
        {
            Write(LogType.Warning, message);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            Write(LogType.Warning, string.Format(format, args));
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message);
        }

        public static void LogError(object message, Object context)
        {
            Write(LogType.Error, message);
        }

        public static void LogException(Exception exception)
        {
            LogException(exception, null);
        }

        public static void LogException(Exception exception, Object context)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        private static void Write(LogType type, object message)
        {
            Write(type, message == null ? "Null" : message.ToString(), null);
        }

        private static void Write(LogType type, string condition, string stackTrace)
        {
            var writer = type == LogType.Log ? Console.Out : Console.Error;
            writer.WriteLine(condition);
            if (!Application.HasLogListeners) return;
            // Unity hands the callbacks the script stack of the call, with files and lines.
            if (stackTrace == null) stackTrace = new StackTrace(3, true).ToString();
            Application.CallLogCallbacks(condition, stackTrace, type);
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>The saved preferences of one engine, in one JSON file.</summary>
        internal sealed class Store
        {
            private readonly string path;
            private Dictionary<string, JsonElement> values;

            internal Store(string path)
            {
                this.path = path;
            }

            internal Dictionary<string, JsonElement> Values
            {
                get
                {
                    if (values == null)
                    {
                        values = File.Exists(path)
                            ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
                            : new Dictionary<string, JsonElement>();
                    }
                    return values;
                }
            }

            internal void Set(string key, object value)
            {
                Values[key] = JsonSerializer.SerializeToElement(value);
                // Every change is written to disk at once, unlike Unity, which keeps changes in
                // memory until PlayerPrefs.Save or a normal quit.
                Save();
            }

            internal void Save()
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, JsonSerializer.Serialize(Values));
            }
        }

        private static Dictionary<string, JsonElement> Values
        {
            get { return Engine.Current.prefs.Values; }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            JsonElement e;
            int v;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Engine.Current.prefs.Set(key, value);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Engine.Current.prefs.Set(key, value ?? "");
        }

        public static void DeleteKey(string key)
        {
            // Removing a key also writes the file at once, unlike Unity.
            if (Values.Remove(key)) Engine.Current.prefs.Save();
        }

        public static void Save()
        {
            Engine.Current.prefs.Save();
        }
    }

    public static class Random
    {
        /// <summary>
        /// Starts from seed 0, so every run draws the same numbers until InitState is called,
        /// unlike Unity, which seeds its generator from a varying value at startup.
        /// </summary>
        private static System.Random generator = new System.Random(0);

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        /// <summary>An int from min up to but not including max (min when max is not above it).</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : generator.Next(min, max);
        }

        /// <summary>A float from min to max, both included.</summary>
        public static float Range(float min, float max)
        {
            return min + (float)generator.NextDouble() * (max - min);
        }
    }

    public enum KeyCode
    {
        None,
        Escape,
        C,
        H,
        J,
        T,
        U,
        V,
        X
    }

    public static class Input
    {
        /// <summary>
        /// The keys and pointer the host sets: pressed for the next frame, released after it; or the
        /// pointer (button 0) held from the next frame on until it is let go.
        /// </summary>
        internal sealed class State
        {
            private readonly HashSet<KeyCode> pressedNext = new HashSet<KeyCode>();
            private readonly HashSet<int> buttonsNext = new HashSet<int>();
            private bool pointerHeldNext;
            private bool pointerHeld;
            internal readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
            internal readonly HashSet<int> buttonsDown = new HashSet<int>();
            internal readonly HashSet<int> buttonsHeld = new HashSet<int>();
            internal Vector3 mousePosition;

            internal void PressKey(KeyCode key)
            {
                pressedNext.Add(key);
            }

            internal void PressMouseButton(int button, Vector3 position)
            {
                buttonsNext.Add(button);
                mousePosition = position;
            }

            /// <summary>Button 0 goes down (or, when already held, moves) and stays down.</summary>
            internal void PressPointer(Vector3 position)
            {
                pointerHeldNext = true;
                mousePosition = position;
            }

            internal void ReleasePointer()
            {
                pointerHeldNext = false;
            }

            internal void BeginFrame()
            {
                down.UnionWith(pressedNext);
                pressedNext.Clear();
                buttonsDown.UnionWith(buttonsNext);
                buttonsHeld.UnionWith(buttonsNext);
                buttonsNext.Clear();
                if (pointerHeldNext)
                {
                    if (!pointerHeld) buttonsDown.Add(0);
                    buttonsHeld.Add(0);
                }
                pointerHeld = pointerHeldNext;
            }

            /// <summary>One-frame presses end; a held pointer stays held between frames (what the host does then sees it).</summary>
            internal void EndFrame()
            {
                down.Clear();
                buttonsDown.Clear();
                buttonsHeld.Clear();
                if (pointerHeld) buttonsHeld.Add(0);
            }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.Current.input.down.Contains(key);
        }

        public static bool GetKey(KeyCode key)
        {
            // This reads the same one-frame set as GetKeyDown, so a key counts as held only in the
            // frame it is pressed; in Unity GetKey stays true for every frame the key is held
            // down.
            return Engine.Current.input.down.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return Engine.Current.input.buttonsDown.Contains(button);
        }

        public static bool GetMouseButton(int button)
        {
            return Engine.Current.input.buttonsHeld.Contains(button);
        }

        public static Vector3 mousePosition
        {
            get { return Engine.Current.input.mousePosition; }
        }
    }

    public static class Screen
    {
        public static int width
        {
            get { return 1920; }
        }

        public static int height
        {
            get { return 1080; }
        }

        public static float dpi
        {
            // A fixed value, unlike Unity, which reports the device's DPI and gives 0 when it
            // cannot tell.
            get { return 96f; }
        }
    }
}
