// Stand-in for the Unity engine: cameras, canvases, renderers, materials, textures, sprites, meshes, particle systems and the Animator.
// No pixels are drawn: these keep their values; cameras project, and the Animator plays the states a scene gives it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum DepthTextureMode { None = 0, Depth = 1 }
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public DepthTextureMode depthTextureMode;
        public RenderTexture targetTexture;
        /// <summary>Draws nothing: the stand-in has no renderer.</summary>
        public void Render() { }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); } }
        // Half the view's height in world units at distance z along the view.
        float HalfHeight(float z) { return orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f) * z; }

        /// <summary>Screen pixels (x, y) and a distance z along the view to a world point.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = HalfHeight(position.z) / (pixelHeight / 2f);
            Transform t = transform;
            return t.position + t.forward * position.z + t.right * ((position.x - pixelWidth / 2f) * unitsPerPixel) + t.up * ((position.y - pixelHeight / 2f) * unitsPerPixel);
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 v = position - t.position;
            float z = Vector3.Dot(v, t.forward);
            float pixelsPerUnit = (pixelHeight / 2f) / HalfHeight(z);
            return new Vector3(pixelWidth / 2f + Vector3.Dot(v, t.right) * pixelsPerUnit, pixelHeight / 2f + Vector3.Dot(v, t.up) * pixelsPerUnit, z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position) { return ScreenToWorldPoint(new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z)); }
        public Ray ScreenPointToRay(Vector3 position)
        {
            if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), transform.forward);
            return new Ray(transform.position, ScreenToWorldPoint(new Vector3(position.x, position.y, 1f)) - transform.position);
        }
    }

    /// <summary>A screen-space camera canvas stands planeDistance in front of its camera, facing it, a canvas unit to a screen
    /// pixel, so that its elements' world positions project to where they are on the screen; the others keep screen pixels.</summary>
    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public float planeDistance = 100f;
        public float scaleFactor = 1f;

        internal static void PlaceCameraCanvases()
        {
            foreach (Canvas canvas in FindObjectsOfType<Canvas>())
            {
                if (canvas.renderMode != RenderMode.ScreenSpaceCamera || canvas.worldCamera == null) continue;
                Vector3 center = new Vector3(Screen.width / 2f, Screen.height / 2f, canvas.planeDistance);
                canvas.transform.position = canvas.worldCamera.ScreenToWorldPoint(center);
                canvas.transform.rotation = canvas.worldCamera.transform.rotation;
                canvas.transform.localScale = Vector3.one * (canvas.worldCamera.ScreenToWorldPoint(center + Vector3.right) - canvas.transform.position).magnitude;
            }
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>Where a UI element's world point is on the screen: through the canvas's camera, or as it is with none.</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) { return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint); }
    }

    public class CanvasRenderer : Component
    {
        float alpha = 1f;
        public void SetAlpha(float a) { alpha = a; }
        public float GetAlpha() { return alpha; }
    }

    public class Shader : Object
    {
        /// <summary>Every shader is in the stand-in's build.</summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Material(Shader shader) { if (shader == null) throw new ArgumentNullException("shader"); this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; properties = new Dictionary<string, object>(source.properties); }
        public void SetColor(string name, Color value) { properties[name] = value; if (name == "_Color") color = value; }
        public void SetTextureOffset(string name, Vector2 offset) { properties[name + "_ST"] = offset; }
        public Vector2 GetTextureOffset(string name) { return properties.TryGetValue(name + "_ST", out object v) ? (Vector2)v : Vector2.zero; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    /// <summary>A camera's target; with no renderer it stays blank.</summary>
    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>Reads the active render texture's pixels, which are blank in the stand-in.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        /// <summary>A PNG of the texture's size; the stand-in has no pixels, so it is blank (transparent).</summary>
        public byte[] EncodeToPNG()
        {
            System.IO.MemoryStream png = new System.IO.MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            WriteInt(header, 0, width); WriteInt(header, 4, height);
            header[8] = 8; header[9] = 6;
            Chunk(png, "IHDR", header);
            System.IO.MemoryStream raw = new System.IO.MemoryStream();
            using (System.IO.Compression.ZLibStream z = new System.IO.Compression.ZLibStream(raw, System.IO.Compression.CompressionLevel.Optimal, true))
                z.Write(new byte[(width * 4 + 1) * height], 0, (width * 4 + 1) * height);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void WriteInt(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static void Chunk(System.IO.Stream s, string type, byte[] data)
        {
            byte[] len = new byte[4], crc = new byte[4];
            WriteInt(len, 0, data.Length);
            byte[] typed = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint c = 0xffffffff;
            foreach (byte x in typed) { c ^= x; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xedb88320 ^ (c >> 1) : c >> 1; }
            WriteInt(crc, 0, (int)(c ^ 0xffffffff));
            s.Write(len, 0, 4); s.Write(typed, 0, typed.Length); s.Write(crc, 0, 4);
        }
        /// <summary>Takes the size from PNG or JPEG data (there are no pixels in the stand-in); false for other data.</summary>
        public bool LoadImage(byte[] data)
        {
            // JPEG: the size is in the start-of-frame segment (markers C0-C2).
            for (int i = 2; data.Length > 3 && data[0] == 0xFF && data[1] == 0xD8 && i + 8 < data.Length; i += 2 + ((data[i + 2] << 8) | data[i + 3]))
            {
                if (data[i] != 0xFF) return false;
                if (data[i + 1] < 0xC0 || data[i + 1] > 0xC2) continue;
                height = (data[i + 5] << 8) | data[i + 6];
                width = (data[i + 7] << 8) | data[i + 8];
                return true;
            }
            if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        public Bounds bounds;
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(); return; }
            Bounds b = new Bounds(vertices[0], Vector3.zero);
            foreach (Vector3 v in vertices) b.Encapsulate(v);
            bounds = b;
        }
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                Vector3 a = vertices[triangles[i]], b = vertices[triangles[i + 1]], c = vertices[triangles[i + 2]];
                Vector3 f = Vector3.Cross(b - a, c - a);
                n[triangles[i]] += f; n[triangles[i + 1]] += f; n[triangles[i + 2]] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normals = n;
        }
    }

    public class MeshFilter : Component { public Mesh mesh; }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        /// <summary>As in Unity, a sprite renderer starts with the default sprite material.</summary>
        public SpriteRenderer() { sharedMaterial = new Material(Shader.Find("Sprites/Default")); }
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public struct EmissionModule
        {
            internal ParticleSystem system;
            public bool enabled { get { return system.emissionEnabled; } set { system.emissionEnabled = value; } }
        }
        internal bool emissionEnabled = true;
        [NonSerialized] bool playing;
        public EmissionModule emission { get { return new EmissionModule { system = this }; } }
        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Play(bool withChildren) { Play(); if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.Play(); }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
        /// <summary>No particles are drawn: there are none to clear or emit.</summary>
        public void Clear() { }
        public void Emit(int n) { }
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public bool IsName(string name) { return stateName == name || (stateName != null && stateName.EndsWith("." + name)); }
    }

    /// <summary>Keeps the parameters that scripts set; there are no clips.</summary>
    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        public float speed = 1f;
        public bool isInitialized { get { return gameObject.activeInHierarchy; } }
        public static int StringToHash(string name) { int hash = name.GetHashCode(); names[hash] = name; return hash; }
        object Get(int id) { return parameters.TryGetValue(id, out object v) ? v : null; }
        void Set(int id, object v) { parameters[id] = v; }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { Set(id, value); }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return Get(id) is bool b && b; }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { Set(id, value); }
        public void SetInteger(string name, int value) { Set(StringToHash(name), value); }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { Set(id, "trigger"); }
        public void Play(string stateName) { Enter(stateName); }
        [NonSerialized] readonly List<KeyValuePair<string, float>> states = new List<KeyValuePair<string, float>>();
        [NonSerialized] readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        [NonSerialized] float stateTime;
        [NonSerialized] static readonly List<Animator> withStates = new List<Animator>();
        /// <summary>The stand-in's controller, set by the scene: states played in order, each for its length in seconds (the last stays);
        /// the object's activation starts the first again. Entering a state calls the behaviours' OnStateEnter on layer 0.</summary>
        public void AddState(string stateName, float length) { states.Add(new KeyValuePair<string, float>(stateName, length)); if (!withStates.Contains(this)) withStates.Add(this); }
        public void AddBehaviour(StateMachineBehaviour behaviour) { behaviours.Add(behaviour); }
        [NonSerialized] readonly Dictionary<string, KeyValuePair<string, bool>> conditions = new Dictionary<string, KeyValuePair<string, bool>>();
        [NonSerialized] readonly List<KeyValuePair<string, Events.PersistentCall>> events = new List<KeyValuePair<string, Events.PersistentCall>>();
        /// <summary>A state the controller goes to from any other while a bool parameter has the value, and stays in.</summary>
        public void AddState(string stateName, string boolParameter, bool value) { AddState(stateName, float.PositiveInfinity); conditions[stateName] = new KeyValuePair<string, bool>(boolParameter, value); }
        /// <summary>What the state's clip does as it starts: an animation event, or an object it shows or hides (method SetActive).</summary>
        public void AddEvent(string stateName, Object target, string methodName, string argument = null)
        {
            events.Add(new KeyValuePair<string, Events.PersistentCall>(stateName, new Events.PersistentCall { target = target, methodName = methodName, argument = argument }));
        }
        void Enter(string stateName)
        {
            currentState = stateName;
            stateTime = 0f;
            foreach (StateMachineBehaviour b in behaviours.ToArray()) b.OnStateEnter(this, new AnimatorStateInfo { stateName = stateName }, 0);
            foreach (var e in events.Where(e => e.Key == stateName).ToArray()) e.Value.Invoke(new object[0]);
        }
        internal static void StepAll(float dt)
        {
            withStates.RemoveAll(a => a.destroyed);
            foreach (Animator a in withStates.ToArray())
            {
                if (!a.isActiveAndEnabled) { a.currentState = null; continue; }
                string next = a.conditions.FirstOrDefault(c => c.Key != a.currentState && a.GetBool(c.Value.Key) == c.Value.Value).Key;
                if (a.currentState == null || next != null) { a.Enter(next ?? a.states[0].Key); continue; }
                a.stateTime += dt * a.speed;
                int i = a.states.FindIndex(p => p.Key == a.currentState);
                if (i >= 0 && i + 1 < a.states.Count && a.stateTime >= a.states[i].Value) a.Enter(a.states[i + 1].Key);
            }
        }
        /// <summary>For the host's renderer: the bool parameters that are on and the triggers that are set.</summary>
        public string ActiveBools() { return string.Join(", ", parameters.Where(p => p.Value is bool b && b || p.Value is string).Select(p => names.TryGetValue(p.Key, out string n) ? n : p.Key.ToString())); }
        [NonSerialized] internal string currentState;
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
    }
}
