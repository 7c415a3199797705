// Stand-in for the Unity engine: SceneManagement, the legacy WWW networking and Analytics.
using System;
using System.Collections.Generic;
using System.Linq;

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
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    /// <summary>
    /// The legacy request over HTTP: GET, or POST of a form, with redirects not followed. The frame that checks keepWaiting waits
    /// for the answer, so a run goes the same way each time. As in Unity, error is null on success and "404 Not Found" for an error
    /// status, and responseHeaders have upper-case names with the status line under STATUS. The host setting redirectTo
    /// (e.g. "http://127.0.0.1:8080") sends every request to that address with the URL's path; with no network
    /// (Application.internetReachability) a request fails at once.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public static string redirectTo;
        static readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient(
            new System.Net.Http.HttpClientHandler { AllowAutoRedirect = false }) { Timeout = TimeSpan.FromSeconds(10) };
        readonly System.Threading.Tasks.Task<Tuple<System.Net.Http.HttpResponseMessage, byte[]>> request;
        byte[] body;

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable) { Fail("Cannot resolve destination host"); return; }
            Uri uri = new Uri(url);
            if (redirectTo != null) uri = new Uri(new Uri(redirectTo), uri.PathAndQuery);
            System.Net.Http.HttpRequestMessage message = new System.Net.Http.HttpRequestMessage(form == null ? System.Net.Http.HttpMethod.Get : System.Net.Http.HttpMethod.Post, uri);
            if (form != null) message.Content = new System.Net.Http.FormUrlEncodedContent(form.fields);
            request = System.Threading.Tasks.Task.Run(async () =>
            {
                System.Net.Http.HttpResponseMessage response = await client.SendAsync(message);
                return Tuple.Create(response, await response.Content.ReadAsByteArrayAsync());
            });
        }

        void Fail(string message) { errorText = message; headers = new Dictionary<string, string>(); body = new byte[0]; }

        void Finish()
        {
            if (body != null) return;
            try
            {
                Tuple<System.Net.Http.HttpResponseMessage, byte[]> answer = request.GetAwaiter().GetResult();
                System.Net.Http.HttpResponseMessage response = answer.Item1;
                body = answer.Item2;
                headers = new Dictionary<string, string>();
                foreach (var header in response.Headers.Concat(response.Content.Headers))
                    headers[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
                int code = (int)response.StatusCode;
                headers["STATUS"] = "HTTP/" + response.Version.ToString(2) + " " + code + " " + response.ReasonPhrase;
                if (code >= 400) errorText = code + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                Fail(e is System.Threading.Tasks.TaskCanceledException ? "Request timeout" : e.GetBaseException().Message);
            }
        }

        public override bool keepWaiting { get { Finish(); return false; } }
        string errorText;
        Dictionary<string, string> headers;
        public string error { get { Finish(); return errorText; } }
        public string text { get { Finish(); return System.Text.Encoding.UTF8.GetString(body); } }
        public Texture2D texture { get { Finish(); Texture2D t = new Texture2D(2, 2); t.LoadImage(body); return t; } }
        public Dictionary<string, string> responseHeaders { get { Finish(); return headers; } }
        /// <summary>Lets go of the answer.</summary>
        public void Dispose() { if (request != null && request.IsCompletedSuccessfully) request.Result.Item1.Dispose(); }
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
        /// <summary>
        /// Unlike Unity's Analytics, which sends the event to the Analytics service and can return
        /// a failure result, this stub only writes the event name and its key=value pairs to the
        /// console and always returns Ok.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            List<string> fields = new List<string>();
            if (eventData != null) foreach (KeyValuePair<string, object> pair in eventData) fields.Add(pair.Key + "=" + pair.Value);
            Console.WriteLine("[Analytics] " + customEventName + " " + string.Join(", ", fields));
            return AnalyticsResult.Ok;
        }
    }
}
