// Stand-in of the Unity engine: math, time, input, screen, camera, application, prefs, media and sound.
using System.Buffers.Binary;
using System.Diagnostics;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => default;
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color yellow => new Color(1, 0.92156863f, 0.015686275f);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public static int Min(int a, int b) => Math.Min(a, b);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static int Max(int a, int b) => Math.Max(a, b);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static float Abs(float f) => Math.Abs(f);
    }

    public enum KeyCode { Escape = 27 }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
    }

    // Game time moves 1/60 s (times timeScale) each Engine.Frame.
    public static class Time
    {
        internal static double t;
        static readonly Stopwatch clock = Stopwatch.StartNew();
        public static float time => (float)t;
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    // Set for one frame by Engine.Tap / Engine.KeyDown.
    public static class Input
    {
        internal static bool down;
        internal static KeyCode? key;
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetKeyDown(KeyCode k) => key == k;
        /// <summary>
        /// A tap counts here as one touch at the mouse position, while Unity on a desktop without a
        /// touch screen reports no touches for mouse clicks.
        /// </summary>
        public static int touchCount => down ? 1 : 0;
        public static Touch GetTouch(int index) => new Touch { fingerId = index, position = mousePosition };
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1080 by 1920 here, while Unity reports the real window or display
        /// size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    // Plain orthographic mapping: S = 10 world units across the screen's width.
    public class Camera : Component
    {
        static Camera _main;
        const float S = 10f / 1080;

        // One camera that survives scene loads, placed as the game's scripts place it.
        public static Camera main
        {
            // Unity's getter searches the scene for an enabled camera tagged MainCamera and gives
            // null when there is none; this stub builds one instead and keeps it for every later
            // call.
            get
            {
                if (_main == null)
                {
                    var g = new GameObject("Main Camera") { tag = "MainCamera" };
                    g.transform.position = new Vector3(0, 4.5f, -18);
                    _main = g.AddComponent<Camera>();
                    Object.DontDestroyOnLoad(g);
                }
                return _main;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 v)
        {
            var c = transform.position;
            return new Vector3(c.x + (v.x - Screen.width / 2f) * S, c.y + (v.y - Screen.height / 2f) * S, c.z + v.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var c = transform.position;
            return new Vector3((w.x - c.x) / S + Screen.width / 2f, (w.y - c.y) / S + Screen.height / 2f, w.z - c.z);
        }
    }

    public static class Application
    {
        public static string version => "1.1.8";
        // XQ_DATA, else <temp>/xq-data; made on demand.
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("XQ_DATA");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "xq-data");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
        /// <summary>
        /// The address is only printed, while Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogFormat(string format, params object[] args) => Console.WriteLine(format, args);
    }

    // Kept in XQ_PREFS (else persistentDataPath/prefs.txt): "key=value" lines, values "i<int>" or
    // "s<text>", with \\, \n and \r escaped. Written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> d;
        static string at;

        static Dictionary<string, string> D
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("XQ_PREFS");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Application.persistentDataPath, "prefs.txt");
                if (d != null && p == at) return d;
                at = p;
                d = new Dictionary<string, string>();
                if (File.Exists(p))
                    foreach (var l in File.ReadAllLines(p))
                    {
                        int i = l.IndexOf('=');
                        if (i > 0) d[Un(l.Substring(0, i))] = Un(l.Substring(i + 1));
                    }
                return d;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) =>
            D.TryGetValue(key, out var v) && v.StartsWith('i') ? int.Parse(v.Substring(1)) : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            D.TryGetValue(key, out var v) && v.StartsWith('s') ? v.Substring(1) : defaultValue;
        public static void SetInt(string key, int value) => Set(key, "i" + value);
        public static void SetString(string key, string value) => Set(key, "s" + value);

        static void Set(string key, string value)
        {
            D[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(at)));
            File.WriteAllLines(at, d.Select(e => Esc(e.Key) + "=" + Esc(e.Value)));
        }

        static string Esc(string s) => s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Un(string s)
        {
            var b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length) { c = s[++i]; c = c == 'n' ? '\n' : c == 'r' ? '\r' : c; }
                b.Append(c);
            }
            return b.ToString();
        }
    }

    // Reads a file:// picture at once; anything else ends with an error.
    public class WWW
    {
        public string url { get; }
        public string error { get; }
        public bool isDone => true;
        public Texture2D texture { get; }

        public WWW(string url)
        {
            this.url = url;
            var path = url.StartsWith("file://") ? url.Substring(7) : null;
            if (path == null || !File.Exists(path)) { error = "Cannot read " + url; return; }
            var b = File.ReadAllBytes(path);
            bool png = b.Length > 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
            texture = new Texture2D(png ? BinaryPrimitives.ReadInt32BigEndian(b.AsSpan(16)) : 2,
                png ? BinaryPrimitives.ReadInt32BigEndian(b.AsSpan(20)) : 2) { name = Path.GetFileNameWithoutExtension(path) };
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat { RGB24 = 3 }

    // Its pixels stay blank (black): nothing is rendered.
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// The format and mip-chain arguments are ignored here, while Unity uses them to allocate
        /// the texture.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var ms = new MemoryStream();
            ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var head = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(head, width);
            BinaryPrimitives.WriteInt32BigEndian(head.AsSpan(4), height);
            head[8] = 8; // 8 bits, RGB
            head[9] = 2;
            Chunk(ms, "IHDR", head);
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) zs.Write(new byte[(width * 3 + 1) * height]);
            Chunk(ms, "IDAT", z.ToArray());
            Chunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var b = new byte[data.Length + 12];
            BinaryPrimitives.WriteInt32BigEndian(b, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, b, 4);
            data.CopyTo(b, 8);
            uint c = 0xFFFFFFFF;
            for (int i = 4; i < b.Length - 4; i++)
            {
                c ^= b[i];
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
            BinaryPrimitives.WriteUInt32BigEndian(b.AsSpan(b.Length - 4), ~c);
            s.Write(b);
        }
    }

    // Unity has no public constructor; the host makes sprites for the arrays that need them.
    public class Sprite : Object { }

    public class Material : Object
    {
        internal Material() { }
        public Texture mainTexture { get; set; }
    }

    public class Renderer : Component
    {
        Material m;
        public Material material { get => m ??= new Material(); set => m = value; }
    }

    public class LineRenderer : Renderer
    {
        internal Vector3[] positions = new Vector3[2];
        /// <summary>
        /// The array grows to fit any index here, while Unity rejects an index at or beyond
        /// positionCount.
        /// </summary>
        public void SetPosition(int index, Vector3 position)
        {
            if (index >= positions.Length) Array.Resize(ref positions, index + 1);
            positions[index] = position;
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    // No sound comes out: a source plays from Play until Stop (only on an active object).
    public class AudioSource : Component
    {
        [NonSerialized] bool playing;
        [NonSerialized] float start;
        public bool isPlaying => playing && gameObject.activeInHierarchy;
        public float time => isPlaying ? Time.time - start : 0;
        public void Play() { if (gameObject.activeInHierarchy) { playing = true; start = Time.time; } }
        public void Stop() => playing = false;
    }

    public struct TextGenerationSettings
    {
        public int fontSize;
    }

    public class TextGenerator
    {
        /// <summary>
        /// Width here is the character count times the font size, while Unity measures each glyph
        /// of the font. For example, "abc" at size 30 gives 90.
        /// </summary>
        public float GetPreferredWidth(string str, TextGenerationSettings settings) => str.Length * settings.fontSize;
    }
}
