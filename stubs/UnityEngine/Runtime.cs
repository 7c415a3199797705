// Stand-in for the Unity engine: Debug, Application, PlayerPrefs, Screen, Input, TouchScreenKeyboard and Resources.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }
        public static void Log(object message) { Console.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string bundleIdentifier { get { return identifier; } }
        public static string identifier = "com.stand-in.game";
        public static string persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-stand-in");
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static void Quit() { throw new NotImplementedException("Application.Quit: the start's quit, issue 3"); }
        public static void OpenURL(string url) { throw new NotImplementedException("Application.OpenURL: issue 11"); }
    }

    public static class PlayerPrefs
    {
        public static int GetInt(string key, int defaultValue = 0) { throw new NotImplementedException("PlayerPrefs: issue 3"); }
        public static void SetInt(string key, int value) { throw new NotImplementedException("PlayerPrefs: issue 3"); }
        public static float GetFloat(string key, float defaultValue = 0f) { throw new NotImplementedException("PlayerPrefs: issue 3"); }
        public static void SetFloat(string key, float value) { throw new NotImplementedException("PlayerPrefs: issue 3"); }
        public static string GetString(string key, string defaultValue = "") { throw new NotImplementedException("PlayerPrefs: issue 3"); }
        public static void SetString(string key, string value) { throw new NotImplementedException("PlayerPrefs: issue 3"); }
        public static bool HasKey(string key) { throw new NotImplementedException("PlayerPrefs: issue 3"); }
        public static void DeleteKey(string key) { throw new NotImplementedException("PlayerPrefs: issue 3"); }
        public static void Save() { throw new NotImplementedException("PlayerPrefs: issue 3"); }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { throw new NotImplementedException("Input: issue 3"); }
        public static bool GetKey(KeyCode key) { throw new NotImplementedException("Input: issue 3"); }
        public static bool GetMouseButtonDown(int button) { throw new NotImplementedException("Input: issue 3"); }
        public static bool GetMouseButton(int button) { throw new NotImplementedException("Input: issue 3"); }
        public static Vector3 mousePosition { get { throw new NotImplementedException("Input: issue 3"); } }
        public static string inputString { get { throw new NotImplementedException("Input: issue 3"); } }
        public static int touchCount { get { throw new NotImplementedException("Input: issue 12"); } }
        public static Touch GetTouch(int index) { throw new NotImplementedException("Input: issue 12"); }
    }

    public enum TouchScreenKeyboardType { Default = 0, NamePhonePad = 6 }
    public class TouchScreenKeyboard
    {
        public string text;
        public bool active;
        public bool done;
        public bool wasCanceled;
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline)
        {
            throw new NotImplementedException("TouchScreenKeyboard: issue 3");
        }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance) { throw new NotImplementedException("Resources.Load: issue 3"); }
        public static void UnloadUnusedAssets() { }
    }
}
