// Stand-in for Unity: Time, Input (what the start injects), PlayerPrefs (kept in a file), Application, Debug,
// Resources (what the start registers), Screen, Cursor, QualitySettings, RenderSettings and SceneManager.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        static float s_DeltaTime, s_UnscaledDeltaTime;
        static bool s_InFixed;

        public static float time { get; private set; }
        public static float fixedTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        /// <summary>
        /// Equals `time` here; Unity counts from the last scene load.
        /// </summary>
        public static float timeSinceLevelLoad { get { return time; } }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_DeltaTime; } }
        /// <summary>
        /// Not smoothed here; Unity's value averages recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedUnscaledDeltaTime { get { return fixedDeltaTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }

        internal static void Reset()
        {
            time = fixedTime = unscaledTime = 0f;
            frameCount = 0;
            timeScale = 1f;
            s_DeltaTime = s_UnscaledDeltaTime = 0f;
        }

        internal static void BeginFrame(float real)
        {
            frameCount++;
            s_UnscaledDeltaTime = real;
            unscaledTime += real;
            // Moves only by each frame's real duration, so it holds still within a frame; Unity's
            // reads the clock at each call.
            realtimeSinceStartup += real;
            s_DeltaTime = Mathf.Min(real, maximumDeltaTime) * timeScale;
            time += s_DeltaTime;
        }

        internal static void BeginFixed() { s_InFixed = true; fixedTime += fixedDeltaTime; }

        internal static void EndFixed() { s_InFixed = false; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }

    // What a player does: the start and the tests set axes, buttons, keys, the mouse and touches; the game reads them.
    public static class Input
    {
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static readonly HashSet<string> s_Held = new HashSet<string>(), s_Down = new HashSet<string>(), s_Up = new HashSet<string>();
        static readonly HashSet<string> s_PendingDown = new HashSet<string>(), s_PendingUp = new HashSet<string>();
        static Touch[] s_Touches = new Touch[0];

        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }
        public static bool anyKey { get { return s_Held.Count > 0; } }
        public static bool anyKeyDown { get { return s_Down.Count > 0; } }
        public static bool multiTouchEnabled { get; set; }
        public static Touch[] touches { get { return s_Touches; } }
        public static int touchCount { get { return s_Touches.Length; } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }

        /// <summary>
        /// An axis that was never set reads 0; Unity throws an ArgumentException for an axis not
        /// defined in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) { float v; return s_Axes.TryGetValue(axisName, out v) ? v : 0f; }
        /// <summary>
        /// Gives the same value as GetAxis. Neither is smoothed here, whereas Unity's GetAxis
        /// smooths keyboard and joystick axes and GetAxisRaw does not.
        /// </summary>
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

        /// <summary>
        /// A button that was never set reads false; Unity throws for a button not defined in the
        /// Input Manager.
        /// </summary>
        public static bool GetButton(string buttonName) { return s_Held.Contains("button:" + buttonName); }
        public static bool GetButtonDown(string buttonName) { return s_Down.Contains("button:" + buttonName); }
        public static bool GetButtonUp(string buttonName) { return s_Up.Contains("button:" + buttonName); }

        public static bool GetKey(KeyCode key) { return s_Held.Contains(Name(key)); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(Name(key)); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(Name(key)); }
        /// <summary>
        /// A string matches the lower-cased KeyCode name, e.g. KeyCode.LeftShift is "leftshift".
        /// Unity's names differ ("left shift"), and Unity throws on an unknown name.
        /// </summary>
        public static bool GetKey(string name) { return s_Held.Contains(name.ToLowerInvariant()); }
        public static bool GetKeyDown(string name) { return s_Down.Contains(name.ToLowerInvariant()); }
        public static bool GetKeyUp(string name) { return s_Up.Contains(name.ToLowerInvariant()); }

        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        static string Name(KeyCode key) { return key.ToString().ToLowerInvariant(); }

        // ---- the stand-in's injection (not Unity's API) ----

        public static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }

        public static void SetKey(KeyCode key, bool down) { Set(Name(key), down); }

        public static void SetButton(string buttonName, bool down) { Set("button:" + buttonName, down); }

        public static void SetTouches(params Touch[] touches) { s_Touches = touches; }

        static void Set(string name, bool down)
        {
            if (down && !s_Held.Contains(name)) s_PendingDown.Add(name);
            if (!down && s_Held.Contains(name)) s_PendingUp.Add(name);
            if (down) s_Held.Add(name); else s_Held.Remove(name);
        }

        internal static void BeginFrame()
        {
            s_Down.Clear(); s_Up.Clear();
            s_Down.UnionWith(s_PendingDown); s_Up.UnionWith(s_PendingUp);
            s_PendingDown.Clear(); s_PendingUp.Clear();
        }

        internal static void Reset()
        {
            s_Axes.Clear(); s_Held.Clear(); s_Down.Clear(); s_Up.Clear(); s_PendingDown.Clear(); s_PendingUp.Clear();
            s_Touches = new Touch[0];
            mousePosition = Vector3.zero;
            acceleration = Vector3.zero;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Values;
        static string s_LoadedFrom;

        static Dictionary<string, string> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
                if (s_Values != null && s_LoadedFrom == file) return s_Values;
                s_Values = new Dictionary<string, string>();
                s_LoadedFrom = file;
                if (File.Exists(file))
                    foreach (string line in File.ReadAllLines(file))
                    {
                        int eq = line.IndexOf('=');
                        if (eq > 0) s_Values[line.Substring(0, eq)] = line.Substring(eq + 1);
                    }
                return s_Values;
            }
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { string v; return Values.TryGetValue(key, out v) && int.TryParse(v, NumberStyles.Any, CultureInfo.InvariantCulture, out int i) ? i : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { string v; return Values.TryGetValue(key, out v) && float.TryParse(v, NumberStyles.Any, CultureInfo.InvariantCulture, out float f) ? f : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); }
        // A null string is kept as "", as Unity does.
        public static void SetString(string key, string value) { Values[key] = (value ?? "").Replace("\n", " "); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            // Writes one key=value line per entry. SetString turns newlines into spaces so each
            // value stays on its own line; Unity keeps a string as it was set.
            File.WriteAllLines(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"), Values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public enum RuntimePlatform { WindowsPlayer = 2, LinuxPlayer = 13, Android = 11, IPhonePlayer = 8, WindowsEditor = 7, LinuxEditor = 16 }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        // The stand-in keeps PlayerPrefs and saved files here; the start and the tests may point it elsewhere.
        public static string persistentDataPath { get; set; } =
            Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "game-data");

        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return false; } }
        public static bool isEditor { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static int targetFrameRate { get; set; }
        public static string version { get { return "1.0"; } }
        public static bool quitRequested { get; private set; }

        /// <summary>
        /// Only sets the flag, for the start to read. Unity ends the player and writes PlayerPrefs
        /// to disk, which here happens only through PlayerPrefs.Save.
        /// </summary>
        public static void Quit() { quitRequested = true; }

        /// <summary>
        /// Only logs; Unity opens the URL in the browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

        internal static void Log(string message, string stack, LogType type)
        {
            logMessageReceived?.Invoke(message, stack, type);
        }

        internal static void ResetQuit() { quitRequested = false; }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return false; } }
        public static bool enabled { get; set; } = true;

        static void Write(object message, LogType type, string stack = "")
        {
            string text = message == null ? "Null" : message.ToString();
            Application.Log(text, stack, type);
            if (enabled) Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
        }

        public static void Log(object message) { Write(message, LogType.Log); }
        public static void Log(object message, Object context) { Write(message, LogType.Log); }
        public static void LogFormat(string format, params object[] args) { Write(string.Format(format, args), LogType.Log); }
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        public static void LogWarning(object message, Object context) { Write(message, LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }
        public static void LogError(object message, Object context) { Write(message, LogType.Error); }
        public static void LogException(Exception exception)
        {
            string stack = exception.StackTrace ?? "";
            string top = stack.Split('\n')[0].Trim();
            Write(exception.GetType().Name + ": " + exception.Message + " " + top, LogType.Exception, stack);
        }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        public static void Assert(bool condition) { if (!condition) Write("Assertion failed", LogType.Assert); }
        public static void Assert(bool condition, object message) { if (!condition) Write(message, LogType.Assert); }
        public static void DrawLine(Vector3 start, Vector3 end) { DrawLine(start, end, Color.white, 0f); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { DrawLine(start, end, color, 0f); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { Engine.DrawnLines.Add(new Engine.Line { start = start, end = end, color = color, until = Time.time + duration }); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { DrawLine(start, end, color, duration); }
        public static void DrawRay(Vector3 start, Vector3 dir) { DrawLine(start, start + dir, Color.white, 0f); }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { DrawLine(start, start + dir, color, 0f); }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { DrawLine(start, start + dir, color, duration); }
        public static void Break() { }
    }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace() { return Environment.StackTrace; }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this(new byte[0]) { }
        public TextAsset(string text) : this(System.Text.Encoding.UTF8.GetBytes(text)) { }
        public TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public byte[] bytes { get { return m_Bytes; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(m_Bytes); } }
    }

    // Holds what the start registers, as Unity holds what lies under Assets/**/Resources.
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go && !go.isAsset) Engine.MakePrefab(go);
            if (string.IsNullOrEmpty(asset.name)) asset.name = Path.GetFileName(path);
            s_Assets[path] = asset;
        }

        public static void Clear() { s_Assets.Clear(); }

        public static Object Load(string path) { Object o; return s_Assets.TryGetValue(path, out o) ? o : null; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object o = Load(path);
            if (o is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
            return o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null;
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            // Only keys under "path/" match, so a path naming one asset, e.g. "Enemies/Orc", gives
            // an empty array; Unity's LoadAll returns that asset.
            string prefix = path.TrimEnd('/') + "/";
            return s_Assets.Where(p => path.Length == 0 || p.Key.StartsWith(prefix)).OrderBy(p => p.Key)
                .Select(p => (T)Load(p.Key, typeof(T))).Where(o => o != null).ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        public static void UnloadAsset(Object assetToUnload) { }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get { return 96f; } }
        public static bool fullScreen { get; set; }
        public static int sleepTimeout { get; set; }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class QualitySettings
    {
        static int s_Level = 2;
        public static string[] names { get; set; } = { "Low", "Medium", "High" };
        public static int GetQualityLevel() { return s_Level; }
        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_Level = Mathf.Clamp(index, 0, names.Length - 1); }
        public static int vSyncCount { get; set; }
        public static float shadowDistance { get; set; } = 50f;
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static Color fogColor { get; set; }
        public static Color ambientLight { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded { get { return true; } }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static Scene s_Active = new Scene { name = "Game" };

        // The start knows the one scene it builds; a request for another is kept for it to read.
        public static string requestedScene { get; private set; }

        public static Scene GetActiveScene() { return s_Active; }

        /// <summary>
        /// Records the name and logs it, and nothing is loaded or destroyed; Unity loads the scene
        /// and, in Single mode, removes the current scene's objects. A build index is recorded as
        /// its digits, e.g. 2 as "2".
        /// </summary>
        public static void LoadScene(string sceneName) { requestedScene = sceneName; Debug.Log("LoadScene " + sceneName); }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex.ToString()); }

        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadScene(sceneName); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { LoadScene(sceneName); return new AsyncOperation(); }

        public static void SetActiveSceneName(string sceneName) { s_Active = new Scene { name = sceneName }; }
    }
}
