// Stand-in for the Unity engine (UnityEngine): application, time, input, player prefs, log, camera, loading.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { None, Escape }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
        Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
    }

    public static class Application
    {
        internal static bool _quit;

        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; } = "";
        /// <summary>The device's language, set by the host.</summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// <summary>
        /// Starts at 0 here; Unity's default is -1, which means the platform's default frame rate.
        /// </summary>
        public static int targetFrameRate { get; set; }
        public static bool isQuitting { get { return _quit; } }

        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadLevel(int index) { Engine._pendingLoad = index; }

        public static AsyncOperation LoadLevelAsync(int index)
        {
            Engine._pendingAsync = new AsyncOperation { _scene = index };
            return Engine._pendingAsync;
        }

        /// <summary>
        /// Only logs and raises the flag; Unity's Quit shuts the player down.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); _quit = true; }
        /// <summary>
        /// Only logs the address; Unity opens it in the browser or the application that handles it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
    }

    public class AsyncOperation
    {
        internal int _scene;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    /// <summary>No network here: a request completes at once with no error.</summary>
    public class WWW : AsyncOperation
    {
        public WWW(string url) { isDone = true; progress = 1; }
        public string error { get { return null; } }
        public void Dispose() { }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    /// <summary>Set by the host: a key down for one frame, mouse button 0 down, held and up, the pointer.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
        internal static bool _mouseDown, _mouseHeld, _mouseUp;

        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKeyDown(KeyCode key) { return _keysDown.Contains(key); }
        public static bool GetMouseButton(int button) { return button == 0 && _mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && _mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && _mouseUp; }

        public static void PressKey(KeyCode key) { _keysDown.Add(key); }
        public static void Touch(Vector3 point) { mousePosition = point; _mouseDown = true; _mouseHeld = true; }
        public static void Move(Vector3 point) { mousePosition = point; }
        public static void Release() { _mouseHeld = false; _mouseUp = true; }

        internal static void EndFrame() { _keysDown.Clear(); _mouseDown = false; _mouseUp = false; }
    }

    /// <summary>Ints kept in a file whose path the host sets; Save writes it.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> _values = new Dictionary<string, int>();
        static string _path;

        public static string FilePath
        {
            get { return _path; }
            set
            {
                _path = value;
                _values.Clear();
                if (value == null || !File.Exists(value)) return;
                foreach (string line in File.ReadAllLines(value))
                {
                    int split = line.LastIndexOf('=');
                    if (split > 0 && int.TryParse(line.Substring(split + 1), out int number)) _values[line.Substring(0, split)] = number;
                }
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { return _values.TryGetValue(key, out int v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { _values[key] = value; }
        public static void DeleteAll() { _values.Clear(); }

        public static void Save()
        {
            if (_path != null) File.WriteAllLines(_path, _values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    /// <summary>Maps screen to world one to one.</summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// Returns the first active Camera found, with no tag check; Unity's Camera.main is the
        /// first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return FindObjectOfType<Camera>(); } }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public static class Random
    {
        static readonly System.Random _random = new System.Random();

        /// <summary>The maximum is excluded.</summary>
        public static int Range(int min, int max) { return max <= min ? min : _random.Next(min, max); }
    }

    public static class Mathf
    {
        public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
        public static float Abs(float value) { return Math.Abs(value); }

        public static float PingPong(float t, float length)
        {
            if (length <= 0) return 0;
            float cycle = t % (length * 2);
            if (cycle < 0) cycle += length * 2;
            return length - Math.Abs(cycle - length);
        }
    }
}
