// Stand-in for the Unity engine (the host, not rebuilt): logging, settings storage, input, the
// platform and the device calls. Device, page and Java bridge calls are only logged.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(CultureInfo.InvariantCulture, format, args));
        }

        public static void LogWarning(object message)
        {
            Log("Warning: " + message);
        }

        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            LogWarning(string.Format(CultureInfo.InvariantCulture, format, args));
        }

        public static void LogError(object message)
        {
            Log("Error: " + message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(CultureInfo.InvariantCulture, format, args));
        }
    }

    /// <summary>
    /// Kept in a JSON file that outlives the run; its path can be set, so tests use their own.
    /// </summary>
    public static class PlayerPrefs
    {
        private static string _path = System.IO.Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-stand-in", "PlayerPrefs.json");
        private static Dictionary<string, string> _values;

        public static string Path
        {
            get { return _path; }
            set { _path = value; Reload(); }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                    _values = File.Exists(_path)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(_path))
                        : new Dictionary<string, string>();
                return _values;
            }
        }

        public static string GetString(string key)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : string.Empty;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void Save()
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(_path)));
            File.WriteAllText(_path, JsonSerializer.Serialize(Values));
        }

        internal static void Reload()
        {
            _values = null;
        }
    }

    public static class Random
    {
        private static readonly System.Random _random = new System.Random();

        /// <summary>
        /// The int overload excludes max.
        /// </summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : _random.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + (float)_random.NextDouble() * (max - min);
        }
    }

    public static class Mathf
    {
        public static int Clamp(int value, int min, int max)
        {
            return value < min ? min : value > max ? max : value;
        }
    }

    public enum KeyCode { Space, Escape, Mouse0 }

    public static class Input
    {
        private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        public static bool GetKey(KeyCode key)
        {
            return _held.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return _up.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return _down.Contains(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return _up.Contains(KeyCode.Mouse0 + button);
        }

        /// <summary>
        /// Fed by the host: a press or release shows in GetKeyDown/GetKeyUp during the next frame.
        /// </summary>
        public static void SetKey(KeyCode key, bool held)
        {
            if (held && _held.Add(key))
                _down.Add(key);
            else if (!held && _held.Remove(key))
                _up.Add(key);
        }

        internal static void EndFrame()
        {
            _down.Clear();
            _up.Clear();
        }

        internal static void Reset()
        {
            _held.Clear();
            EndFrame();
            mousePosition = new Vector3();
        }
    }

    public enum RuntimePlatform { LinuxEditor, Android, WebGLPlayer }

    public static class Application
    {
        /// <summary>
        /// Settable in the stand-in, so the Android and WebGL bindings run here.
        /// </summary>
        public static RuntimePlatform platform { get; set; }

        /// <summary>
        /// Sets the flag that ends the frame loop even though the platform defaults to the editor,
        /// where Unity ignores Quit; PlayerPrefs are not saved here, unlike Unity, which writes
        /// them on quit.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("<application> Quit");
            Engine.QuitRequested = true;
        }

        /// <summary>
        /// Only logs the call, unlike a Unity WebGL build, which runs the named function in the
        /// page's JavaScript.
        /// </summary>
        public static void ExternalCall(string functionName, params object[] args)
        {
            Debug.LogFormat("<page> {0}({1})", functionName, string.Join(", ", args));
        }
    }

    public static class Handheld
    {
        /// <summary>
        /// Only logs, unlike Unity, which vibrates the device on handheld platforms.
        /// </summary>
        public static void Vibrate()
        {
            Debug.Log("<device> Vibrate");
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Always 0 here, unlike Unity, which gives the screen's DPI and 0 only when it cannot be
        /// read.
        /// </summary>
        public static float dpi { get { return 0f; } }
    }

    public class AndroidJavaObject
    {
        private readonly string _className;

        public AndroidJavaObject(string className, params object[] args)
        {
            _className = className;
            Debug.LogFormat("<java> new {0}({1})", className, string.Join(", ", args));
        }

        public void Call(string methodName, params object[] args)
        {
            Debug.LogFormat("<java> {0}.{1}({2})", _className, methodName, string.Join(", ", args));
        }

        /// <summary>
        /// Returns default(T) without calling anything, unlike Unity, which returns the Java
        /// method's result.
        /// </summary>
        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return default(T);
        }

        public override string ToString()
        {
            return _className;
        }
    }

    public static class AndroidJNI
    {
        public static int AttachCurrentThread()
        {
            return 0;
        }
    }
}
