// Stand-in for the Unity engine (UnityEngine): time, logging, saved preferences, resources, platform, and the plain graphics, audio and 2D physics objects.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    // Each frame moves time by a fixed 1/30 s (scaled by timeScale), so every run repeats exactly.
    public static class Time
    {
        internal static double t, ut;
        const float step = 1f / 30f;
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; } = step;
        public static float unscaledDeltaTime => step;
        public static float unscaledTime => (float)ut;
        /// <summary>
        /// Unity reads the real clock here, which moves even within a frame. This stub gives the
        /// same fixed-step total as unscaledTime.
        /// </summary>
        public static float realtimeSinceStartup => (float)ut;
        public static int frameCount { get; private set; }
        internal static void Step() { frameCount++; deltaTime = step * timeScale; t += deltaTime; ut += step; }
        internal static void Reset() { t = ut = 0; timeScale = 1; deltaTime = step; frameCount = 0; }
    }

    // Logs go to standard error, so standard output stays the game's.
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine(exception);
    }

    // Values live in memory; Save() writes them to the file named by UNITY_PLAYERPREFS
    // (default "playerprefs.txt"), which is read back at first use.
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> prefs;
        internal static string Path => Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") is string p && p != "" ? p : "playerprefs.txt";
        static Dictionary<string, string> P
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, string>();
                if (File.Exists(Path))
                    foreach (var line in File.ReadAllLines(Path))
                    {
                        var f = line.Split('\t');
                        if (f.Length == 3) prefs[Unescape(f[1])] = Unescape(f[2]);
                    }
                return prefs;
            }
        }
        public static string GetString(string key, string defaultValue = "") => P.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => P[key] = value;
        public static bool HasKey(string key) => P.ContainsKey(key);
        public static void DeleteKey(string key) => P.Remove(key);
        public static void DeleteAll() => P.Clear();
        /// <summary>
        /// Only this call writes the file, so values set and never saved are lost when the process
        /// ends. Unity also writes them when the application quits.
        /// </summary>
        public static void Save()
        {
            var b = new StringBuilder();
            foreach (var kv in P)
                b.Append("s\t").Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n');
            File.WriteAllText(Path, b.ToString());
        }
        // Backslash, and every character outside printable ASCII as \uXXXX: any string round-trips.
        static string Escape(string s)
        {
            var b = new StringBuilder();
            foreach (char c in s)
                if (c == '\\') b.Append("\\\\");
                else if (c < 32 || c > 126) b.Append("\\u").Append(((int)c).ToString("x4"));
                else b.Append(c);
            return b.ToString();
        }
        static string Unescape(string s)
        {
            var b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
                if (s[i] != '\\' || i + 1 >= s.Length) b.Append(s[i]);
                else if (s[++i] == 'u') { b.Append((char)Convert.ToInt32(s.Substring(i + 1, 4), 16)); i += 4; }
                else b.Append(s[i]);
            return b.ToString();
        }
    }

    // Answers from the objects registered under a path (stand-in-only Register). A registered
    // GameObject becomes an asset, like a prefab: it takes no part in the scene's life cycle.
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> reg = new Dictionary<string, Object>();
        public static void Register(string path, Object obj)
        {
            reg[path] = obj;
            var g = obj as GameObject ?? (obj as Component)?.gameObject;
            if (g is null) return;
            g.asset = true;
            foreach (var b in g.GetComponentsInChildren<MonoBehaviour>(true)) { b.live = false; Engine.StopCo(b, c => true); }
        }
        public static Object Load(string path) => reg.TryGetValue(path, out var o) && o ? o : null;
        public static T Load<T>(string path) where T : Object => (T)Of(Load(path), typeof(T));
        public static Object[] LoadAll(string path) => reg.Where(kv => kv.Value && (kv.Key == path || Dir(kv.Key) == path.TrimEnd('/'))).Select(kv => kv.Value).ToArray();
        /// <summary>
        /// Unloads nothing and is done at once. Unity's operation frees unreferenced assets and
        /// completes on a later frame.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var a = new AsyncOperation(); a.Done(); return a; }
        static string Dir(string p) => p.Contains('/') ? p.Substring(0, p.LastIndexOf('/')) : "";
        static Object Of(Object o, Type t) => t.IsInstanceOfType(o) ? o : o is GameObject g && typeof(Component).IsAssignableFrom(t) ? g.GetComponent(t) : null;
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android }

    public static class Application
    {
        /// <summary>
        /// A fixed value, unlike Unity, which reports the player it runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        /// <summary>
        /// Only prints the address to standard output, which the game's own output shares. No
        /// browser opens.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
        // The game's files go beside the PlayerPrefs file.
        public static string persistentDataPath => System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(PlayerPrefs.Path));
    }

    public static class Screen
    {
        /// <summary>
        /// Plain settable fields with a fixed default size. In Unity these are read-only and give
        /// the window's real size.
        /// </summary>
        public static int width = 1280, height = 720;
        public static int sleepTimeout;
    }

    public static class SleepTimeout { public const int SystemSetting = 0, NeverSleep = 1; }

    // No touch screen here.
    public static class Input
    {
        public static int touchCount { get; }
    }

    // Nothing is drawn here, the cursor neither.
    public enum CursorMode { Auto }
    public static class Cursor
    {
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> all = new Dictionary<string, Shader>();
        internal static readonly Dictionary<string, object> globals = new Dictionary<string, object>();
        /// <summary>
        /// A name never seen before makes a new shader, where Unity gives null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) => all.TryGetValue(name, out var s) ? s : all[name] = new Shader { name = name };
        public static void SetGlobalColor(string name, Color value) => globals[name] = value;
        public static void SetGlobalFloat(string name, float value) => globals[name] = value;
        public static Color GetGlobalColor(string name) => globals.TryGetValue(name, out var v) && v is Color c ? c : default;
        public static float GetGlobalFloat(string name) => globals.TryGetValue(name, out var v) && v is float f ? f : 0;
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material(Shader shader) { name = shader?.name ?? ""; }
        public Material(Material source) { name = source.name; props = new Dictionary<string, object>(source.props); }
        public void SetColor(string name, Color value) => props[name] = value;
        public Color GetColor(string name) => props.TryGetValue(name, out var v) && v is Color c ? c : default;
        public void SetFloat(string name, float value) => props[name] = value;
        public float GetFloat(string name) => props.TryGetValue(name, out var v) && v is float f ? f : 0;
    }

    public enum TextureFormat { RGB24, RGBA32 }

    // Pixels are kept (white when made); y = 0 is the bottom row.
    public class Texture2D : Object
    {
        Color[] px;
        int w, h;
        public TextureFormat format { get; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            w = width; h = height; format = textureFormat;
            px = Enumerable.Repeat(Color.white, w * h).ToArray();
        }
        public int width => w;
        public int height => h;
        /// <summary>
        /// Coordinates outside the texture are clamped to the edge. Unity clamps or repeats them by
        /// the texture's wrap mode, which is Repeat by default.
        /// </summary>
        public Color GetPixel(int x, int y) => px[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)];
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < w && y < h) px[y * w + x] = color; }
        public void Apply() { }
        // Nothing is drawn here, so the screen reads back black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.black);
        }
        public byte[] EncodeToPNG()
        {
            bool alpha = format != TextureFormat.RGB24;
            var raw = new MemoryStream();
            for (int y = h - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < w; x++)
                {
                    var c = px[y * w + x];
                    foreach (var f in alpha ? new[] { c.r, c.g, c.b, c.a } : new[] { c.r, c.g, c.b }) raw.WriteByte((byte)Mathf.RoundToInt(Mathf.Clamp01(f) * 255));
                }
            }
            var z = new MemoryStream();
            using (var d = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(d);
            var o = new MemoryStream();
            o.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(o, "IHDR", Be(w).Concat(Be(h)).Concat(new byte[] { 8, (byte)(alpha ? 6 : 2), 0, 0, 0 }).ToArray());
            Chunk(o, "IDAT", z.ToArray());
            Chunk(o, "IEND", new byte[0]);
            return o.ToArray();
        }
        static byte[] Be(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
        static void Chunk(Stream o, string type, byte[] data)
        {
            var td = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint c = ~0u;
            foreach (var b in td) { c ^= b; for (int k = 0; k < 8; k++) c = (c >> 1) ^ (0xEDB88320u & (uint)-(int)(c & 1)); }
            o.Write(Be(data.Length));
            o.Write(td);
            o.Write(Be((int)~c));
        }
    }

    public sealed class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Texture2D texture { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        // pivot is given normalised (0..1) and kept in pixels, as Unity does.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = 100 };
    }

    public class Renderer : Component
    {
        static Material defaultMaterial;
        Material shared = defaultMaterial ??= new Material(Shader.Find("default sprite"));
        [NonSerialized] Material own;
        public int sortingLayerID, sortingOrder;
        // Reading material gives this renderer its own copy.
        public Material material
        {
            get { if (!(shared is null) && !ReferenceEquals(shared, own)) shared = own = new Material(shared); return shared; }
            set => shared = value;
        }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public override Bounds bounds
        {
            get
            {
                if (sprite is null) return base.bounds;
                Vector3 s = transform.lossyScale, size = sprite.rect.size / sprite.pixelsPerUnit, off = (sprite.rect.size / 2 - sprite.pivot) / sprite.pixelsPerUnit;
                return new Bounds(transform.position + Vector3.Scale(s, off), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0));
            }
        }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    // The current state's normalizedTime runs from the last trigger, over `length` seconds
    // (stand-in-only, 1 s by default); a trigger takes effect at once, so there is none to reset.
    public class Animator : Behaviour
    {
        [NonSerialized] double start = Time.t;
        public float speed = 1f, length = 1f;
        public void SetTrigger(string name) { start = Time.t; }
        public void ResetTrigger(string name) { }
        /// <summary>
        /// layerIndex is ignored, so every layer reports the one state started by the last trigger.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { normalizedTime = (float)((Time.t - start) * speed / length) };
    }

    // Nothing is heard here.
    public class AudioSource : Behaviour
    {
        public void Play() { }
    }

    // Screen and world are the same plane here: the conversions keep x and y.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public static Camera main
        {
            get
            {
                var all = FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
                // With no camera tagged MainCamera, this falls back to the first enabled camera,
                // where Unity gives null.
                return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault();
            }
        }
        // One world unit a pixel, the screen's centre on the camera's place.
        Vector3 offset => new Vector3(transform.position.x - Screen.width / 2f, transform.position.y - Screen.height / 2f);
        /// <summary>
        /// orthographicSize takes no part and z passes through unchanged. In Unity the size sets
        /// how much world the screen spans, and z is the distance from the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position + offset;
        public Vector3 WorldToScreenPoint(Vector3 position) => position - offset;
    }

    public static class SortingLayer
    {
        static readonly List<string> names = new List<string> { "Default" };
        public static int NameToID(string name)
        {
            if (!names.Contains(name)) names.Add(name);
            return names.IndexOf(name);
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public virtual Bounds bounds => new Bounds(transform.TransformPoint(offset), Vector3.zero);
        public bool OverlapPoint(Vector2 point)
        {
            var b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public override Bounds bounds
        {
            // The size comes only from lossyScale, so the box stays aligned with the axes. Unity's
            // box collider turns with its transform's rotation.
            get { var s = transform.lossyScale; return new Bounds(transform.TransformPoint(offset), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0)); }
        }
    }

    public static class Physics2D
    {
        // The active, enabled collider on a layer of the mask that holds the point; the lowest z wins.
        public static Collider2D OverlapPoint(Vector2 point, int layerMask) =>
            Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.OverlapPoint(point))
                .OrderBy(c => c.transform.position.z).FirstOrDefault();
    }

    // Obsolete loader, over the UnityWebRequest stand-in.
    public class WWW
    {
        readonly UnityWebRequest r;
        public WWW(string url) { r = UnityWebRequest.Get(url); r.SendWebRequest(); }
        // As a yield instruction does: true while it is still loading.
        public bool MoveNext() => !r.isDone;
        public string error => r.error;
    }
}
