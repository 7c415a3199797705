// Stand-in for the Unity engine: SceneManagement, the legacy WWW networking and Analytics (their behaviour comes with the issues that use them).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>Loading a scene destroys the roots not kept by DontDestroyOnLoad, asks the host (PlayerLoop.SceneBuilder) to build
    /// the new scene and sends OnLevelWasLoaded; as in Unity, LoadScene takes effect at the start of the next frame.</summary>
    public static class SceneManager
    {
        static readonly List<string> loadedNames = new List<string>();
        static Scene active;
        static string pending;
        internal static bool launched;
        public static Scene GetActiveScene() { return active; }
        public static void LoadScene(string sceneName) { pending = sceneName; }

        internal static void LoadPending()
        {
            if (pending == null) return;
            string name = pending;
            pending = null;
            foreach (GameObject root in PlayerLoop.Roots)
                if (!root.keepOnLoad) Engine.DestroyNow(root);
            if (!loadedNames.Contains(name)) loadedNames.Add(name);
            active = new Scene { name = name };
            if (PlayerLoop.SceneBuilder == null) throw new InvalidOperationException("No host builds scene " + name);
            PlayerLoop.SceneBuilder(name);
            // As in Unity, the first scene of a launch gets no OnLevelWasLoaded.
            if (launched) Engine.BroadcastAll("OnLevelWasLoaded", loadedNames.IndexOf(name));
            launched = true;
        }
    }
}

namespace UnityEngine
{
    public class WWWForm
    {
        public void AddField(string fieldName, string value) { throw new NotImplementedException("WWWForm: issue 11"); }
    }

    public class WWW : CustomYieldInstruction
    {
        public WWW(string url) { throw new NotImplementedException("WWW: issue 11"); }
        public WWW(string url, WWWForm form) { throw new NotImplementedException("WWW: issue 11"); }
        public override bool keepWaiting { get { return false; } }
        public string error { get; private set; }
        public string text { get; private set; }
        public Texture2D texture { get; private set; }
        public Dictionary<string, string> responseHeaders { get; private set; }
    }
}

namespace UnityEngine.Networking
{
    /// <summary>Only the namespace is used by the scripts (a using directive).</summary>
    public static class UnityWebRequest { }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            List<string> fields = new List<string>();
            if (eventData != null) foreach (KeyValuePair<string, object> pair in eventData) fields.Add(pair.Key + "=" + pair.Value);
            Console.WriteLine("[Analytics] " + customEventName + " " + string.Join(", ", fields));
            return AnalyticsResult.Ok;
        }
    }
}
