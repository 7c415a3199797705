// Stand-in for the Unity engine: Debug, Gizmos, Application, PlayerPrefs, Screen, Input and TouchScreenKeyboard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// The context object is ignored here, whereas Unity uses it to highlight that object in
        /// the editor when the message is selected.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        /// <summary>
        /// This draws nothing, unlike Unity, which draws a wireframe box in the Scene view.
        /// </summary>
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// This is a fixed value, whereas Unity reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string bundleIdentifier { get { return "com.stand-in.game"; } }
        public static string persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-stand-in");
        /// <summary>
        /// Here this is a settable field fixed at the local network, whereas Unity's read-only
        /// property reports the device's current connection.
        /// </summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        internal static bool quitRequested;
        /// <summary>Asks the host to stop (PlayerLoop.QuitRequested).</summary>
        public static void Quit() { quitRequested = true; }
        /// <summary>The device's browser or store is the host's: the address is printed.</summary>
        public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }
    }

    /// <summary>Kept in a JSON file under Application.persistentDataPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;
        static string File { get { return System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null || loadedFrom != File)
                {
                    loadedFrom = File;
                    values = new Dictionary<string, object>();
                    if (System.IO.File.Exists(File))
                        foreach (var pair in System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, System.Text.Json.JsonElement>>(System.IO.File.ReadAllText(File)))
                            values[pair.Key] = pair.Value.ValueKind == System.Text.Json.JsonValueKind.String ? pair.Value.GetString()
                                : pair.Value.TryGetInt32(out int i) ? (object)i : pair.Value.GetSingle();
                }
                return values;
            }
        }
        static void Set(string key, object value)
        {
            Values[key] = value;
            System.IO.Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(File, System.Text.Json.JsonSerializer.Serialize(values));
        }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out object v) ? (v is float f ? f : v is int i ? i : defaultValue) : defaultValue; }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { Set(key, value); }
        public static void Save() { }
    }

    public static class Screen
    {
        /// <summary>
        /// These are plain fields fixed at 1280 by 720, whereas Unity's read-only properties give
        /// the real window or screen size.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27 }
    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    /// <summary>Keys and typed text come from the host (PlayerLoop.PressKey, PlayerLoop.Type) and last one frame; the mouse and
    /// the touches are the host's held pointers (the UI stand-in's PointerInput), a press counting as a button down for a frame.</summary>
    public static class Input
    {
        static readonly List<Touch> touches = new List<Touch>();
        static Vector2 pointer;
        static bool pressed;
        internal static void Press(int id, Vector2 position) { touches.Add(new Touch { fingerId = id, position = position }); pointer = position; pressed = true; }
        internal static void Move(int id, Vector2 position)
        {
            int i = touches.FindIndex(t => t.fingerId == id);
            Touch touch = touches[i];
            touch.deltaPosition += position - touch.position;
            touch.position = position;
            touches[i] = touch;
            pointer = position;
        }
        internal static void Release(int id) { touches.RemoveAll(t => t.fingerId == id); }
        internal static void EndFrame()
        {
            pressed = false;
            for (int i = 0; i < touches.Count; i++) touches[i] = new Touch { fingerId = touches[i].fingerId, position = touches[i].position };
        }
        internal static void Reset() { touches.Clear(); pressed = false; }
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static string typed = "";
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static string inputString { get { return typed; } }
        /// <summary>
        /// Only button 0 can be down here, while Unity also reports the right (1) and middle (2)
        /// buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && pressed; }
        public static Vector3 mousePosition { get { return pointer; } }
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
    }

    public enum TouchScreenKeyboardType { Default = 0, NamePhonePad = 6 }
    public class TouchScreenKeyboard
    {
        public string text;
        public bool active;
        public bool done;
        public bool wasCanceled;
        /// <summary>The keyboard that is open, which the host's typed text goes to.</summary>
        internal static TouchScreenKeyboard current;
        internal bool closing;
        // The typed text shows for one frame, then the keyboard is done, as when the child taps its done key.
        internal static void CloseIfDone()
        {
            if (current == null || !current.closing) return;
            current.done = true;
            current.active = false;
            current = null;
        }
        /// <summary>
        /// The keyboard type, autocorrection and multiline arguments are ignored here, whereas on
        /// Unity's devices they set the on-screen keyboard's layout and behaviour.
        /// </summary>
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline)
        {
            current = new TouchScreenKeyboard { text = text, active = true };
            return current;
        }
    }
}
