// Stand-in for the Unity engine: the player loop (lifecycle messages in Unity's order, coroutines, Invoke, Destroy at the end of the frame) and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// Unity smooths this value over recent frames, but this stub returns the current
        /// deltaTime.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal float resumeTime;
        internal bool done;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; stack.Push(routine); }
    }

    /// <summary>The host's side of the player loop: the start (player/) and the tests run frames through it.</summary>
    public static class PlayerLoop
    {
        /// <summary>Runs one frame of dt seconds of game time (scaled by Time.timeScale).</summary>
        public static void Frame(float dt = 1f / 30f) { Engine.Frame(dt); }
        /// <summary>Runs frames until seconds of game time have passed.</summary>
        public static void Run(float seconds, float dt = 1f / 30f)
        {
            float end = Time.time + seconds;
            while (Time.time < end - 1e-5f) Frame(Math.Min(dt, Math.Max(end - Time.time, 1e-4f) / Math.Max(Time.timeScale, 1e-4f)));
        }
        /// <summary>Destroys every object and loaded asset at once and resets time: a clean engine, as at a new launch.</summary>
        public static void Reset() { Engine.Reset(); Resources.Forget(); }
        /// <summary>A key pressed on the host: Input.GetKeyDown answers true for it during the next frame.</summary>
        public static void PressKey(KeyCode key) { Input.keysDown.Add(key); }
        /// <summary>Text typed on the host: it goes to the open TouchScreenKeyboard, which is then done, and to Input.inputString for the next frame.</summary>
        public static void Type(string text)
        {
            Input.typed += text;
            TouchScreenKeyboard k = TouchScreenKeyboard.current;
            if (k != null && k.active) { k.text = text; k.closing = true; }
        }
        /// <summary>Builds a scene's root objects by name; the host sets it, SceneManager.LoadScene calls it.</summary>
        public static Action<string> SceneBuilder;
        /// <summary>Loads a scene at once, as SceneManager.LoadScene does at the start of the next frame.</summary>
        public static void LoadScene(string name) { SceneManagement.SceneManager.LoadScene(name); SceneManagement.SceneManager.LoadPending(); }
        /// <summary>When true an exception in game code stops the host; when false it is logged and the frame goes on, as in Unity.</summary>
        public static bool RethrowExceptions { get { return Engine.RethrowExceptions; } set { Engine.RethrowExceptions = value; } }
        /// <summary>True once the game called Application.Quit.</summary>
        public static bool QuitRequested { get { return Application.quitRequested; } }
        /// <summary>Every live root object, in creation order.</summary>
        public static GameObject[] Roots { get { return Engine.gameObjects.Where(g => !g.destroyed && g.transform.parent == null).ToArray(); } }
    }

    internal static class Engine
    {
        internal const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> enabledCalled = new HashSet<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        static readonly List<(MonoBehaviour mb, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
        static float fixedAccumulator;

        internal static MethodInfo FindMessage(Type type, string name)
        {
            if (messageCache.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(Flags | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod);
            messageCache[(type, name)] = m;
            return m;
        }

        internal static bool CallMessage(object target, string name, object arg)
        {
            MethodInfo m = FindMessage(target.GetType(), name);
            if (m == null) return false;
            object[] args = m.GetParameters().Length == 1 ? new[] { arg } : null;
            try
            {
                object result = m.Invoke(target, args);
                if (result is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException);
                if (RethrowExceptions) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
            return true;
        }

        /// <summary>Exceptions from game code are logged as Unity logs them; tests set this to see them fail.</summary>
        internal static bool RethrowExceptions = true;

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                if (c.gameObject.activeInHierarchy) Activate(mb);
            }
        }

        static void Activate(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (awoken.Add(mb))
            {
                CallMessage(mb, "Awake", null);
                if (mb.destroyed) return;
                pendingStart.Add(mb);
            }
            if (mb.enabled && mb.gameObject.activeInHierarchy && enabledCalled.Add(mb)) CallMessage(mb, "OnEnable", null);
        }

        static void Deactivate(MonoBehaviour mb)
        {
            if (enabledCalled.Remove(mb)) CallMessage(mb, "OnDisable", null);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Activate(mb); else Deactivate(mb);
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            bool isActive = go.activeInHierarchy;
            if (wasActive == isActive) return;
            foreach (MonoBehaviour mb in Hierarchy(go).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray())
            {
                if (isActive && mb.gameObject.activeInHierarchy) Activate(mb);
                else if (!isActive)
                {
                    Deactivate(mb);
                    foreach (Coroutine c in coroutines.Where(c => c.owner == mb)) c.done = true;
                }
            }
        }

        internal static IEnumerable<GameObject> Hierarchy(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
                foreach (GameObject g in Hierarchy(child.gameObject)) yield return g;
        }

        internal static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null)) return;
            destroyQueue.Add((obj, Time.time + t));
        }

        /// <summary>
        /// Unity refuses to destroy a Transform and logs an error, but here a Transform takes its
        /// whole game object with it.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (GameObject g in Hierarchy(go).Reverse().ToArray())
                {
                    foreach (Component c in g.components.ToArray()) DestroyComponent(c);
                    g.destroyed = true;
                    gameObjects.Remove(g);
                }
                go.transform.DetachFromParent();
            }
            else if (obj is Transform) DestroyNow(((Transform)obj).gameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                Deactivate(mb);
                if (awoken.Contains(mb)) CallMessage(mb, "OnDestroy", null);
                awoken.Remove(mb);
                behaviours.Remove(mb);
                pendingStart.Remove(mb);
                foreach (Coroutine co in coroutines.Where(x => x.owner == mb)) co.done = true;
                invokes.RemoveAll(i => i.mb == mb);
            }
            c.destroyed = true;
        }

        static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (Runs(mb) && !pendingStart.Contains(mb)) CallMessage(mb, message, null);
        }

        static void RunStarts()
        {
            while (true)
            {
                // Unity never starts a behaviour that is destroyed before its Start.
                MonoBehaviour[] ready = pendingStart.Where(mb => Runs(mb) && !destroyQueue.Any(d => d.time <= Time.time + 1e-5f
                    && (d.obj == mb || d.obj is GameObject g && mb.transform.IsChildOf(g.transform)))).ToArray();
                if (ready.Length == 0) return;
                foreach (MonoBehaviour mb in ready)
                {
                    // One that an earlier Start turned off keeps its Start for when it runs again.
                    if (!Runs(mb)) continue;
                    pendingStart.Remove(mb);
                    CallMessage(mb, "Start", null);
                }
            }
        }

        internal static void Frame(float dt)
        {
            Time.unscaledDeltaTime = dt;
            float scaled = dt * Time.timeScale;
            SceneManagement.SceneManager.LoadPending();
            Canvas.PlaceCameraCanvases();
            RunStarts();
            fixedAccumulator += scaled;
            float frameStart = Time.time;
            // Unity caps how much game time one frame may advance by Time.maximumDeltaTime, which
            // limits the fixed steps, but this stub runs every step the frame's time owes.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.timeScale > 0f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Time.time += Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                ResumeCoroutines(c => c.waitingFor is WaitForFixedUpdate);
            }
            Time.time = frameStart + scaled;
            Time.deltaTime = scaled;
            RunStarts();
            Broadcast("Update");
            Animator.StepAll(scaled);
            ResumeCoroutines(c => c.waitingFor == null || (c.waitingFor is WaitForSeconds && Time.time >= c.resumeTime - 1e-5f) || (c.waitingFor is CustomYieldInstruction y && !y.keepWaiting) || (c.waitingFor is Coroutine w && w.done));
            foreach (var inv in invokes.Where(i => Time.time >= i.time - 1e-5f).ToArray())
            {
                invokes.Remove(inv);
                if (!inv.mb.destroyed) CallMessage(inv.mb, inv.method, null);
            }
            Broadcast("LateUpdate");
            ResumeCoroutines(c => c.waitingFor is WaitForEndOfFrame);
            ProcessDestroyQueue();
            Input.keysDown.Clear();
            Input.EndFrame();
            Input.typed = "";
            TouchScreenKeyboard.CloseIfDone();
        }

        // To every awake behaviour but those whose object is about to be destroyed.
        internal static void BroadcastAll(string message, object arg)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && awoken.Contains(mb) && !destroyQueue.Any(d => d.obj == mb || d.obj == mb.gameObject)) CallMessage(mb, message, arg);
        }

        internal static void ProcessDestroyQueue()
        {
            foreach (var d in destroyQueue.Where(d => Time.time >= d.time - 1e-5f).ToArray())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex)
                {
                    c.done = true;
                    Debug.LogException(ex);
                    if (RethrowExceptions) throw;
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
                c.waitingFor = y;
                if (y is WaitForSeconds w) c.resumeTime = Time.time + w.seconds;
                return;
            }
        }

        static void ResumeCoroutines(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && !c.owner.destroyed && ready(c)) Step(c);
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in coroutines) if (c.owner == owner && c.routine == routine) c.done = true;
        }
        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine) { if (routine != null) routine.done = true; }

        internal static void Invoke(MonoBehaviour mb, string method, float t) { invokes.Add((mb, method, Time.time + t)); }

        internal static void Reset()
        {
            foreach (GameObject go in gameObjects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            gameObjects.Clear(); behaviours.Clear(); awoken.Clear(); enabledCalled.Clear(); pendingStart.Clear();
            coroutines.Clear(); destroyQueue.Clear(); invokes.Clear();
            Physics.ClearContacts();
            fixedAccumulator = 0f;
            Application.quitRequested = false;
            SceneManagement.SceneManager.launched = false;
            TouchScreenKeyboard.current = null;
            Time.time = 0f; Time.deltaTime = 0f; Time.timeScale = 1f;
        }
    }
}
